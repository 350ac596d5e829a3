namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Shows the result (report) of a study read-only: the generic study viewer, which loads the
    /// report with its PDF when the context has a report.
    /// </summary>
    public class ContextAwareViewResult : ContextAwareGeneric
    {
        public static readonly string FactoryIdentifier = "ViewResult";

        public ContextAwareViewResult()
            : base()
        {
            Name = FactoryIdentifier;
            mLayoutName = FactoryIdentifier;
        }

        public override void getData()
        {
            ViewOnly = true;
            base.getData();
        }
    }
}
