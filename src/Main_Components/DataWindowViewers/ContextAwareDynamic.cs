using Velneto.LandeTor.UI.Main_Components.WorkItems;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// A dynamic screen (DynamicTabFocusOrCreate, "Tab=Dynamic"): the generic study viewer showing
    /// the DataWindow layout that its DWFSTab parameter names, for the selected study.
    /// </summary>
    public class ContextAwareDynamic : ContextAwareGeneric
    {
        public static readonly string FactoryIdentifier = "Dynamic";

        public override void Initialize()
        {
            if (mArgs != null && mArgs.ContainsKey("DWFSTab"))
            {
                ((ContextAwareDWContainer)Controls.Find("mDWC", true)[0]).DataWindowName = mArgs["DWFSTab"];
            }
            base.Initialize();
        }
    }
}
