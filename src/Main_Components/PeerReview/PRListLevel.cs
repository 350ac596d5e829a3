namespace Velneto.LandeTor.UI.Main_Components.PeerReview
{
    /// <summary>
    /// What a peer review list is made of: patients or studies.
    /// </summary>
    public enum PRListLevel
    {
        PATIENT,
        STUDY
    }
}
