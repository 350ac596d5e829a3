namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.QA
{
    /// <summary>
    /// Review of a radiographer QA audit: the generic study viewer of the audited study, opened
    /// read-only with the audit's data window (DWCName) from the GUI action.
    /// </summary>
    public class ContextAwareReviewAudit : ContextAwareGeneric
    {
        public static readonly string FactoryIdentifier = "ReviewAudit";

        public ContextAwareReviewAudit()
            : base()
        {
            Name = FactoryIdentifier;
            mLayoutName = FactoryIdentifier;
        }
    }
}
