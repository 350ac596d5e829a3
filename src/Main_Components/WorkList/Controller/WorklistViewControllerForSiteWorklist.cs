/*
 * Controls a tab for a named site worklist whose settings come from its worklist spec row. The
 * constructor loads the spec key, icon, reusable and pageable flags, rows per page, title and stat
 * column and value; it throws when no spec has that name. The other constructors first run that
 * one, then add an optional filter column and value and a page number. Assigning View sets the
 * caption, patient summary and icon, calls findLoadables and subscribes to the StatusPublisher
 * exam and order status events, which remove matching rows from the view. Those subscriptions and
 * the icon bitmap are released when the control is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Velneto.LandeTor.UI.Main_Components.WorkList.Strategy;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using System.IO;
using System.Drawing;
using Velneto.LandeTor.UI.Helpers.WorkListHelpers;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.r2Common.ControlIntercept;
using System.Globalization;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.UI.Views;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore.DSDetails;
using SPSDetail = Velneto.LandeTor.Datastore.DSDetails.SPSDetail;

namespace Velneto.LandeTor.UI.Main_Components.WorkList.Controller
{
    public class WorklistViewControllerForSiteWorklist : SiteWorklistStrategy, IWorkListViewController
    {
        public static readonly String FactoryIdentifier = "WorklistViewControllerForSiteWorklist";
        public static log4net.ILog Logger = LogManager.GetCachedLogger("Worklist");

        private string mTabName = String.Empty;
        private String mNavBarTag = String.Empty;
        private String mStatColumn = String.Empty;
        private String mStatValue = String.Empty;
        /// <summary>
        /// Zero until the constructor copies the spec key; a missing spec throws before that point.
        /// </summary>
        private decimal mWLSpecKey = 0M;
        private BaseWorkListControl mWorklistViewControl;
        /// <summary>
        /// The controller's own copy of the spec icon; it is disposed when the view is disposed or
        /// when configureView runs without a view.
        /// </summary>
        private Bitmap mWorklistBitmap = null;

        public String TabName
        {
            get 
            {
                // For pageable worklists the getter rebuilds the caption from Title on every read
                // and stores it, so a caption set through the setter is replaced. For example, it
                // becomes "Scheduled Page: 3" on page 3 when the translation leaves the pattern
                // unchanged.
                if(Pageable)
                {
                    mTabName = Title;
                }
                return mTabName; 
            }
            set { mTabName = value; }
        }

        public String NavBarTag
        {
            get { return mNavBarTag; }
            set { mNavBarTag = value; }
        }

        public String StatColumn
        {
            get { return mStatColumn; }
            set { mStatColumn = value; }
        }

        public String StatValue
        {
            get { return mStatValue; }
            set { mStatValue = value; }
        }
        
        public String Title
        {
            get
            {
                string strTitle = mWorklistTitle;
                // A patient-key filter adds the patient identifier from the shell's current
                // context. A DateTime filter value adds the date in the current culture's short
                // format, e.g. "Scheduled: " plus the date.
                if (FilterColumnName.ToUpper().Equals("PATIENT_PERSON_KEY"))
                {
                    //get the patient ID to show it on the WL title
                    if (RISShellView.getInstance().CurrentContext == null)
                    {
                        // With no current context, reading Title installs a new empty context on
                        // the shell and stores the filter value as its PatientPK, so this getter
                        // has a side effect.
                        RISShellView.getInstance().CurrentContext = getContextForNoRows();
                        try
                        {
                            // Decimal.Parse throws for a value that is not a number; the finally
                            // still runs and the new context stays in place while the exception
                            // leaves Title.
                            RISShellView.getInstance().CurrentContext.PatientPK = Decimal.Parse(this.FilterColumnValue.ToString());
                        }
                        finally
                        {
                            // In this branch the caption falls back to whatever mTabName currently
                            // holds instead of a patient identifier.
                            strTitle = mTabName;
                        }
                    }
                    else
                    {
                        strTitle = strTitle + ": " + RISShellView.getInstance().CurrentContext.PatientIdentifier;
                    }
                }
                else if (FilterColumnValue != null && FilterColumnValue.GetType().UnderlyingSystemType == typeof(DateTime))
                {
                    strTitle = strTitle + ": " + ((DateTime)FilterColumnValue).ToString("d", CultureInfo.CurrentCulture);
                }

                if (this.Pageable)
                {                                          
                    // Paging text is added after any filter suffix, so a pageable date-filtered
                    // list reads "Title: date Page: n".
                    strTitle = strTitle + " " + String.Format(GUIIntercept.ApplyTranslation("Page: {0}"), this.PageNumber);
                }
                return strTitle;
            }
        }

        public BaseWorkListControl View
        {
            get { return mWorklistViewControl; }
            set
            {
                mWorklistViewControl = value;
                configureView();
            }
        }

        public decimal WLSpecKey
        {
            get
            {
                return mWLSpecKey;
            }
        }

        public WorklistViewControllerForSiteWorklist(string aWorklistName, string aFilterColumnName, object aFilterColumnValue) :
            this(aWorklistName)
        {
            // A filter column name that is empty or whitespace leaves the filter unset, and the
            // value argument is then ignored.
            if (aFilterColumnName.Trim().Length > 0)
            {
                FilterColumnName = aFilterColumnName;
                FilterColumnValue = aFilterColumnValue;
            }
        }

        public WorklistViewControllerForSiteWorklist(string aWorklistName, string aFilterColumnName, object aFilterColumnValue, int aPageNumber)
            : this(aWorklistName)
        {
            if (aFilterColumnName.Trim().Length > 0)
            {
                FilterColumnName = aFilterColumnName;
                FilterColumnValue = aFilterColumnValue;
            }
            this.PageNumber = aPageNumber;
        }

        public WorklistViewControllerForSiteWorklist(string aWorklistName) :
            base(aWorklistName)
        {
            if(Logger.IsDebugEnabled) Logger.Debug(String.Format("WorklistViewControllerForSiteWorklist constructor (WL name) started for WL name: {0}", aWorklistName));
            
            // The spec is looked up by name, and every later setting in this constructor is read
            // from this one row.
            WorklistSpec.WORKLIST_SPECRow aSpecRow = WorkListLib.GetWorklistSpecByName(aWorklistName); 

            #region exception handling

            if (aSpecRow == null)
            {
                Logger.Error(String.Format("WorklistViewControllerForSiteWorklist constructor (WL name), worklist spec not found, WL name: {0}", aWorklistName));
                // Throwing here means no controller is created for an unknown worklist name; the
                // log entry records the requested name.
                throw new ArgumentException(String.Format("Could not find worklist specification for: {0}", WorklistName));
            }

            #endregion

            mWLSpecKey = aSpecRow.WORKLIST_SPEC_KEY;

            if (!aSpecRow.IsWORKLIST_ICONNull())
            {
                //convert the worklist icon - Bitmap format
                MemoryStream aImgStream = new MemoryStream(aSpecRow.WORKLIST_ICON);
                // A Bitmap built from a stream needs that stream for its lifetime, so the image is
                // copied into an independent Bitmap. The copy is made before the temporary bitmap
                // is disposed and the stream is closed.
                using (Bitmap aStreamBitmap = new Bitmap(aImgStream))
                {
                    mWorklistBitmap = new Bitmap(aStreamBitmap);
                }
                aImgStream.Close();
                aImgStream.Dispose();
                aImgStream = null;
            }
            
            //configure the paginated WLs
            this.Reusable = aSpecRow.REUSABLE.ToString().ToLower().Equals("y");
            // Both flags are stored as text: "Y" or "y" gives true, any other value gives false.
            this.Pageable = aSpecRow.PAGEABLE.ToString().ToLower().Equals("y");

            if (Pageable)
            {
                //var fort he ps_pagesize, retrieved from the config table; The variable WORKLIST_ROWS_PER_PAGE will be used to set the value on the LIST_PROCEDURE of the WHERE Clauses
                if (!aSpecRow.IsDYNAMIC_WL_CONFIG_KEYNull())
                {
                    // Spec rows linked to a dynamic worklist configuration take their page size
                    // from the shared configuration instead of the row.
                    this.RowsPerPage = GUIConfiguration.getInstance().DynamicSearchPagedWorklistSize;
                }
                else
                {
                    // Otherwise a missing or non-positive ROWS_PER_PAGE falls back to 10, e.g. 0
                    // gives 10 and 25 gives 25.
                    RowsPerPage = (!aSpecRow.IsROWS_PER_PAGENull() && aSpecRow.ROWS_PER_PAGE > 0) ? (int)aSpecRow.ROWS_PER_PAGE : 10;
                }
            }

            if (!aSpecRow.IsWORKLIST_TITLENull())
            {
                //WL title is only translated for non-dynamic WLs - otherwise it can have messages "No matches found"
                if (!aSpecRow.IsDYNAMIC_WL_CONFIG_KEYNull())
                {
                    mWorklistTitle = aSpecRow.WORKLIST_TITLE;
                }
                else
                {
                    mWorklistTitle = GUIIntercept.ApplyTranslation(aSpecRow.WORKLIST_TITLE.ToString());
                }
                
            }
            // Stat column and value stay empty unless the spec provides them.
            if (!aSpecRow.IsSTAT_COLUMNNull()) mStatColumn = aSpecRow.STAT_COLUMN.ToString();
            if (!aSpecRow.IsSTAT_VALUENull()) mStatValue = aSpecRow.STAT_VALUE.ToString();
            if(Logger.IsDebugEnabled) Logger.Debug(String.Format("WorklistViewControllerForSiteWorklist constructor (WL name) ended for WL name: {0}", aWorklistName));
            if (aSpecRow != null) aSpecRow = null;
        }

        public WorklistViewControllerForSiteWorklist(string aWorklistName, int aPageNumber) 
            : this(aWorklistName)
        {
            this.PageNumber = aPageNumber;
        }

        public void configureView()
        {
            // The caption is taken from Title only while mTabName is still empty; later calls keep
            // it unless the pageable TabName getter rebuilds it.
            if (String.IsNullOrEmpty(mTabName)) mTabName = this.Title;
            bool bShowPreview = UserPreferenceContainer.getInstance().WorklistShowPreview;
            if (mWorklistViewControl != null)
            {
                mWorklistViewControl.PatientSummaryVisible = bShowPreview;
                if (bShowPreview)
                {
                    // A PatientSummary is added only when the view contains none, so configuring
                    // the same view again does not add a second one.
                    ArrayList alControls = ControlHelper.GetControlsByType(mWorklistViewControl, typeof(PatientSummary));
                    if (alControls.Count == 0)
                    {
                        PatientSummary aSummaryControl = new PatientSummary();
                        mWorklistViewControl.PatientSummaryArea.Controls.Add(aSummaryControl);
                        aSummaryControl.Dock = System.Windows.Forms.DockStyle.Fill;
                    }
                }
                if (mWorklistBitmap != null)
                {
                    // The view gets the controller's bitmap, which the controller disposes when
                    // the view is disposed.
                    mWorklistViewControl.setPicture(mWorklistBitmap);
                }

                mWorklistViewControl.findLoadables();

                //make sure the message subscriptions have been removed, as to not leave dangling references
                StatusPublisher.rpStatusChanged -= new StatusPublisher.RPStatusChanged(StatusPublisher_RPStatusChanged);
                // Removing a handler that was never added has no effect. This remove-then-add
                // sequence therefore keeps one subscription per event for this controller, however
                // often configureView runs.
                StatusPublisher.orderStatusChanged -= new StatusPublisher.OrderStatusChanged(StatusPublisher_orderStatusChanged);
                mWorklistViewControl.Disposed -= new EventHandler(mWorklistViewControl_Disposed);
                
                //add message subscriptions
                StatusPublisher.rpStatusChanged += new StatusPublisher.RPStatusChanged(StatusPublisher_RPStatusChanged);
                StatusPublisher.orderStatusChanged += new StatusPublisher.OrderStatusChanged(StatusPublisher_orderStatusChanged);
                // Disposing the view triggers cleanup of the bitmap and both StatusPublisher
                // subscriptions.
                mWorklistViewControl.Disposed += new System.EventHandler(mWorklistViewControl_Disposed);
            }
            else
            {
                // Without a view the bitmap is released, so a later view assignment shows no icon
                // because the null check skips setPicture.
                if (mWorklistBitmap != null)
                {
                    mWorklistBitmap.Dispose();
                    mWorklistBitmap = null;
                }
            }
        }

        public RISContext getContextForNoRows()
        {
            return new RISContext();
        }

        public override string ToString()
        {
            // Returns WorklistName rather than the caption built by Title.
            return WorklistName;
        }

        #region private methods
        /// <summary>
        /// deletes the WL row from a WL that is not reusable, after StatusPublisher publishes a status changed notification for an examination
        /// </summary>
        /// <param name="accessionNumber"></param>
        /// <param name="aStatus"></param>
        private void StatusPublisher_RPStatusChanged(string accessionNumber, string aStatus)
        {
            // Every notification removes rows whose REQUESTED_PROCEDURE_ID equals the given
            // accession number; the status value is not examined.
            if (this.View != null)
            {
                this.View.Remove(SPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName, accessionNumber);
            }
        }

        void mWorklistViewControl_Disposed(object sender, EventArgs e)
        {
            if (mWorklistBitmap != null)
            {
                mWorklistBitmap.Dispose();
                mWorklistBitmap = null;
            }
            // Removes its own Disposed handler along with both status subscriptions, undoing
            // everything configureView added.
            mWorklistViewControl.Disposed -= new System.EventHandler(mWorklistViewControl_Disposed);
            //remove the message subscription
            StatusPublisher.rpStatusChanged -= new StatusPublisher.RPStatusChanged(StatusPublisher_RPStatusChanged);
            StatusPublisher.orderStatusChanged -= new StatusPublisher.OrderStatusChanged(StatusPublisher_orderStatusChanged);
        }

        /// <summary>
        /// deletes the WL row from a WL that is not reusable, after StatusPublisher publishes a status changed notification for an orders
        /// </summary>
        /// <param name="accessionNumber"></param>
        /// <param name="strStatusCode"></param>
        private void StatusPublisher_orderStatusChanged(string accessionNumber, string strStatusCode)
        {
            // Only the "SC" status, matched in any case, removes rows. Like the exam handler,
            // this one checks that View is set.
            if (strStatusCode.ToUpper().Equals("SC") && this.View != null)
            {
                // Order notifications match on ACCESSION_NUMBER, whereas exam notifications match
                // on REQUESTED_PROCEDURE_ID.
                this.View.Remove("ACCESSION_NUMBER", accessionNumber);
            }
        }
        #endregion
    }
}
