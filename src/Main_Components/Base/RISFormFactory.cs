/*
 * Singleton factory over BaseFactory for RISForm; getForm fetches a form by identifier from the
 * shared instance and sets that identifier as its RISName.
 */
using Velneto.LandeTor.Lib;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    public class RISFormFactory : BaseFactory
    {
        private static readonly RISFormFactory mInstance = new RISFormFactory();

        protected RISFormFactory()
            : base(typeof(RISForm))
        { }

        public static RISForm getForm(string wIdentifier)
        {
            RISForm thisForm = (RISForm)mInstance.getObject(wIdentifier);
            thisForm.RISName = wIdentifier;
            return thisForm;
        }
    }

}
