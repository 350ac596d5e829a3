using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Search.DynamicFilters;
using Velneto.LandeTor.Lib;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.Providers
{
    /// <summary>
    /// Makes the dynamic filters that drop-down fields of a layout name; the shell registers each
    /// filter type under its Identifier.
    /// </summary>
    public class DynamicFilterFactory : BaseFactory
    {
        private static readonly DynamicFilterFactory mInstance = new DynamicFilterFactory();

        protected DynamicFilterFactory()
            : base(typeof(DynamicFilter))
        {
        }

        public static DynamicFilter getDynamicFilter(string aIdentifier)
        {
            return (DynamicFilter)mInstance.getObject(aIdentifier);
        }
    }
}
