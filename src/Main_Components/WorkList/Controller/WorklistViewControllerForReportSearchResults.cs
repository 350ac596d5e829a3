/*
 * Controls a worklist tab showing report search results for one report filter. The base strategy
 * receives the filter key. The spec key comes from the ReportSearchResultWorklistKey configuration
 * setting, and the filter name is kept only for the caption. Assigning View configures the
 * control: it may add a patient summary, calls findLoadables and sets TabName to "Report search
 * results: " plus the filter name.
 */
using System;
using Velneto.LandeTor.UI.Main_Components.WorkList.Strategy;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.UI.Main_Components.WorkList.Controller
{
    public class WorklistViewControllerForReportSearchResults : ReportSearchResultsStrategy, IWorkListViewController
    {
        public static readonly String FactoryIdentifier = "WorklistViewControllerForReportSearchResults";

        private BaseWorkListControl mWorklistViewControl;
        private String mNavBarTag = String.Empty;
        private String mStatColumn = String.Empty;
        private String mStatValue = String.Empty;
        private string mTabName = String.Empty;
        private decimal mWLSpecKey = -1;
        private string mReportFilterName = String.Empty;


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

        public string WLName = String.Empty;

        public WorklistViewControllerForReportSearchResults(decimal reportFilterKey, string reportFilterName)
            : base(reportFilterKey)
        {
            // The configuration value is read as an int and widened to decimal, replacing the -1
            // default for every instance.
            mWLSpecKey = (decimal)GUIConfiguration.getInstance().getInt("ReportSearchResultWorklistKey");
            mReportFilterName = reportFilterName;
            WLName = "Report search results";
        }

        public void configureView()
        {
            // The preference is read before the null check, but a null view leaves everything,
            // including TabName, unchanged.
            bool bShowPreview = UserPreferenceContainer.getInstance().WorklistShowPreview;
            if (mWorklistViewControl != null)
            {
                mWorklistViewControl.PatientSummaryVisible = bShowPreview;
                if (bShowPreview)
                {
                    PatientSummary aSummaryControl = new PatientSummary();
                    mWorklistViewControl.PatientSummaryArea.Controls.Add(aSummaryControl);
                    aSummaryControl.Dock = System.Windows.Forms.DockStyle.Fill;
                }
                // Called after any summary control is added, so that control is part of the view
                // when loadables are found.
                mWorklistViewControl.findLoadables();

                TabName = ToString();

            }
        }

        public RISContext getContextForNoRows()
        {
            // Each call returns a new, empty context.
            return new RISContext();
        }

        public override string ToString()
        {
            string tabName = GUIIntercept.ApplyTranslation("Report search results: {0}");
            // Uses the filter name passed to the constructor; a translation of the pattern must
            // keep {0} for the name to show.
            return String.Format(tabName, getReportSearchFilterName());
        }

        public string getWLName()
        {
            return this.WLName;
        }

        public string getReportSearchFilterName()
        {
            return this.mReportFilterName;
        }
    }
}
