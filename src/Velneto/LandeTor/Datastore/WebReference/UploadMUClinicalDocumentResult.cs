/*
 * Carries whether a clinical document upload succeeded, plus an error message.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    [Serializable]
    public partial class UploadMUClinicalDocumentResult
    {
        public bool UploadProcessSuccessful { get; set; }
        public string ErrorMessage { get; set; }
    }
}
