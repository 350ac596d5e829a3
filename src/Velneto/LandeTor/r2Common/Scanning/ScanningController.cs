using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Scanner;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.Scanning;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.r2Common.Scanning
{
    /// <summary>
    /// Scans documents, or takes them from files, and adds them to the context's scan document
    /// list and details as new (not yet saved) documents: one document a page, keyed below zero
    /// until the context is saved. ScanAccepted tells that documents were added, ScanFailed that
    /// none were. The devices are those of the scanner host.
    /// </summary>
    public class ScanningController
    {
        private static ScanningController mInstance;
        private static readonly object mLock = new object();

        public event EventHandler ScanAccepted;
        public event EventHandler ScanFailed;

        #region what the next documents are added as (set by Aquire, or by the caller before DisplayImageFromFile/DisplayPDFFromFile)

        public DataSetContainer mContext;
        public string msDocType;
        public ScanDocType msdtScanType;
        public string msDocumentDescription;
        public string msDocExtension;
        public decimal OrderKey;
        public decimal SPSID;

        #endregion

        /// <summary>
        /// The grid table (of imported or reviewed studies) the last scan button belongs to.
        /// </summary>
        public DataTable ScanningButtonLinkedToGrid;

        private List<ScanDocType> mDocumentTypes;
        private DataSet mDocumentTypesSource;
        private string mDefaultDevice;

        protected ScanningController()
        {
        }

        public static ScanningController getInstance()
        {
            lock (mLock)
            {
                if (mInstance == null)
                {
                    mInstance = new ScanningController();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// The scan document types of the lookup, built again when the lookup was reloaded.
        /// </summary>
        public List<ScanDocType> DocumentTypeList
        {
            get
            {
                ScanDocTypeDetail lookup = (ScanDocTypeDetail)RISDataStore.getInstance().getLookupTable("ScanDocTypeDetail");
                if (mDocumentTypes == null || !ReferenceEquals(lookup, mDocumentTypesSource))
                {
                    mDocumentTypes = ScanDocTypeHelper.SetValuesFromScanDocTypeDetailRow(lookup.SCAN_DOC_TYPES.Cast<ScanDocTypeDetail.SCAN_DOC_TYPESRow>().ToArray());
                    mDocumentTypesSource = lookup;
                }
                return mDocumentTypes;
            }
        }

        /// <summary>
        /// What the current user may do with documents of the type (key "UI.Scanning.ScanDocType.&lt;key&gt;").
        /// </summary>
        public static AuthLevelEnum GetAuthorizationOfScanDocType(decimal aScanDocTypeKey)
        {
            return AuthorizationManager.GetAuthLevelCurrentUser("UI.Scanning.ScanDocType." + aScanDocTypeKey.ToString(CultureInfo.InvariantCulture));
        }

        #region devices

        /// <summary>
        /// The scanner scans go to when none is named: the one chosen last, else the first attached.
        /// </summary>
        public string DefaultDevice
        {
            get
            {
                List<string> names = ScannerHost.GetSourceNames();
                return mDefaultDevice != null && names.Contains(mDefaultDevice) ? mDefaultDevice : names.FirstOrDefault();
            }
        }

        public void SetSourceDevice(string aDeviceName)
        {
            if (ScannerHost.GetSourceNames().Contains(aDeviceName))
            {
                mDefaultDevice = aDeviceName;
            }
        }

        /// <summary>
        /// The attached scanners with their resolutions, as the host lists them (no probing).
        /// </summary>
        public List<ScanDevice> GetDeviceNames_FAST()
        {
            return ScannerHost.GetSourceNames().Select(n => new ScanDevice(n, ScannerHost.GetResolutions(n))).ToList();
        }

        public List<int> GetDeviceDPIs(string aDeviceName)
        {
            return ScannerHost.GetResolutions(aDeviceName);
        }

        public int GetDefaultResolution(string aDeviceName)
        {
            return ScannerHost.GetDefaultResolution(aDeviceName);
        }

        /// <summary>
        /// The resolution of the device nearest to the one asked for (the device's default when none
        /// is asked for).
        /// </summary>
        public int GetClosestResolution(int aDPI, string aDeviceName)
        {
            List<int> supported = GetDeviceDPIs(aDeviceName);
            if (aDPI <= 0)
            {
                return GetDefaultResolution(aDeviceName);
            }
            return supported.Count == 0 ? aDPI : supported.OrderBy(d => Math.Abs(d - aDPI)).First();
        }

        #endregion

        #region acquiring

        public void Aquire(ScanDocType aDocType, string aDescription, string aDeviceName, bool aShowPreview, DataSetContainer aContext, decimal aOrderKey, decimal aSPSID)
        {
            Aquire(aDocType, aDescription, aDeviceName, aShowPreview, aContext, aOrderKey, aDocType.PALETTE, aSPSID);
        }

        /// <summary>
        /// Scans the pages of a document of the type on the device (the default device when none is
        /// named) and adds them to the context. Throws when no such device is attached.
        /// </summary>
        public void Aquire(ScanDocType aDocType, string aDescription, string aDeviceName, bool aShowPreview, DataSetContainer aContext, decimal aOrderKey, decimal aPalette, decimal aSPSID)
        {
            string device = string.IsNullOrEmpty(aDeviceName) ? DefaultDevice : aDeviceName;
            if (device == null || !ScannerHost.GetSourceNames().Contains(device))
            {
                OnScanFailed();
                throw new InvalidOperationException("There is no scanning devices attached");
            }
            mContext = aContext;
            msdtScanType = aDocType;
            msDocType = aDocType.NAME;
            msDocumentDescription = string.IsNullOrEmpty(aDescription) ? aDocType.NAME : aDescription;
            OrderKey = aOrderKey;
            SPSID = aSPSID;
            msDocExtension = "png";
            List<Bitmap> pages = ScannerHost.Acquire(device, GetClosestResolution(aDocType.DPI, device), (int)aPalette);
            if (pages.Count == 0)
            {
                OnScanFailed();
                return;
            }
            DisplayImageFromFile(pages, aShowPreview);
        }

        /// <summary>
        /// Adds the images as the pages of a document (after the user accepted them, when a preview
        /// is asked for), each stored in the format of msDocExtension.
        /// </summary>
        public void DisplayImageFromFile(List<Bitmap> aImages, bool aShowPreview)
        {
            string extension = (msDocExtension ?? string.Empty).ToLowerInvariant();
            ImageFormat format = FormatOf(ref extension);
            List<byte[]> pages = new List<byte[]>();
            foreach (Bitmap image in aImages)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    image.Save(stream, format);
                    pages.Add(stream.ToArray());
                }
            }
            AddDocuments(pages, extension, aShowPreview);
        }

        public void DisplayPDFFromFile(byte[] aPdf, bool aShowPreview)
        {
            AddDocuments(new List<byte[]> { aPdf }, "pdf", aShowPreview);
        }

        private static ImageFormat FormatOf(ref string aExtension)
        {
            switch (aExtension)
            {
                case "jpg":
                case "jpeg":
                    return ImageFormat.Jpeg;
                case "gif":
                    return ImageFormat.Gif;
                case "bmp":
                    return ImageFormat.Bmp;
                case "tif":
                case "tiff":
                    return ImageFormat.Tiff;
                default:
                    aExtension = "png";
                    return ImageFormat.Png;
            }
        }

        private void AddDocuments(List<byte[]> aPages, string aExtension, bool aShowPreview)
        {
            if (aPages.Count == 0 || mContext == null || (aShowPreview && !Preview(aPages, aExtension)))
            {
                OnScanFailed();
                return;
            }
            ScanDocType type = msdtScanType ?? DocumentTypeList.Find(t => t.NAME == msDocType);
            if (mContext.scanDocumentList == null)
            {
                mContext.scanDocumentList = new ScanDocumentList();
            }
            if (mContext.scanDocumentDetail == null)
            {
                mContext.scanDocumentDetail = new ScanDocumentDetail();
            }
            decimal personKey = PersonKey(mContext);
            for (int page = 0; page < aPages.Count; page++)
            {
                decimal key = NextNewKey(mContext);
                ScanDocumentList.SCAN_DOCUMENTRow row = mContext.scanDocumentList.SCAN_DOCUMENT.NewSCAN_DOCUMENTRow();
                row.SCAN_DOCUMENT_KEY = key;
                if (personKey > 0)
                {
                    row.PERSON_KEY = personKey;
                }
                if (OrderKey > 0)
                {
                    row.ORDER_KEY = OrderKey;
                }
                if (SPSID > 0)
                {
                    row.SPS_ID = SPSID.ToString(CultureInfo.InvariantCulture);
                }
                if (type != null)
                {
                    row.SCAN_DOC_TYPE_KEY = type.Key;
                }
                row.DESCRIPTION = string.IsNullOrEmpty(msDocumentDescription) ? msDocType : msDocumentDescription;
                row.DOC_EXTENSION = aExtension;
                row.SCANNED_DATE = DateTime.Now;
                row.SCANNED_BY_PERSON_KEY = UserContext.getInstance().userPersonKey;
                row.PAGE_NUMBER = (page + 1).ToString(CultureInfo.InvariantCulture);
                row.PAGE_COUNT = aPages.Count;
                mContext.scanDocumentList.SCAN_DOCUMENT.AddSCAN_DOCUMENTRow(row);
                mContext.scanDocumentDetail.SCAN_DOCUMENT.AddSCAN_DOCUMENTRow(aPages[page], aExtension, key);
            }
            EventHandler handlers = ScanAccepted;
            if (handlers != null)
            {
                handlers(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Shows the pages for the user to accept; true when accepted.
        /// </summary>
        private bool Preview(List<byte[]> aPages, string aExtension)
        {
            List<KeyValuePair<string, MemoryStream_With_ScanDocKey>> documents = new List<KeyValuePair<string, MemoryStream_With_ScanDocKey>>();
            for (int page = 0; page < aPages.Count; page++)
            {
                using (MemoryStream stream = new MemoryStream(aPages[page]))
                {
                    documents.Add(new KeyValuePair<string, MemoryStream_With_ScanDocKey>(aExtension, new MemoryStream_With_ScanDocKey(-(page + 1), stream)));
                }
            }
            using (ScanDocViewer viewer = new ScanDocViewer(true, true))
            {
                viewer._DocumentDescription = string.IsNullOrEmpty(msDocumentDescription) ? msDocType : msDocumentDescription;
                viewer.StartPosition = FormStartPosition.CenterScreen;
                viewer.open(documents);
                return viewer.ShowDialog() == DialogResult.OK;
            }
        }

        private void OnScanFailed()
        {
            EventHandler handlers = ScanFailed;
            if (handlers != null)
            {
                handlers(this, EventArgs.Empty);
            }
        }

        private static decimal PersonKey(DataSetContainer aContext)
        {
            if (aContext.patientDetail != null && aContext.patientDetail.PATIENT.Rows.Count > 0 && aContext.patientDetail.PATIENT.Rows[0]["PATIENT_PERSON_KEY"] != DBNull.Value)
            {
                return Convert.ToDecimal(aContext.patientDetail.PATIENT.Rows[0]["PATIENT_PERSON_KEY"]);
            }
            return 0;
        }

        /// <summary>
        /// A key below every key of the context's scan documents and below zero.
        /// </summary>
        private static decimal NextNewKey(DataSetContainer aContext)
        {
            decimal lowest = 0;
            foreach (DataTable table in new DataTable[] { aContext.scanDocumentList.SCAN_DOCUMENT, aContext.scanDocumentDetail.SCAN_DOCUMENT })
            {
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState != DataRowState.Deleted && row["SCAN_DOCUMENT_KEY"] != DBNull.Value)
                    {
                        lowest = Math.Min(lowest, Convert.ToDecimal(row["SCAN_DOCUMENT_KEY"]));
                    }
                }
            }
            return lowest - 1;
        }

        #endregion
    }
}
