/*
 * Holds a scanned-documents viewer's state and derives what it shows from that state. The
 * constructor sets the patient, the document lists and the subject order, and picks the starting
 * group. DisplaySpecificScanDocType later moves to another order, study and type. StudyGroups,
 * DisplayedDocuments and GetDisplayedDocumentContents are recomputed from the list's undeleted
 * rows on every read, so changes to the rows, to ShowPatientScans or to the selection show at the
 * next read.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.Model;

namespace Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.ViewModel
{
    /// <summary>
    /// What a scanned-documents viewer shows: the patient's scan documents grouped by order and
    /// study, the group and document type asked for, and the documents that follow from them (all
    /// of the patient's with ShowPatientScans, else those of the group's order; of the asked type
    /// only with ShowSelectedTypeOnly, else that type first).
    /// </summary>
    public class ScanDocViewModel
    {
        /// <summary>
        /// Null lists become empty ones, so later reads never meet null. The starting group narrows
        /// to a study only when exactly one SPS ID is given: [5] gives the order with SPS 5, while
        /// [] or [5, 7] give SPS null, meaning the whole order.
        /// </summary>
        public ScanDocViewModel(object aPatientDetails, ScanDocumentList aScanDocList, ScanDocumentDetail aScanDocDetail, decimal aSubjectOrderKey,
            List<decimal> aSubjectSPSIDs, List<decimal> aSubjectBodyParts, bool aShowSelectedTypeOnly = false, OrderDetail orderDetail = null, SPSDetail spsDetail = null)
        {
            PatientDetails = aPatientDetails;
            ScanDocList = aScanDocList ?? new ScanDocumentList();
            ScanDocDetail = aScanDocDetail;
            SubjectOrderKey = aSubjectOrderKey;
            SubjectSPSIDs = aSubjectSPSIDs ?? new List<decimal>();
            SubjectBodyParts = aSubjectBodyParts ?? new List<decimal>();
            ShowSelectedTypeOnly = aShowSelectedTypeOnly;
            OrderDetail = orderDetail;
            SPSDetail = spsDetail;
            SelectedStudyGroup = new StudyScanGroup(aSubjectOrderKey, SubjectSPSIDs.Count == 1 ? SubjectSPSIDs[0] : (decimal?)null);
        }

        /// <summary>The patient: a PatientDetail, or the RISContext when no details are loaded.</summary>
        public object PatientDetails { get; private set; }

        public ScanDocumentList ScanDocList { get; private set; }

        public ScanDocumentDetail ScanDocDetail { get; private set; }

        public decimal SubjectOrderKey { get; private set; }

        public List<decimal> SubjectSPSIDs { get; private set; }

        public List<decimal> SubjectBodyParts { get; set; }

        public OrderDetail OrderDetail { get; private set; }

        public SPSDetail SPSDetail { get; private set; }

        public bool ShowSelectedTypeOnly { get; private set; }

        public bool PagesDisplayed { get; set; }

        public bool ShowPatientScans { get; set; }

        public bool ViewOnly { get; set; }

        /// <summary>The StudyScanGroup shown.</summary>
        public object SelectedStudyGroup { get; private set; }

        /// <summary>
        /// Zero is the value until DisplaySpecificScanDocType sets it. It means no type was asked
        /// for, and DisplayedDocuments then neither filters nor reorders by type.
        /// </summary>
        public decimal SelectedScanDocTypeKey { get; private set; }

        /// <summary>The patient's documents by order and study.</summary>
        public List<StudyScanGroup> StudyGroups
        {
            get
            {
                // Groups appear in the order their first documents have in the list. A document
                // joins the first group that Holds it; otherwise a new group is made from its
                // order key (null counted as 0) and its SPS.
                List<StudyScanGroup> groups = new List<StudyScanGroup>();
                foreach (ScanDocumentList.SCAN_DOCUMENTRow document in Documents())
                {
                    StudyScanGroup group = groups.FirstOrDefault(g => g.Holds(document));
                    if (group == null)
                    {
                        group = new StudyScanGroup(document.IsORDER_KEYNull() ? 0 : document.ORDER_KEY, StudyScanGroup.SPSOf(document));
                        groups.Add(group);
                    }
                    group.Documents.Add(document);
                }
                return groups;
            }
        }

        public void DisplaySpecificScanDocType(decimal aOrderKey, decimal aSPSID, decimal aScanDocTypeKey)
        {
            // An SPS ID of 0 or less selects the whole order. When no existing group matches, an
            // empty one is made, so the display still filters by that order: (12, 0, 3) selects
            // order 12, any study, type 3.
            decimal? sps = aSPSID > 0 ? aSPSID : (decimal?)null;
            SelectedStudyGroup = StudyGroups.FirstOrDefault(g => g.ORDER_KEY == aOrderKey && g.SPS_ID == sps) ?? new StudyScanGroup(aOrderKey, sps);
            SelectedScanDocTypeKey = aScanDocTypeKey;
        }

        /// <summary>The documents shown, in the order shown.</summary>
        public List<ScanDocumentList.SCAN_DOCUMENTRow> DisplayedDocuments
        {
            get
            {
                StudyScanGroup group = (StudyScanGroup)SelectedStudyGroup;
                // With ShowPatientScans every document passes. Otherwise the order must match
                // (null counted as 0), and the study is compared only when both the group and the
                // document have one. For group (12, SPS 5), a document of order 12 with SPS 7 is
                // dropped, and one of order 12 with no SPS is kept.
                IEnumerable<ScanDocumentList.SCAN_DOCUMENTRow> shown = Documents().Where(d => ShowPatientScans
                    || ((d.IsORDER_KEYNull() ? 0 : d.ORDER_KEY) == group.ORDER_KEY && (!group.SPS_ID.HasValue || !StudyScanGroup.SPSOf(d).HasValue || StudyScanGroup.SPSOf(d) == group.SPS_ID)));
                if (SelectedScanDocTypeKey > 0)
                {
                    // OrderBy puts false before true and is stable, so documents of the asked type
                    // come first, rows with no type go after, and both parts keep the list's
                    // order.
                    shown = ShowSelectedTypeOnly
                        ? shown.Where(d => !d.IsSCAN_DOC_TYPE_KEYNull() && d.SCAN_DOC_TYPE_KEY == SelectedScanDocTypeKey)
                        : shown.OrderBy(d => d.IsSCAN_DOC_TYPE_KEYNull() || d.SCAN_DOC_TYPE_KEY != SelectedScanDocTypeKey);
                }
                return shown.ToList();
            }
        }

        /// <summary>
        /// The extension and contents of each document shown: new documents from the details held
        /// here, saved ones from the server.
        /// </summary>
        public List<KeyValuePair<string, MemoryStream_With_ScanDocKey>> GetDisplayedDocumentContents()
        {
            List<KeyValuePair<string, MemoryStream_With_ScanDocKey>> contents = new List<KeyValuePair<string, MemoryStream_With_ScanDocKey>>();
            foreach (ScanDocumentList.SCAN_DOCUMENTRow document in DisplayedDocuments)
            {
                ScanDocumentDetail.SCAN_DOCUMENTRow detail = ScanDocDetail == null ? null : ScanDocDetail.SCAN_DOCUMENT.FindBySCAN_DOCUMENT_KEY(document.SCAN_DOCUMENT_KEY);
                // Only keys above zero are fetched from the server. A document left without a
                // detail, or whose detail has no contents, is skipped. Fetched details are not
                // kept, so each call fetches them again.
                if (detail == null && document.SCAN_DOCUMENT_KEY > 0)
                {
                    ScanDocumentDetail loaded = ((ServiceWse)RISDataStore.getInstance()).getScanDocumentDetail(document.SCAN_DOCUMENT_KEY);
                    detail = loaded.SCAN_DOCUMENT.Count > 0 ? loaded.SCAN_DOCUMENT[0] : null;
                }
                if (detail == null || detail.IsCONTENTSNull())
                {
                    continue;
                }
                // The detail's extension wins over the list row's, and "img" is used when neither
                // has one.
                string extension = !detail.IsDOC_EXTENSIONNull() ? detail.DOC_EXTENSION : (!document.IsDOC_EXTENSIONNull() ? document.DOC_EXTENSION : "img");
                using (MemoryStream stream = new MemoryStream(detail.CONTENTS))
                {
                    contents.Add(new KeyValuePair<string, MemoryStream_With_ScanDocKey>(extension, new MemoryStream_With_ScanDocKey(document.SCAN_DOCUMENT_KEY, stream)));
                }
            }
            return contents;
        }

        private IEnumerable<ScanDocumentList.SCAN_DOCUMENTRow> Documents()
        {
            // Rows marked Deleted are skipped, because reading their fields throws.
            return ScanDocList.SCAN_DOCUMENT.Rows.Cast<ScanDocumentList.SCAN_DOCUMENTRow>().Where(d => d.RowState != DataRowState.Deleted);
        }
    }
}
