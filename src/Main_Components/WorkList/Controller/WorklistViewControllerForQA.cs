/*
 * Drives a worklist tab for one QA worklist. The constructor fetches the QA worklist's display
 * name from the data-store service. It also looks up the shared worklist spec named
 * QA_Coordinator_WL, which supplies the spec key and WLName. Assigning View configures the
 * control: it may add a patient summary preview, asks the control to find its loadables and sets
 * the tab caption from ToString. The name is only fetched in the constructor, so the caption keeps
 * the value read at construction.
 */
using System;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.UI.Main_Components.WorkList.Strategy;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Helpers.WorkListHelpers;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.LogWriter;

namespace Velneto.LandeTor.UI.Main_Components.WorkList.Controller
{
    public class WorklistViewControllerForQA : QAWorklistStrategy, IWorkListViewController
    {
        private BaseWorkListControl mWorklistViewControl;

        private String mNavBarTag = String.Empty;
        private String mStatColumn = String.Empty;
        private String mStatValue = String.Empty;
        private string mTabName = String.Empty;
        /// <summary>
        /// Stays -1 when the QA_Coordinator_WL spec cannot be found, because the constructor
        /// assigns it only after a successful lookup.
        /// </summary>
        private decimal mWLSpecKey = -1;

        public static log4net.ILog Logger = LogManager.GetCachedLogger("QualityAssurance.WorklistViewControllerForQA");
        public string WLName = String.Empty;
        public static readonly String FactoryIdentifier = "WorklistViewControllerForQA";

        private string mQAWLName = string.Empty;

        public String TabName
        {
            get { return mTabName; }
            set { mTabName = value; }
        }

        public BaseWorkListControl View
        {
            get { return mWorklistViewControl; }
            set
            {
                mWorklistViewControl = value;
                // The control is configured as soon as it is assigned; assigning null only logs
                // that the view could not be configured.
                configureView();
            }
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
        public decimal WLSpecKey
        {
            get
            {
                return mWLSpecKey;
            }
        }
        
        public WorklistViewControllerForQA(decimal decQAWorklistKey)
            : base(decQAWorklistKey)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("WorklistViewControllerForQA Constructor Started");

            // Fetched once, before the spec lookup, and kept for the life of the object as the
            // name shown by ToString.
            mQAWLName = getQAWorklistName();

            WorklistSpec.WORKLIST_SPECRow aSpecRow = Velneto.LandeTor.r2Common.Utils.WorkListLib.GetWorklistSpecByName("QA_Coordinator_WL");

            if (Logger.IsDebugEnabled) Logger.Debug("WorklistViewControllerForQA Getting worklist spec for QA Worklists: QA_Coordinator_WL");
            // A missing spec is logged as an error but not thrown, so the controller is still
            // built with an empty WLName and a spec key of -1.
            if (aSpecRow != null)
            {
                WLName = "QA_Coordinator_WL"; 
                mWLSpecKey = aSpecRow.WORKLIST_SPEC_KEY;
                if (Logger.IsDebugEnabled) Logger.Debug("WorklistViewControllerForQA Worklist spec for QA was found. Key: " + mWLSpecKey);
            }
            else
            {
                if (Logger.IsErrorEnabled) Logger.Error("WorklistViewControllerForQA Worklist spec for QA was NOT found. Cannot open QA Worklist");
            }

            if (Logger.IsDebugEnabled) Logger.Debug("WorklistViewControllerForQA Ended");
        }

        public void configureView()
        {
            if (Logger.IsDebugEnabled) Logger.Debug("configureView Started");
            if (mWorklistViewControl != null)
            {
                // The user preference decides both the visibility flag and whether a
                // PatientSummary control is created and docked to fill the summary area.
                bool bShowPreview = UserPreferenceContainer.getInstance().WorklistShowPreview;
                mWorklistViewControl.PatientSummaryVisible = bShowPreview;
                if (Logger.IsDebugEnabled) Logger.Debug("configureView Getting user preferences to check if patient summary preview is necessary. ShowPreview: " + bShowPreview.ToString());

                if (bShowPreview)
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("configureView Load patient summary to the WL");
                    PatientSummary aSummaryControl = new PatientSummary();
                    mWorklistViewControl.PatientSummaryArea.Controls.Add(aSummaryControl);
                    aSummaryControl.Dock = System.Windows.Forms.DockStyle.Fill;
                }
                // Runs after the optional summary control is added, so that control is already
                // inside the view when findLoadables is called.
                mWorklistViewControl.findLoadables();

                // The caption comes from ToString, e.g. "QA Active Worklist: " followed by the
                // fetched name when the translation leaves the pattern unchanged.
                TabName = ToString();
            }
            else
            {
                if (Logger.IsDebugEnabled) Logger.Debug("configureView Worklist control couldn't be loaded - can't configure view");
            }
            if (Logger.IsDebugEnabled) Logger.Debug("configureView Ended");
        }

        public RISContext getContextForNoRows()
        {
            // Each call returns a new, empty context; nothing from this controller is copied into
            // it.
            return new RISContext();
        }

        public override string ToString()
        {
            if (Logger.IsDebugEnabled) Logger.Debug("ToString Started - gets the tab name");
            // The pattern is translated before formatting, so a translation must keep the {0}
            // placeholder for the QA name to appear in the caption.
            string tabName = GUIIntercept.ApplyTranslation("QA Active Worklist: {0}");
            if (Logger.IsDebugEnabled) Logger.Debug("ToString Ended");
            //get the QA Worklist name, based on the Key.
            return String.Format(tabName, mQAWLName); 
        }

        public string getWLName()
        {
            if (Logger.IsDebugEnabled) Logger.Debug("getWLName (Worklist spec name) Started: " + this.WLName);
            if (Logger.IsDebugEnabled) Logger.Debug("getWLName Ended");
            // Returns the spec name set by the constructor, which is empty if the spec lookup
            // failed.
            return this.WLName;
        }

        public string getQAWorklistName()
        {
            if (Logger.IsDebugEnabled) Logger.Debug("getQAWorklistName (QA Worklist name) Started for key: " + this.QAWorklistKey);
            if (Logger.IsDebugEnabled) Logger.Debug("getQAWorklistName Ended");
            // The data-store singleton is cast to ServiceWse, and the service gets the key, a true
            // flag and the current culture's short date pattern.
            ServiceWse aService = ((ServiceWse)RISDataStore.getInstance());
            return aService.getQAWorklistName(this.QAWorklistKey, true, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
        }

    }
}
