namespace InstantMessageServices.Models
{
    /// <summary>
    /// One conversation: its id, its title and the study it is about, if any.
    /// </summary>
    public class InstantMessageHeader
    {
        public string ChatInstanceId { get; set; }

        public string Title { get; set; }

        public decimal? SiteWorklistKey { get; set; }

        public long CreatedByPersonKey { get; set; }

        public SiteWorklist SiteWorklist { get; set; }
    }
}
