/*
 * Shows a dialog that lets the user pick a procedure for an existing scheduled step, record it as
 * arrived now, and optionally open it for documentation. The caller sets modalityKey, which limits
 * the picker and hooks its SelectionChanged event, and sets SpsId, DefaultRP, DefaultSP and
 * NewStudyActionParams before showing the form. Load preselects the default codes, and OK is
 * enabled only while the picker holds a selected order. btnOK_Click copies appointment, modality
 * and arrival data from the old step into the picked one and submits it through studyArrived under
 * validation-rule handling. On Yes it reloads the result, sets the shell context, runs a shell
 * action and focuses the newest MDI tab.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.ProcedureCodePicker;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Views;
using System.Drawing;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Utils;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document
{
    public partial class AddUnscheduled : RISForm, ISchedulingSettingsStateContainer
    {
        public AddUnscheduled()
        {
            InitializeComponent();
            // Replaces the designer's minimum size; the width may grow to the primary screen's
            // working area, but the height is capped at 550.
            this.MinimumSize = new Size(1024, 440);
            this.MaximumSize = new Size(Screen.PrimaryScreen.WorkingArea.Width, 550);
            // Only procedureCodePickerCtr1_SelectionChanged turns this back on, so OK stays
            // disabled until modalityKey has been set and a selection made.
            btnOK.Enabled = false;
            StartPosition = FormStartPosition.CenterParent;
            procedureCodePickerCtr1.mIsChangeStudyMode = true;
            procedureCodePickerCtr1.mEnableMultiStudy = false;
            procedureCodePickerCtr1.HideSeriesButtons = true;
            // The size saved by AddUnscheduled_FormClosing under the same form name is restored
            // after the bounds are set, so WinForms keeps it within them.
            Size = UtilsLib.GetFormSize(Size, this.Name);

            procedureCodePickerCtr1.Dock = System.Windows.Forms.DockStyle.Fill;
            EventHelper.RegisterEvent(this, "FormClosing", new FormClosingEventHandler(AddUnscheduled_FormClosing));
        }


        private void AddUnscheduled_FormClosing(object sender, FormClosingEventArgs e)
        {
            UtilsLib.SaveFormSize(Size, this.Name);
        }

        public AddUnscheduled(bool bIsChangeStudyMode)
            : this()
        {
            // The chained constructor has already set this flag to true; this overwrites it.
            procedureCodePickerCtr1.mIsChangeStudyMode = bIsChangeStudyMode;
        }

        private string mNewStudyActionParams;

        /// <summary>
        /// DefaultRP and DefaultSP are passed to SelectRPAndSPSCode on Load; decimal.MinValue is
        /// the value used when nothing is preselected.
        /// </summary>
        public decimal DefaultRP = decimal.MinValue;
        public decimal DefaultSP = decimal.MinValue;
        /// <summary>
        /// Must match a row returned by getAppointmentDetails, or spsOldRow in btnOK_Click is null
        /// and the first access to it throws.
        /// </summary>
        public decimal SpsId = -1M;

        private DataSetContainer dsc = null;

        /// <summary>
        /// Write-only. It retitles the form, limits the picker and subscribes the selection
        /// handler; removing the handler before adding it keeps a single subscription when the
        /// property is set more than once.
        /// </summary>
        public decimal modalityKey
        {
            set
            {
                string s = GUIIntercept.ApplyTranslation("Select a study to be performed now, on {0}.");
                this.Text = string.Format(s, Velneto.LandeTor.r2Common.Utils.DataSet.ModalityLocation.GetModalityLocationString(value));
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                try
                {
                    procedureCodePickerCtr1.LimitToModality(value);
                    procedureCodePickerCtr1.SelectionChanged -= new EventHandler(procedureCodePickerCtr1_SelectionChanged);
                    procedureCodePickerCtr1.SelectionChanged += new EventHandler(procedureCodePickerCtr1_SelectionChanged);
                }
                finally
                {
                    // Resets the cursor even if LimitToModality throws.
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                }
            }
        }

        #region ISchedulingSettingsStateContainer Members

        public SchedulingSettingsState SchedulingSettingsState
        {
            get { return procedureCodePickerCtr1.SchedulingSettingsState; }
            set { procedureCodePickerCtr1.SchedulingSettingsState = value; }
        }

        #endregion

        /// <summary>
        /// The action string handed to ShellActionFactory.getAction once the study has arrived and
        /// the user chose to document it.
        /// </summary>
        public string NewStudyActionParams
        {
            get { return mNewStudyActionParams; }
            set { mNewStudyActionParams = value; }
        }

        private void procedureCodePickerCtr1_SelectionChanged(object sender, EventArgs e)
        {
            // Assumes the picker raises the event with its InternalPickerData as sender; any other
            // sender makes the cast throw.
            InternalPickerData pickerData = (InternalPickerData)sender;
            // An empty filter and sort with CurrentRows returns every non-deleted row, so OK is
            // enabled for one or more selected orders.
            if (pickerData.OrderSelection.Select(String.Empty, String.Empty, System.Data.DataViewRowState.CurrentRows).Length > 0)
            {
                btnOK.Enabled = true;
            }
            else
            {
                btnOK.Enabled = false;
            }
        }

        private void AddUnscheduled_Load(object sender, EventArgs e)
        {
            procedureCodePickerCtr1.SelectRPAndSPSCode(DefaultRP, DefaultSP, decimal.MinValue);
        }

        private void AddUnscheduled_Layout(object sender, LayoutEventArgs e)
        {
            System.Windows.Forms.Form form = sender as System.Windows.Forms.Form;
            if (form != null)
            {
                // Unsubscribes on the first Layout so AuthorizationManager.Register runs only once
                // for this form.
                form.Layout -= new LayoutEventHandler(AddUnscheduled_Layout);
                AuthorizationManager.Register(form);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected virtual void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the first SPS row and the first REQUESTED_PROCEDURE row of this detail are
                // read below.
                SPSDetail sPSDetail = procedureCodePickerCtr1.GetSPSDetail(true);
                this.Visible = false;

                string s = GUIIntercept.ApplyTranslation("Adding the study '{0}' to your worklist.");
                s = String.Format(s,
                    ProcedureCodePickerCtr.mSpCodes.SPS_CODE.FindBySPS_CODE_KEY(sPSDetail.SPS[0].SPS_CODE_KEY).DESCRIPTION);
                // Yes documents the study after it is added, No only adds it, and Cancel returns
                // at once; the outer finally still closes the form.
                DialogResult drChecked = MessageBoxCS.Show(Velneto.LandeTor.UI.Views.RISShellView.getInstance(), s + "\r\n" + "\r\n" + GUIIntercept.ApplyTranslation("Would you like to document it now?"), "Vue RIS", MessageBoxButtons.YesNoCancel, false);

                if (drChecked == DialogResult.Cancel) { DialogResult = drChecked; return; }

                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;							
                try
                {
                    // Loads the existing step; its performed-procedure detail is dropped so the
                    // container carries only the step data.
                    dsc = RISDataStore.getInstance().getAppointmentDetails(this.SpsId);
                    dsc.ppsDetail = null;

                    DateTime tNow = DateTime.Now;
                    // The old row is taken before spsDetail is replaced and keeps its own data
                    // set, which is reused below as temp.
                    SPSDetail.SPSRow spsOldRow = dsc.spsDetail.SPS.FindBySPS_ID(this.SpsId);
                    // Fresh container content, so only the picked study is submitted after the
                    // merge.
                    dsc.spsDetail = new SPSDetail();

                    if (spsOldRow.IsAPPOINTMENT_IDNull() == false)
                    {
                        sPSDetail.SPS[0].APPOINTMENT_ID = spsOldRow.APPOINTMENT_ID;
                    }
                    sPSDetail.SPS[0][this.dsc.spsDetail.SPS.MODALITY_KEYColumn.ColumnName] = spsOldRow.MODALITY_KEY;

                    if (spsOldRow.IsPATIENT_ARRIVED_DATENull() == false)
                    {
                        sPSDetail.SPS[0][this.dsc.spsDetail.SPS.PATIENT_ARRIVED_DATEColumn.ColumnName] = spsOldRow.PATIENT_ARRIVED_DATE;
                    }
                    // tNow is also used later to find the new step among the reloaded rows.
                    sPSDetail.SPS[0][this.dsc.spsDetail.SPS.START_DATETIMEColumn.ColumnName] = tNow;
                    SPSCodes.SPS_CODERow spsCodes = ProcedureCodePickerCtr.mSpCodes.SPS_CODE.FindBySPS_CODE_KEY((decimal)sPSDetail.SPS[0][dsc.spsDetail.SPS.SPS_CODE_KEYColumn.ColumnName]);
                    // Falls back to 30 when the code has no DURATION: a code with DURATION 45
                    // gives 45, and one with a null DURATION gives 30.
                    decimal duration = 30;
                    if (spsCodes.IsDURATIONNull() == false)
                    {
                        duration = spsCodes.DURATION;
                    }
                    sPSDetail.SPS[0][this.dsc.spsDetail.SPS.DURATIONColumn.ColumnName] = duration;

                    SPSDetail temp = (SPSDetail)spsOldRow.Table.DataSet;
                    // Looks in the old data set for a requested procedure with the same RP code
                    // key as the picked one.
                    DataRow[] oldRps = temp.REQUESTED_PROCEDURE.Select(temp.REQUESTED_PROCEDURE.RP_CODE_KEYColumn.ColumnName + " = " + sPSDetail.REQUESTED_PROCEDURE[0].RP_CODE_KEY);
                    if (oldRps.Length > 0)
                    {
                        // On a match, the old requested procedure is merged in and the new step is
                        // re-parented to it. The picked procedure row is deleted, so the step
                        // attaches to the existing procedure rather than a new one.
                        sPSDetail.Merge(new DataRow[] { oldRps[0] });
                        // Read before SetParentRow overwrites the step's REQUESTED_PROCEDURE_ID,
                        // so the picked procedure row can still be found and deleted.
                        decimal oldRPID = sPSDetail.SPS[0].REQUESTED_PROCEDURE_ID;
                        // The foreign-key column must be writable before SetParentRow can change
                        // it.
                        sPSDetail.SPS.REQUESTED_PROCEDURE_IDColumn.ReadOnly = false;
                        sPSDetail.SPS[0].SetParentRow(sPSDetail.REQUESTED_PROCEDURE.FindByREQUESTED_PROCEDURE_ID(
                                (decimal)oldRps[0][temp.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn])
                            );

                        DataRow tempRP = sPSDetail.REQUESTED_PROCEDURE.FindByREQUESTED_PROCEDURE_ID(oldRPID);
                        tempRP.Delete();
                    }

                    dsc.spsDetail.Merge(sPSDetail);
                    decimal result = 0M;

                    var r = new Velneto.LandeTor.UI.ValidationRulesHandle.ValidationRulesHandler();
                    // The handler chooses between the plain submit and the one flagged
                    // RulesOverride; either way, result receives the key passed below to
                    // getRequestedProcedureDetails.
                    Velneto.LandeTor.UI.ValidationRulesHandle.ValidationRuleHandlerResponse returnState = r.HandleValidationRulesInvokation(
                                (Action)delegate {
                                    result = RISDataStore.getInstance().studyArrived(dsc);
                                },
                                (Action)delegate {
                                    dsc.ValidationRulesOverrideType = RulesValidationOverride.RulesOverride;
                                    result = RISDataStore.getInstance().studyArrived(dsc);
                                }
                    );

                    // Documentation follows only if the user answered Yes and the validation
                    // handler reports the rule as handled.
                    if (drChecked == DialogResult.Yes && returnState.HandledValidationRule)
                    {
                        // The notice is shown on a topmost throwaway form, and execution continues
                        // afterwards.
                        if (spsOldRow.IsAPPOINTMENT_IDNull())
                            MessageBox.Show(new Form() { TopMost = true },
                              "Can't display documentation window because previously schedulded sps did not have an appointment id", "Vue RIS");

                        dsc = RISDataStore.getInstance().getRequestedProcedureDetails(result);

                        // Looking for results by studyArrived time (sysdate)
                        SPSDetail.SPSRow spsToMarkActive = null;
                        // Compares year through second, so milliseconds are ignored: 10:15:30.120
                        // matches 10:15:30.870. The first match wins; with none, nothing is
                        // opened.
                        foreach (SPSDetail.SPSRow spsRow in dsc.spsDetail.SPS.Rows)
                        {
                            DateTime s1 = spsRow.START_DATETIME;
                            DateTime s2 = tNow;
                            if (s1.Year == s2.Year &&
                                s1.Month == s2.Month &&
                                s1.Day == s2.Day &&
                                s1.Hour == s2.Hour &&
                                s1.Minute == s2.Minute &&
                                s1.Second == s2.Second)
                            {
                                spsToMarkActive = spsRow;
                                break;
                            }
                        }

                        if (spsToMarkActive != null)
                        {
                            // A fresh context is built for the new step; PPSKEY 0 and WorklistRow
                            // null clear values a previous context may have held.
                            RISShellView.getInstance().CurrentContext = new RISContext();
                            RISShellView.getInstance().CurrentContext.SPSID = spsToMarkActive.SPS_ID;
                            RISShellView.getInstance().CurrentContext.StatusKey = spsToMarkActive.STATUS_KEY;
                            RISShellView.getInstance().CurrentContext.PPSKEY = 0.0M;
                            try
                            {
                                RISShellView.getInstance().CurrentContext.SiteWorklistKey = RISDataStore.getInstance().getSiteWorklistKeyFromSPSID(RISShellView.getInstance().CurrentContext.SPSID);
                            }
                            catch (ArgumentException ae)
                            {
                                // A failed lookup leaves SiteWorklistKey unset, and the shell
                                // action still runs.
                                VSDebug.DisplayErrorToVSDeveloper("Unexpected error, maybe locking issue...", ae);
                            }
                            RISShellView.getInstance().CurrentContext.WorklistRow = null;

                            string sParams = this.NewStudyActionParams;
                            IShellAction action = ShellActionFactory.getAction(sParams);
                            action.DoAction();

                            // A one-shot timer at 50 ms defers the focus change to
                            // tmrSmallWait_Tick until after the action has run.
                            System.Windows.Forms.Timer tmr = new System.Windows.Forms.Timer();
                            tmr.Interval = 50;
                            tmr.Enabled = true;
                            tmr.Start();
                            tmr.Tick += new EventHandler(tmrSmallWait_Tick);
                        }
                    }
                }
                finally
                {
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                }
            }
            finally
            {
                // Closes the form on every path, including Cancel and exceptions.
                this.Close();
            }
        }

        /// <summary>
        /// Disposes its timer so it fires only once, then selects and focuses the last tab of the
        /// last MDI tab group; it needs at least one group holding at least one tab.
        /// </summary>
        void tmrSmallWait_Tick(object sender, EventArgs e)
        {
            Timer ctl = sender as Timer;
            if (ctl != null) ctl.Dispose();

            Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager manager = RISShellView.getInstance().ultraMdiManager;
            Infragistics.Win.UltraWinTabbedMdi.MdiTabGroup g = manager.TabGroups[manager.TabGroups.Count - 1];
            Infragistics.Win.UltraWinTabbedMdi.MdiTab t = g.Tabs[g.Tabs.Count - 1];

            g.SelectedTab = t;
            t.Form.Focus();
            t.Form.Select();
            t.Form.BringToFront();
        }
    }
}
