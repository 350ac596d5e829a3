/*
 * Hands out BaseToolboxForm instances by identifier through one private static factory instance,
 * which registers BaseToolboxForm as its type with BaseFactory and answers every getForm call.
 */
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using System.Windows.Forms;

using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.WorkItems;

///<summary>
/// This Factory class creates trusted forms that come from the Base DLL
///</summary>
namespace Velneto.LandeTor.UI.Main_Components.Base
{
    public class BaseToolboxFormFactory : BaseFactory
    {
        #region Public API
        public static BaseToolboxForm getForm(string wIdentifier)
        {
            // The explicit cast lets a null result through but throws InvalidCastException if
            // getObject returns an object of another type.
            BaseToolboxForm tRetVal = (BaseToolboxForm)mInstance.getObject(wIdentifier);
            return tRetVal;
        }
        #endregion //Public API

        #region Private Members / Constructor
        private static readonly BaseToolboxFormFactory mInstance = new BaseToolboxFormFactory();

        protected BaseToolboxFormFactory()
            : base(typeof(BaseToolboxForm))
        {
        }
        #endregion //Private Members / Constructor
    }
}
