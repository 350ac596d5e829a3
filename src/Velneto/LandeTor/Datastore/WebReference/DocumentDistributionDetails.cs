using System;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>How one distribution of documents is done: delivery method, target, copies and options.</summary>
    [Serializable]
    public partial class DocumentDistributionDetails
    {
        /// <summary>Key of the delivery method (print, e-mail or fax; see GUIConfiguration *DeliveryMethodKey).</summary>
        public decimal DeliveryMethod { get; set; }
        /// <summary>Local or server printer, e-mail address or fax number.</summary>
        public string SendTo { get; set; }
        public DistributionType Distributer { get; set; }
        public int Copies { get; set; }
        public bool PrintCarbonCopy { get; set; }
        public bool ChangeStatusToApproved { get; set; }
    }
}
