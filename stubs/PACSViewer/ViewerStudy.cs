// Stand-in for the PACS image viewer: a study it shows, in one of its sessions.
using System.Collections.Generic;

namespace PACSViewer
{
    public class ViewerStudy
    {
        public int SessionId { get; set; }

        public string Accession { get; set; }

        public string PID { get; set; }

        public string Issuer { get; set; }

        public bool ReadingMode { get; set; }

        /// <summary>On hold while the user looks at another study.</summary>
        public bool Held { get; set; }

        public string Status { get; set; }

        /// <summary>Studies whose images were added to this one's.</summary>
        public List<string> AddedStudies { get; } = new List<string>();
    }
}
