namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.QA
{
    /// <summary>
    /// Review of an appeal against a radiographer QA audit: the audit review under its own
    /// identifier, so that the appeal's GUI action and data window can differ.
    /// </summary>
    public class ContextAwareReviewAuditAppeal : ContextAwareReviewAudit
    {
        public static new readonly string FactoryIdentifier = "ReviewAuditAppeal";

        public ContextAwareReviewAuditAppeal()
            : base()
        {
            Name = FactoryIdentifier;
            mLayoutName = FactoryIdentifier;
        }
    }
}
