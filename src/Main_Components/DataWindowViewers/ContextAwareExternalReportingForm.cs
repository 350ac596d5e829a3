/*
 * Loads a study's dictation and report through a web-service method into a context-bound data
 * window, and stops the load when the report belongs to another reporting system, when an
 * interpretation exists without a usable report, or when the user cancels a linked-studies
 * warning. Each instance adds its own Reporting tab and Critical Result button to the shell ribbon
 * under keys built from a GUID suffix made in the constructor. The tab is shown only while the
 * form is active and is removed on close or on an aborted load. An optional Presented check box
 * marks the form as changed and is sent through the data store just before commit. A shell request
 * matches this form when the context member agrees or when the candidate study is linked to the
 * loaded report.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using DWHelpers = Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Lib.LogWriter;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using Infragistics.Win.UltraWinToolbars;
using log4net;
using System.Collections.Generic;
using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.UI.Properties;

using DSDetails = Velneto.LandeTor.Datastore.DSDetails;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareExternalReportingForm : ContextAwareForm
    {
        public readonly static string FactoryIdentifier = "ExternalReportingForm";
        /// <summary>
        /// Shared by every instance; used only to log failures while setting up the Presented check
        /// box.
        /// </summary>
        public static ILog externalReportingFormLogger = LogManager.GetCachedLogger("RisPacsIntegration.ExternalReportingForm");
        /// <summary>
        /// Accession numbers from the linked-studies check of the latest load. It is null until
        /// InvokeWSMethod first runs, and each later load clears it and then replaces it.
        /// </summary>
        private List<string> mLinkedStudiesAccessionNumber = null;
        /// <summary>
        /// Tab and tool keys carry a per-instance suffix, so several open forms can each show, hide
        /// and remove only their own ribbon items on the shell's shared toolbar manager.
        /// </summary>
        private string myReportingTabKey;
        private string myRibbonSuffix;

        public ContextAwareExternalReportingForm()
        {
            InitializeComponent();
            mShowNavBar = false;
            mLayoutName = "Main";

            EventHelper.RegisterEvent(this, "OnContextChanged", new ContextChanged(ContextAwareExternallyControlledForm_OnContextChanged));
            EventHelper.RegisterEvent(this, "OnReady", new System.EventHandler(ContextAwareExternallyControlledForm_OnReady));
            EventHelper.RegisterEvent(this, "OnDataRetrieved", new System.EventHandler(ContextAwareExternallyControlledForm_OnDataRetrieved));
            EventHelper.RegisterEvent(this, "Load", new System.EventHandler(ContextAwareExternallyControlledForm_Load));
            EventHelper.RegisterEvent(this, "FormClosed", new FormClosedEventHandler(ContextAwareExternalReportingForm_FormClosed));
            EventHelper.RegisterEvent(this, "BeforeDataCommitted", new EventHandler(ContextAwareExternalReportingForm_BeforeDataCommitted));
            EventHelper.RegisterEvent(this, "Activated", new EventHandler(ContextAwareExternalReportingForm_Activated));
            
            EventHelper.RegisterEvent(this, "Deactivate", new EventHandler(ContextAwareExternalReportingForm_Deactivate));
            EventHelper.RegisterEvent(this, "AfterContextChanged", new EventHandler(ContextAwareExternalReportingForm_AfterContextChanged));

            //Set a Ribbon suffix
            myRibbonSuffix = Guid.NewGuid().ToString();
            // The suffix is set here, before Load calls AddReportingTabToRibbon, so the Load,
            // Activated, Deactivate and FormClosed handlers all address the same keys. The tab key
            // is ExternalReportingTab followed by the GUID text, and the tool key is
            // CriticalResult followed by the same text.
            myReportingTabKey = "ExternalReportingTab" + myRibbonSuffix;
        }

        /// <summary>
        /// The Presented state is sent only when the box is both visible and enabled.
        /// UpdatePresentedState sets that combination only when SavePresentationChanges is true and
        /// the form is not view-only, so in every other case nothing is sent.
        /// </summary>
        private void ContextAwareExternalReportingForm_BeforeDataCommitted(object sender, EventArgs e)
        {   
            //BUG 247693: Studies in VUE Acquisition GUI are displaying in VUE Reporting as Presented from another site
            //But just thoose that were modified by the user
            if(chkPresented.Visible && chkPresented.Enabled)
            {
                ((ServiceWse)RISDataStore.getInstance()).studyDemonstrated(mContext.DSC, mContext.ConferenceKey, mContext.SiteWorklistKey, chkPresented.Checked, true);
            }
        }

        /// <summary>
        /// Exists guards the cases where the tab was never added or has already been removed.
        /// </summary>
        private void ContextAwareExternalReportingForm_Deactivate(object sender, EventArgs e)
        {
            UltraToolbarsManager umgr = RISShellView.getInstance().ShellUltraToolBarsManager;
            if (umgr.Ribbon.Tabs.Exists(myReportingTabKey))
            {
                umgr.Ribbon.Tabs[myReportingTabKey].Visible = false;
            }
         }

        /// <summary>
        /// Mirrors Deactivate, so only the active form's Reporting tab is visible on the shared
        /// ribbon.
        /// </summary>
        private void ContextAwareExternalReportingForm_Activated(object sender, EventArgs e)
        {
            UltraToolbarsManager umgr = RISShellView.getInstance().ShellUltraToolBarsManager;
            if (umgr.Ribbon.Tabs.Exists(myReportingTabKey))
            {
                umgr.Ribbon.Tabs[myReportingTabKey].Visible = true;
            }
        }
        
        /// <summary>
        /// Moves the check-box strip into the bottom button pane and sets the pane height to the
        /// strip height minus two. For example, a strip height of 25 gives a pane height of 23,
        /// which matches pnlBottomButtons' designer height, and the strip then fills the pane.
        /// </summary>
        public override void AdjustButtonsLocationForPH()
        {
            ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size = new System.Drawing.Size(ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size.Width, flowLayoutPanel1.Height - 2);
            pnlBottomButtons.Controls.Add(flowLayoutPanel1);
            flowLayoutPanel1.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Without this, the shared toolbar manager would keep the tabs and tools of closed forms.
        /// </summary>
        void ContextAwareExternalReportingForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            RemoveRibbonReportingTab();
        }
        public Velneto.LandeTor.DataWindow.DataWindowBase.DWContainer dwContainer
        {
            get
            {
                // The inner container is looked up again on each access; nothing is cached.
                return DWHelpers.ControlHelper.FindDWC(contextAwareDWContainer1);
            }
        }

        public Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistory PatientHistoryControl
        {
            get { return mPatientHistoryControl; }
        }

        /// <summary>
        /// This override and the one below both return false unconditionally, so the form never
        /// reports support for workflow rules on study load or save.
        /// </summary>
        public override bool SupportWFRulesOnStudyLoad
        {
            get
            {
                return false;
            }
        }

        public override bool SupportWFRulesOnStudySave
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the stored list itself, which can be null before the first load and is cleared
        /// at the start of each later one.
        /// </summary>
        public List<string> LinkedStudiesAccessionNumber
        {
            get
            {
                return mLinkedStudiesAccessionNumber;
            }
        }

        private void ContextAwareExternallyControlledForm_Load(object sender, System.EventArgs e)
        {
            Logger.Log(125449, "ContextAwareExternallyControlledForm_Load entered");
            // The Exists check inside AddReportingTabToRibbon means a repeated Load does not add a
            // second tab.
            AddReportingTabToRibbon();
            if (RisActionParams.ContainsKey("PatientHistoryNavBar"))
            {
                NavBarTag = RisActionParams["PatientHistoryNavBar"];
            }
        }

        private void ContextAwareExternallyControlledForm_OnContextChanged(RISContext aContext)
        {
            Logger.Log(125449, "ContextAwareExternallyControlledForm_OnContextChanged entered");
            string fmt = string.Empty;
            // With a Title parameter of Report, fmt is the translated text of "Report: {0}", and a
            // patient identifier of 123 then gives "Report: 123". Without the parameter, the
            // window title is just the identifier.
            if (RisActionParams.ContainsKey("Title"))
            {
                fmt = GUIIntercept.ApplyTranslation(RisActionParams["Title"] + ": {0}");
            }
            else
            {
                fmt = "{0}";
            }
            this.Text = string.Format(fmt, CurrentContext.PatientIdentifier);

            // STAT worklist refreshing starts only when the configuration enables STAT case
            // warnings.
            if (((SystemConfiguration)GUIConfiguration.getInstance()).STATCaseWarningEnabled)
            {
                StatNextWorklistHelper.StartStatWorklistRefreshing();
            }
        }

        private void ContextAwareExternalReportingForm_AfterContextChanged(object sender, EventArgs e)
        {
            // Runs after every context switch, so the Presented box reflects the study that was
            // just loaded.
            UpdatePresentedState();
        }

        private void UpdatePresentedState()
        {
            // When the parameter is absent or false, nothing is changed and the box keeps whatever
            // state it had before.
            if (RisActionParams.ContainsKey("SavePresentationChanges"))
            {
                try
                {
                    bool show = bool.Parse(mArgs["SavePresentationChanges"]);
                    if (show)
                    {
                        chkPresented.Visible = true;
                        // A view-only form shows the box unchecked and disabled, which also keeps
                        // BeforeDataCommitted from sending its value.
                        if (ViewOnly)
                        {
                            //for local study shouldn't be checked
                            chkPresented.Checked = false;
                            chkPresented.Enabled = false;
                        }
                        else
                        {
                            // The box is reset to unchecked and HasChanges is cleared before the
                            // preference is applied. The handler then sets HasChanges again only
                            // if the preference actually checks the box, because assigning an
                            // unchanged Checked value raises no CheckedChanged event.
                            chkPresented.Enabled = true;
                            //for new and existing study state is based on preference
                            chkPresented.Checked = false;
                            HasChanges = false;
                            //The user preference will always drive the behavior, so this need to be after
                            chkPresented.Checked = ShouldConferencePresentedByDefault();
                        }
                    }
                                      
                }
                catch (Exception pe)
                {
                    // A value other than true or false makes bool.Parse throw a FormatException.
                    // This text match adds a specific log entry before the general one, which is
                    // written for every exception.
                    if (pe.Message.Contains("String was not recognized as a valid Boolean"))
                    {
                        externalReportingFormLogger.Error("Failed when try to parse SavePresentationChanges to boolean. Please check if SavePresentationChanges is true or false. " + pe.ToString());
                    }
                    externalReportingFormLogger.Error("Failed when trying to add Presented check box to ExternalReportForm with the ecxeption: " + pe.ToString());
                }
            }
        }
        
        private void chkPresented_CheckedChanged(object sender, EventArgs e)
        {
            // Any toggle, including the ones UpdatePresentedState makes in code, marks the form as
            // changed.
            HasChanges = true;
        }

        public override DataSetContainer InvokeWSMethod(MethodInfo methodInfo, object obj)
        {
            Logger.Log(125449, "InvokeWSMethod entered");
            // The base result is returned even when a check below calls AbortLoadData. The
            // linked-studies check also still runs after the foreign-report abort.
            DataSetContainer dsc = base.InvokeWSMethod(methodInfo,obj);
            //check the report is from this system if we are using external reporting.
            if (((SystemConfiguration)GUIConfiguration.getInstance()).UseExternalReporting == "P")
            {
                // Under the P setting, the load is blocked only for a report that is not finalized
                // and whose first row has the reporting-system flag column set to anything but Y.
                // Empty report tables, finalized reports and tables without that column all pass.
                if (dsc.reportDetail != null &&
                    dsc.reportDetail.REPORT.Count > 0 &&
                    !FinalizationHelper.IsReportFinalized(dsc.reportDetail) &&
                    dsc.reportDetail.REPORT.Columns.Contains("VUE_REPORTING_REPORT") &&
                    dsc.reportDetail.REPORT[0]["VUE_REPORTING_REPORT"].ToString() != "Y")
                {
                    MessageBoxCS.Show("This study's report is from a different reporting system and cannot be accessed from this reporting system.");
                    AbortLoadData();
                }                
            }

            // The old list is emptied in place before the out parameter replaces the reference, so
            // any caller still holding the previous list sees it become empty.
            if (mLinkedStudiesAccessionNumber != null)
                mLinkedStudiesAccessionNumber.Clear();

            string display;
            List<string> accs;

            if (!StatusHelper.LinkedStudiesOkToProceed(
                                    CurrentContext.PPSKEY,
                                    CurrentContext.SPSID,
                                    CurrentContext.LinkedID,
                                    out display,
                                    out accs))
            {
                Logger.Log(125449, "LinkedStudiesOkToProceed = false");
                // The helper's message gets a translated OK/Cancel hint appended after a blank
                // line. Only Cancel aborts the load; OK lets it continue.
                display = display + "\n\n" + GUIIntercept.ApplyTranslation("Press OK to proceed the opertaion or Cancel to abort");
                if (MessageBoxCS.Show(display, "Vue RIS", MessageBoxButtons.OKCancel, false) == DialogResult.Cancel)
                {
                    Logger.Log(125449, "LinkedStudiesOkToProceed = false, User clicked 'Cancel'");
                    AbortLoadData();
                }
            }

            // Stored whatever the user chose, including after a Cancel.
            mLinkedStudiesAccessionNumber = accs;

            return dsc;
        }

        public override void getData()
        {
            Logger.Log(125449, "getData entered");
            List<string> dsnlist = new List<string>();
            dsnlist.Add(DSDetails.ReportDetail.DataSetName);

            // The report detail data set is made read-only in the container before base.getData
            // starts the load.
            contextAwareDWContainer1.SetReadonly(dsnlist);
            base.getData();
        }
        /// <summary>
        /// The new keyword hides the base static method, so the extra AutoPACSSync flag is added
        /// only when callers call this method through this type.
        /// </summary>
        new public static List<String> GetListOfFlags()
        {
            List<String> rm = ContextAwareForm.GetListOfFlags();
            rm.Add("AutoPACSSync");
            return rm;
        }

        public override bool MatchesRISShellRequest(Object aCompareCriteria, RISContext aContext)
        {
            // If ContextMember names no RISContext property, retVal stays true and only the base
            // check decides.
            PropertyInfo pi = null;
            bool retVal = true;

            if (ContextMember != "")
            {
                pi = typeof(RISContext).GetProperty(ContextMember);
            }

            if (pi != null)
            {
                // With a property found, a null candidate context gives false; otherwise the named
                // property is compared, which is PPSKEY per the designer setting.
                retVal = false;

                if (aContext != null)
                {
                    Object currVal = pi.GetValue(mContext, null);
                    Object candVal = pi.GetValue(aContext, null);

                    retVal = currVal.Equals(candVal);
                }
                
                if (aContext != null)
                {
                   // A candidate that fails the direct comparison still matches in three cases:
                   // its PPS key is a primary key in the loaded LINKED_REPORT table, both contexts
                   // share a non-zero LinkedID, or the scan below finds a row with its PPS_KEY.
                   if (mContext.DSC.ppsDetail.LINKED_REPORT.Rows.Contains(aContext.PPSKEY))
                   { 
                       retVal = true;
                   }
                   else if (mContext.LinkedID != 0 && mContext.LinkedID == aContext.LinkedID)
                   {
                       retVal = true;
                   }
                   else
                   {
                        //check added rows
                       for(int x = 0; x < mContext.DSC.ppsDetail.LINKED_REPORT.Count;x++)
                       {
                           // Added rows have no Original version, so they are read through
                           // Current. All other rows are read through Original, which still works
                           // for deleted rows and for keys that were edited after loading.
                           if (mContext.DSC.ppsDetail.LINKED_REPORT[x].RowState == DataRowState.Added)
                           {
                               if (mContext.DSC.ppsDetail.LINKED_REPORT[x]["PPS_KEY", DataRowVersion.Current].Equals(aContext.PPSKEY))
                               {
                                   retVal = true;
                                   break;
                               }
                           }
                           else
                           {
                               if (mContext.DSC.ppsDetail.LINKED_REPORT[x]["PPS_KEY", DataRowVersion.Original].Equals(aContext.PPSKEY))
                               {
                                   retVal = true;
                                   break;
                               }
                           }
                       }

                    }
                }
            }

            // The non-short-circuit AND means this method can only narrow the base class's match
            // and never widen it.
            return base.MatchesRISShellRequest(aCompareCriteria) & retVal;
        }

        private void ContextAwareExternallyControlledForm_OnDataRetrieved(object sender, EventArgs e)
        {
            Logger.Log(125449, "OnDataRetrieved entered");
            // Only studies that have interpretation rows and are not in the approved status are
            // checked. With no report rows the load aborts, and with a first report row that is
            // not an addendum it also aborts; every other case loads normally.
            if (CurrentContext.DSC.ppsDetail != null)
            {
                if (CurrentContext.DSC.ppsDetail.INTERPRETATION.Count > 0 &&
                    CurrentContext.StatusKey != ((SystemConfiguration)GUIConfiguration.getInstance()).ApprovedStatusKey)
                {
                    if (CurrentContext.DSC.reportDetail == null ||
                        CurrentContext.DSC.reportDetail.REPORT.Count == 0)
                    {
                        MessageBoxCS.Show("Report is not created yet for this study. Loading aborted", "Interpretation detected", MessageBoxButtons.OK);
                        AbortLoadData();
                    }
                    else if (CurrentContext.DSC.reportDetail != null &&
                             CurrentContext.DSC.reportDetail.REPORT.Count > 0 &&
                             CurrentContext.DSC.reportDetail.REPORT[0].ADDENDUM != "Y")
                    {
                            MessageBoxCS.Show("Interpretation detected for this report. Loading aborted", "Interpretation detected", MessageBoxButtons.OK);
                            AbortLoadData();
                    }
                }
            }

        }

        private void ContextAwareExternallyControlledForm_OnReady(object sender, System.EventArgs e)
        {
            //BUG 261170: External Reporting-SCAN-Order Requisition - Auto Popup should Work when WG Form opens
            if (RisActionParams.ContainsKey("AutoPopupOrderScanRequisition") )
            {
                // Both the action parameter, compared case-insensitively to true, and the user
                // preference must allow the automatic popup.
                if(RisActionParams["AutoPopupOrderScanRequisition"].ToLower() == "true" )
                {
                    if(UserPreferenceContainer.getInstance().AutoPopupScannedOrderExternalReporting )
                    {
                        AutoPopupScannedOrder();
                    }
                }
            }
        }
 
        private void ContextAwareExternalReportingForm_BeforeDataSaved(object sender, System.EventArgs e)
        {
            // Runs before each save and passes the current context's data set.
            CRNHelper.DistributeCRN(CurrentContext.DSC);
        }

        private void criticalResultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The form stays covered by the loading screen while the critical-results action runs,
            // and the screen is removed after the containers are flagged.
            GuiHelper.HideWithLoadingScreen(this);

            CriticalResults cr = new CriticalResults();
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("FormName", "Create");
 
            cr.Initialize(dict);
            cr.DoAction();
            // Every DWContainer among the controls of the shell's active MDI child is marked as
            // having changes.
            ArrayList array = DWHelpers.ControlHelper.GetControls(RISShellView.getInstance().ActiveMdiChild);
           
            foreach (Control control in array)
            {
                if(control is DWContainer)
                {
                    ((DWContainer)control).SetHasChanges(true);
                }
            }

            GuiHelper.RemoveLoadingScreen(this);
        }

        #region Ribbon related methods
        private void AddReportingTabToRibbon()
        {
            UltraToolbarsManager umgr = RISShellView.getInstance().ShellUltraToolBarsManager;
            // Returns early when the tab already exists, so only one tab is added per instance.
            if (umgr.Ribbon.Tabs.Exists(myReportingTabKey)) return;

            RibbonTab tabReporting = umgr.Ribbon.Tabs.Add(myReportingTabKey);
            tabReporting.Caption = "Reporting";
            tabReporting.Settings.Tag = "UI.PPS.ReportingMenu";
            RibbonGroup grp = tabReporting.Groups.Add("Reporting");
            grp.Caption = GUIIntercept.ApplyTranslation("Reporting");

            AuthorizationManager.SecureControl(tabReporting);

            // The tool is first registered in the manager's Tools collection, and then the group
            // adds an instance of it by the same key. RemoveRibbonReportingTab later looks up both
            // the tab and the tool by the suffixed keys.
            umgr.Tools.Add(new ButtonTool("CriticalResult" + myRibbonSuffix));

            ribbonToolCriticalResult = grp.Tools.AddTool("CriticalResult" + myRibbonSuffix) as ButtonTool;
            ribbonToolCriticalResult.SharedProps.AccessibleName = "UI.CriticalResults.CriticalResultsCreate";
            ribbonToolCriticalResult.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
            ribbonToolCriticalResult.SharedProps.Caption = "Critical Result";
            Image imgCriticalResult = Velneto.LandeTor.UI.Properties.Resources.CriticalResults_f;
            ribbonToolCriticalResult.InstanceProps.AppearancesLarge.Appearance.Image = imgCriticalResult;

            AuthorizationManager.SecureControl(ribbonToolCriticalResult);
            ribbonToolCriticalResult.ToolClick += RibbonToolCriticalResult_ToolClick;
        }

        private void RibbonToolCriticalResult_ToolClick(object sender, ToolClickEventArgs e)
        {
            // Passes a null sender and null arguments, which the menu handler does not read.
            criticalResultToolStripMenuItem_Click(null, null);
        }

        private void RemoveRibbonReportingTab()
        {
            UltraToolbarsManager umgr = RISShellView.getInstance().ShellUltraToolBarsManager;
            // Each removal is guarded by Exists, so this method can run more than once, for
            // example from both an abort and a close, without failing.
            if (umgr.Ribbon.Tabs.Exists(myReportingTabKey))
            {
                umgr.Ribbon.Tabs.Remove(myReportingTabKey);
            }
            if (umgr.Tools.Exists("CriticalResult" + myRibbonSuffix))
            {
                ToolBase temptool = umgr.Tools["CriticalResult" + myRibbonSuffix];
                umgr.Tools.Remove(temptool);
            }
        }

        protected override void _AbortSafely()
        {
            // An aborted load also removes this form's ribbon tab and tool.
            RemoveRibbonReportingTab();
        }

        #endregion
    }

}
