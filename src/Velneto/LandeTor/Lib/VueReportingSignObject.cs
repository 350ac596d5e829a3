namespace Velneto.LandeTor.Lib
{
    /// <summary>
    /// A study the image viewer signs in a batch: its triplet (accession, patient id, issuer)
    /// and the RIS keys, with whether the RIS holds its lock.
    /// </summary>
    public class VueReportingSignObject
    {
        public string Accession { get; set; }

        public string PID { get; set; }

        public decimal IssuerKey { get; set; }

        public string IssuerString { get; set; }

        public decimal PPSKey { get; set; }

        public decimal SiteWorklistKey { get; set; }

        public bool Locked { get; set; }
    }
}
