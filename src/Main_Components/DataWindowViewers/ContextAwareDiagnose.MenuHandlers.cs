#region Data Window Info
// CodeGenerationVersion: 3.0
// ShellVersion: 3.4
// DataWindowName: DiagnoseDataWindow
// DataWindowVersion: 4.0
#endregion
#region Using Directives
using System;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Utils;
using DW = Velneto.LandeTor.DataWindow;
using DW2 = Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.r2Common.Interfaces;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.Datastore;
using log4net;

using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.Datastore.WebReference;


#endregion


namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareDiagnose : ContextAwareRecoverableForm
    {
        /// <summary>
        /// Event handlers for a report-diagnosis form. They cover addendum insertion, printing,
        /// dictation and report resets, credential switching, splitter layout and the steps run
        /// before data is saved. Autotext for an addendum is fetched from the data store, written
        /// to a .doc and .xml pair under ReportingAutoTextPath, handed to the reporting director
        /// and then deleted. A signer chosen through Change Credentials is recorded in
        /// mHasCredentialsChanged and aSignatureControl, and Form_Leave and Form_Enter swap between
        /// that signer and the original user each time focus moves. The splitter height is stored
        /// as a ratio in user preferences, and mIgnoreSplitterReportTab keeps moves made by code
        /// from overwriting it. Most handlers record Environment.TickCount on entry and exit and
        /// log the difference when debug logging is enabled.
        /// </summary>
        private void FindAndInsertAddendumAutotext(AutoText dsAT, string wFindAutotextName)
        {
            // TickCount is in milliseconds, and both readings are taken whether or not debug
            // logging is on. Only the log call is gated, so the subtraction is always performed.
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.FindAndInsertAddendumAutotext started");
            string wFileName = "";
            // Stays false unless a row matches, which makes the method throw after the timing log
            // has been written.
            bool wFoundAutotext = false;
            // Rows are scanned in table order, and == on strings is an exact, case-sensitive
            // match. The break below stops at the first matching row, so any later row with the
            // same NAME is never used.
            foreach (AutoText.AUTO_TEXTRow parRow in dsAT.AUTO_TEXT)
            {
                if (parRow.NAME == wFindAutotextName)
                {
                    // The lookup takes an array of keys and returns an array of details; only
                    // element 0 is used, which is the details for this single key.
                    AutoTextDetails wAutoTextDetails = RISDataStore.getInstance().getAutoTextByAutoTextKeys(new decimal[] { parRow.AUTO_TEXT_KEY })[0];
                    // we found the autotext, now insert it.
                    wFoundAutotext = true;
                    // For AUTO_TEXT_KEY 42 the name becomes ReportingAutoTextPath + "42.doc". The
                    // path is joined by plain concatenation, so ReportingAutoTextPath needs its
                    // trailing directory separator to place the file inside that folder.
                    wFileName = ReportingSettings.ReportingAutoTextPath + parRow.AUTO_TEXT_KEY.ToString() + ".doc";
                    // WriteAllBytes replaces any existing file with this name. The map text goes
                    // into the same name with the extension changed to .xml, and both files exist
                    // before InsertAutoText is called.
                    File.WriteAllBytes(wFileName, wAutoTextDetails.Doc);
                    File.WriteAllText(Path.ChangeExtension(wFileName, ".xml"), wAutoTextDetails.Map);
                    // The path passed here is built by the same expression as wFileName, so it
                    // names the .doc file just written. The .xml map sits beside it under the same
                    // base name.
                    ReportingController.ReportingDirector.getInstance().InsertAutoText(ReportingSettings.ReportingAutoTextPath + parRow.AUTO_TEXT_KEY.ToString() + ".doc", true, true, true);
                    // Both files are removed once the insert returns, so each call writes fresh
                    // copies from the data store.
                    if (File.Exists(wFileName)) File.Delete(wFileName);
                    if (File.Exists(Path.ChangeExtension(wFileName, ".xml"))) File.Delete(Path.ChangeExtension(wFileName, ".xml"));
                    break;
                }
            }

            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.FindAndInsertAddendumAutotext ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
            // The error message includes the requested name, so a missing autotext shows which
            // configured name was not found.
            if (!wFoundAutotext)
            {
                throw new Exception("Configuration ERROR:  " + wFindAutotextName + " is not found in autotexts of type System Values");
            }
        }

        /// <summary>
        /// Adding an addendum is allowed only when ReportingAddendumMode is exactly "A". Any other
        /// mode shows a message instead. The button's extended properties name the autotexts to use
        /// and decide whether the confirmation prompt appears.
        /// </summary>
        private void btnAddendum_Click(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.btnAddendum_Click started");
            if (((SystemConfiguration)GUIConfiguration.getInstance()).ReportingAddendumMode == "A")
            {

                // Yes is the default, so when ShowAddendumQuestionMessage is the bool false the
                // prompt is skipped and the addendum proceeds as if confirmed.
                DialogResult wDialogResult = DialogResult.Yes;
                object value = btnAddendum.ExtendedProperties.GetPropertyValue("ShowAddendumQuestionMessage");
                // The prompt is shown when the property is true, and also when the property is
                // missing or not a bool (for example null or a string). It is skipped only for an
                // actual bool false.
                if (value is bool)
                {
                    if (Convert.ToBoolean(value))
                    {
                        wDialogResult = MessageBoxCS.Show("You are about to add an addendum to this report.  Would you like to continue?", "Add Addendum", MessageBoxButtons.YesNo);
                    }
                }
                else
                {
                    wDialogResult = MessageBoxCS.Show("You are about to add an addendum to this report.  Would you like to continue?", "Add Addendum", MessageBoxButtons.YesNo);
                }

                switch (wDialogResult)
                {
                    case DialogResult.Yes:
                        // The first three properties are passed as their ToString text. For
                        // AllowEditOnAddendum, "Y" gives true and any other text gives false,
                        // including "y" or "Yes".
                        DoAddendum(btnAddendum.ExtendedProperties.GetPropertyValue("AddendumTitleAutoTextName").ToString(),
                            btnAddendum.ExtendedProperties.GetPropertyValue("AddendumAutoTextName").ToString(),
                            btnAddendum.ExtendedProperties.GetPropertyValue("AddendumSignatureAutoTextName").ToString(),
                            btnAddendum.ExtendedProperties.GetPropertyValue("AllowEditOnAddendum").ToString() == "Y" ? true : false);
                        // The button is disabled after DoAddendum returns, so an addendum can be
                        // started only once from this button while it stays disabled.
                        btnAddendum.Enabled = false;
                        break;
                    // No leaves everything as it was; YesNo allows no other result.
                    case DialogResult.No:
                        break;
                }
            }
            else
                MessageBoxCS.Show("Addendum is not supported in current mode", true);
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.btnAddendum_Click ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }

        /// <summary>
        /// The only work here is a recovery check. When recovery is enabled and a helper exists,
        /// the user is warned if no restore point was made recently for the current context. If
        /// recovery is disabled or the helper is null, nothing is shown.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.btnApply_Click started");
            if (RecoveryHelper.EnableRecovery)
            {
                if (mRecoveryHelper != null)
                {
                    if (!mRecoveryHelper.isRecoveryPerformedRecently(CurrentContext))
                    {
                        MessageBoxCS.Show("Due to an error, The report restore point was not created. Please contact your RIS system administrator.");
                    }
                }
            }

            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.btnApply_Click ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }

        /// <summary>
        ///  Need to implement this to remove the Reporting Tab according to SR 726519
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextAwareDiagnose_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Order on close: log the event, end the session for the current worklist key, remove
            // the ribbon reporting tab, then dispose the patient history control.
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.ContextAwareDiagnose_FormClosed started");
            Logger.Log(123568m);
            mVRSessionManager.handleEndSession(CurrentContext.SiteWorklistKey, "Form Closed");
            RemoveRibbonReportingTab();
            mPatientHistoryControl.Dispose();
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.ContextAwareDiagnose_FormClosed ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }


        private void splitContainer2_SplitterMoved(object sender, SplitterEventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.splitContainer2_SplitterMoved started");
            // The preference holds the top panel's share of the container height as a fraction.
            // For example, 0.5 with a height of 600 means a splitter distance of 300.
            double splitterPosition = UserPreferenceContainer.getInstance().RadiologistDatawindowHeight;
            // Moves made while mIgnoreSplitterReportTab is set come from the Resize handler and
            // are not saved. A move that already matches the stored ratio is also not written
            // back.
            if (!mIgnoreSplitterReportTab && (splitterPosition * splitContainer2.Size.Height) != splitContainer2.SplitterDistance)
            {
                // Both operands are cast to double so the ratio is not truncated by integer
                // division. With a distance of 240 and a height of 600, the stored value becomes
                // 0.4.
                splitterPosition = (double)splitContainer2.SplitterDistance / (double)splitContainer2.Size.Height;
                UserPreferenceContainer.getInstance().RadiologistDatawindowHeight = splitterPosition;
            }
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.splitContainer2_SplitterMoved ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }
        /// <summary>
        /// When the selected data-window tab is the report tab and a reporting system is loaded,
        /// the top pane is collapsed to distance 0 and the splitter is fixed. Otherwise the
        /// splitter is unfixed and restored from the stored ratio. Errors in either part are
        /// logged, not raised.
        /// </summary>
        private void splitContainer2_Resize(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            try
            {
                if (performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug ("ContextAwareDiagnose.splitContainer2_Resize started");
                if (dataWindowContainer1 != null && dataWindowContainer1.mDWCC != null)
                {
                    Control activeControl = null;
                    // With more than one child in mDWCC, the tab control is found through FindDWC.
                    // Otherwise it is reached through three levels of first children. An empty
                    // collection throws, which the outer catch logs before falling through to the
                    // ratio restore.
                    if (dataWindowContainer1.mDWCC.Controls.Count > 1)
                    {
                        activeControl = DW.DataWindowBase.DWHelpers.ControlHelper.FindDWC(dataWindowContainer1.mDWCC).Controls[0].Controls[0];
                    }
                    else
                    {
                        activeControl =
                            dataWindowContainer1.mDWCC.Controls[0].Controls[0].Controls[0];
                    }

                    if (activeControl is DW.DataWindowBase.CustomControls.MnemonicTabControl)
                    {
                        if (((DW.DataWindowBase.CustomControls.MnemonicTabControl)activeControl).SelectedTab != null)
                        {
                            // The report tab is matched when the selected tab's text contains the
                            // configured ReportDataWindowTabName anywhere, not only when the whole
                            // text equals it.
                            if (((DW.DataWindowBase.CustomControls.MnemonicTabControl)activeControl).SelectedTab.Text.IndexOf(((SystemConfiguration)GUIConfiguration.getInstance()).ReportDataWindowTabName) > -1)
                            {
                                if (contextAwareReportViewer1 != null
                                    && contextAwareReportViewer1.ReportingSystemViewerContainer != null
                                    && contextAwareReportViewer1.ReportingSystemViewerContainer.ReportingSystem != null
                                    )
                                {
                                    // mIgnoreSplitterReportTab is set around the assignment so
                                    // that the SplitterMoved event it raises does not save 0 as
                                    // the user's preferred ratio.
                                    splitContainer2.SuspendLayout();
                                    splitContainer2.IsSplitterFixed = true;
                                    mIgnoreSplitterReportTab = true;
                                    try
                                    {
                                        // SplitContainer may reject a distance that breaks the
                                        // panel minimum sizes. The failure is logged and the
                                        // collapse attempt is skipped.
                                        splitContainer2.SplitterDistance = 0;
                                    }
                                    catch (Exception layoutException)
                                    {
                                        Logger.Log(123699m, layoutException.ToString() + "Layout Problem");
                                    }
                                    mIgnoreSplitterReportTab = false;
                                    splitContainer2.Refresh();
                                    splitContainer2.ResumeLayout();
                                }
                                // Returns whenever the report tab is selected, even when no
                                // reporting system is loaded. In that case the ratio restore below
                                // is skipped and the end timing is not logged.
                                return;
                            }
                        }
                    }

                }
            }
            catch (Exception ex) { Logger.Log(123699m, ex.ToString()); }
            try
            {
                // The splitter is unfixed first, so leaving the report tab makes it draggable
                // again.
                splitContainer2.IsSplitterFixed = false;
                double splitterPosition = UserPreferenceContainer.getInstance().RadiologistDatawindowHeight;
                if ((splitterPosition * splitContainer2.Size.Height) != splitContainer2.SplitterDistance)
                {
                    mIgnoreSplitterReportTab = true;
                    // The product is truncated: a ratio of 0.5 with a height of 601 gives 300. The
                    // flag again stops SplitterMoved from saving this value made by code.
                    splitContainer2.SplitterDistance = (int)(splitterPosition * splitContainer2.Size.Height);
                    mIgnoreSplitterReportTab = false;
                    // The data window is docked to fill only when the distance was changed here.
                    dataWindowContainer1.Dock = DockStyle.Fill;
                }
            }
            catch (Exception layoutException)
            {
                Logger.Log(123699m, layoutException.ToString() + "Layout Problem");
            }
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.splitContainer2_Resize ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }


        /// <summary>
        /// Reads and writes the print checkbox directly. Setting a different value from code raises
        /// CheckedChanged, which also overwrites _UserDesiredPrintRulesValue.
        /// </summary>
        public bool PrintRules
        {
            get { return this.chkPrint.Checked; }
            set
            {
                this.chkPrint.Checked = value;
            }

        }

        private void chkPrint_CheckedChanged(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.chkPrint_CheckedChanged started");
            // Every change, whether by the user or through PrintRules, is copied into
            // _UserDesiredPrintRulesValue.
            _UserDesiredPrintRulesValue = this.PrintRules;
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.chkPrint_CheckedChanged ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }


        private void toolStripMenuItemDiagnosticReport_Click(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.toolStripMenuItemDiagnosticReport_Click started");
            // The director's reporting system is printed first. The PHI print record is then
            // written with the PPS key and the printer that PrintEngine reports as selected.
            Velneto.LandeTor.r2Common.Peripherals.Printing.PrintEngine.Print(Velneto.LandeTor.ReportingController.ReportingDirector.getInstance().ReportingSystem);
            ((ServiceWse)RISDataStore.getInstance()).recordPrintPHI(CurrentContext.PPSKEY, Velneto.LandeTor.r2Common.Peripherals.Printing.PrintEngine.SelectedPrinter);
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.toolStripMenuItemDiagnosticReport_Click ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }

        private void holdCheckBox1_Load(object sender, EventArgs e)
        {

        }

        private void toolStripMenuItemDictation_Click(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.toolStripMenuItemDictation_Click started");
            // Delegates to the sound player to reset the dictation.
            contextAwareSoundPlayer1.ResetDictation();
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.toolStripMenuItemDictation_Click ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }

        private void toolStripMenuItemReporintHelper_Click(object sender, EventArgs e)
        {
            // Without authorization for UI.PPS.ReportingHelper.OpenForm the click does nothing at
            // all, not even the timing log.
            if (AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.ReportingHelper.OpenForm") == AuthLevelEnum.Authorized)
            {
                long wTicks1 = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug ("ContextAwareDiagnose.toolStripMenuItemReporintHelper_Click started");
                // Toggles the preference, so repeated clicks alternate between showing and hiding
                // the helper.
                UserPreferenceContainer.getInstance().ShowReportHelper = !UserPreferenceContainer.getInstance().ShowReportHelper;
                RISShellView.getInstance().reportingHelper.Refresh();

                // The preference is saved right away unless SaveUserPreferencesWhenChanged is
                // configured false; the default is true.
                if (((SystemConfiguration)GUIConfiguration.getInstance()).getBoolean("SaveUserPreferencesWhenChanged", true))
                    UserPreferenceContainer.getInstance().saveUserPreferences(true);

                // The shell's handler runs after the preference is flipped, so it sees the new
                // value.
                RISShellView.getInstance().ReportingHelperHandler(this, null);
                long wTicks2 = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug (string.Format ("ContextAwareDiagnose.toolStripMenuItemReporintHelper_Click ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
            }
        }

        private void toolStripMenuItemReport_Click(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.toolStripMenuItemReport_Click started");
            // The report is reset in every mode. The recording is rewound to position 0 for the
            // current alias only when side-by-side reporting is not available for the user.
            contextAwareReportViewer1.ResetReport();

            if (!Velneto.LandeTor.r2Common.Utils.ReportingModeHelper.IsSideBySideReportingAvailableForUser())
            {
                ReportingController.ReportingDirector.getInstance().ProvideRecordingSystem(CurrentContext.DSC, ReportingController.ReportingDirector.getInstance().reportingMode).seekToPos(0, ReportingController.ReportingDirector.getInstance().Alias);
            }

            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.toolStripMenuItemReport_Click ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }

        private void toolStripMenuItemResetExamDone_Click(object sender, EventArgs e)
        {
            // Nothing happens unless the user confirms with OK. Cancel leaves the PPS, dictation
            // and report untouched.
            if (MessageBoxCS.Show("This action will delete the dictation, report, unlink related studies.", "Reset to Exam Done", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                long wTicks1 = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug ("ContextAwareDiagnose.toolStripMenuItemResetExamDone_Click started");
                // Always reset HasChanges to false, even if it's not true to begin with.
                this.HasChanges = false;

                ((ServiceWse)RISDataStore.getInstance()).ResetPPS(CurrentContext.DSC.ppsDetail.PPS[0].PPS_KEY);
                // dirtyLogin is true only while Close runs and is set back to false once Close
                // returns.
                UserContext.getInstance().dirtyLogin = true;
                this.Close();
                UserContext.getInstance().dirtyLogin = false;
                long wTicks2 = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug (string.Format ("ContextAwareDiagnose.toolStripMenuItemResetExamDone_Click ended, elapsed time {0} ms", (wTicks2 - wTicks1)));

            }
        }

        private void conferenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.conferenceToolStripMenuItem_Click started");
            // Opens the conference form in Add mode through the launcher's key=value parameter
            // string.
            NavItemLauncher.Instance.Launch("OpenBaseToolboxForm", "FormName=ConferencesViewAddForm;LoadingMode=Add");
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.conferenceToolStripMenuItem_Click ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }

        private void changePPSToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void holdCheckBox1_CheckChanged(object sender, EventArgs e)
        {
            // A checked box is vetoed when IsSigningOrCheckPrevented returns true for its display
            // text. Unchecking is never vetoed.
            if (holdCheckBox1.Checked && IsSigningOrCheckPrevented(holdCheckBox1.DisplayText))
            {
                // The handler is detached while the box is unchecked so that the change does not
                // call this handler again. It is reattached right after.
                holdCheckBox1.CheckChanged -= new EventHandler(holdCheckBox1_CheckChanged);
                holdCheckBox1.Checked = false;
                holdCheckBox1.CheckChanged += new EventHandler(holdCheckBox1_CheckChanged);
            }
        }

        private void chkNote2Rad_CheckedChanged(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.chkNote2Rad_CheckedChanged started");
            // Same veto as the hold checkbox: the handler is detached so that forcing the box back
            // to false does not re-enter.
            if (chkNote2Rad.Checked && IsSigningOrCheckPrevented(chkNote2Rad.DisplayText))
            {
                chkNote2Rad.CheckedChanged -= new EventHandler(chkNote2Rad_CheckedChanged);
                chkNote2Rad.Checked = false;
                chkNote2Rad.CheckedChanged += new EventHandler(chkNote2Rad_CheckedChanged);
            }
            // Sign buttons are rebuilt after every change, including a vetoed one, so they always
            // reflect the final checkbox state.
            BuildSignButtons();
            if (CurrentContext.DSC.reportDetail.REPORT[0] != null)
            {
                // The first report row stores "Y" when checked and "N" otherwise. The data window
                // is then marked changed so that the flag is saved.
                if (chkNote2Rad.Checked)
                    CurrentContext.DSC.reportDetail.REPORT[0].NOTE_TO_RAD_FLAG = "Y";
                else
                    CurrentContext.DSC.reportDetail.REPORT[0].NOTE_TO_RAD_FLAG = "N";
                dataWindowContainer1.HasChanges = true;
            }
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.chkNote2Rad_CheckedChanged ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }

        /// <summary>
        /// Changes the user's credentials.
        /// </summary>
        /// <remarks>
        /// This method prompts for a signature, which sets
        /// the global environment login stuff to use another user's credentials.
        /// This would be the case where a staff member logs in as himself, but
        /// additionally wants to log and sign a PPS as another user, e.g. the Rad.
        /// </remarks>
        private void changeCredentialsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.changeCredentialsToolStripMenuItem_Click started");
            // Nothing changes unless the signature prompt succeeds.
            if (SignaturePromptSuccessful())
            {
                // Authorization is checked for this form's AccessibleName under the signer's
                // person key, not the logged-in user's.
                if (AuthorizationManager.GetAuthLevel(this.AccessibleName, aSignatureControl.SignaturePersonKey) == AuthLevelEnum.Authorized)
                {
                    // #342768 - When a VR User is logging in (Supervisor) the report does overwrite the dictator
                    // lets shore up this issue.
                    LockResult wLockResult = RISDataStore.getInstance().OverrideWLDataLock(CurrentContext.SiteWorklistKey, CurrentContext.StatusKey, LockRowsType.LockWorklist);
                    // The signer is registered and mHasCredentialsChanged is set only when the
                    // worklist lock was obtained. If the lock is refused, the credentials silently
                    // revert to the original user.
                    if (wLockResult.WasLockObtained)
                    {
                        AuthorizationManager.Register(this, aSignatureControl.SignaturePersonKey);
                        mHasCredentialsChanged = true;
                    }
                    else
                    {
                        aSignatureControl.changeNetworkCredentials(aSignatureControl.OriginalUser, aSignatureControl.OriginalPassword);
                    }
                }
                else
                {
                    // An unauthorized signer sees a message, and the network credentials are
                    // restored to the original user.
                    MessageBoxCS.Show("You do not have permissions to view this screen. Reverting back to signed in user.", "Vue RIS");
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.OriginalUser, aSignatureControl.OriginalPassword);
                }
            }
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.changeCredentialsToolStripMenuItem_Click ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }

        public override void Form_Leave(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.Form_Leave started");
            // Runs only after a verified credential change, and only when the signer differs from
            // the original person. The original user's credentials and auth level are put back
            // while focus is on another form.
            if (mHasCredentialsChanged && aSignatureControl != null && aSignatureControl.SignatureVerfied)
            {
                // #759297 - On the diagnose form, Change Credentials to another radiologist
                // then close the report and open another report that doesn't require changing
                // credentials and the wrong radiologist / author shows on the report.
                //
                // Reason: The security was never restored. So lets change the network credentials (for auditing)
                // back to the original user and also setting the authorization manager to this user.
                if (aSignatureControl.OriginalPersonKey != aSignatureControl.SignaturePersonKey)
                {
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.OriginalUser, aSignatureControl.OriginalPassword);
                    // mHasCredentialsChanged is left set, so Form_Enter can switch back to the
                    // signer when focus returns.
                    AuthorizationManager.SetAuthLevelCurrentUser(aSignatureControl.OriginalPersonKey);
                }
            }
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.Form_Leave ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }

        /// <summary>
        /// Reverses Form_Leave: it reapplies the signer's credentials and auth level under the same
        /// conditions. The two handlers must stay symmetric, or one form's signer would leak into
        /// other forms.
        /// </summary>
        public override void Form_Enter(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.Form_Enter started");
            //#611436 - Coming back from another form, we need to checked if we changed our password
            if (mHasCredentialsChanged && aSignatureControl != null && aSignatureControl.SignatureVerfied)
            {
                if (aSignatureControl.OriginalPersonKey != aSignatureControl.SignaturePersonKey)
                {
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.SignatureUser, aSignatureControl.SignaturePassword);
                    AuthorizationManager.SetAuthLevelCurrentUser(aSignatureControl.SignaturePersonKey);
                }
            }
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.Form_Enter ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }

        private void criticalResultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.criticalResultToolStripMenuItem_Click started");
            // The loading screen covers this form while the critical-results action runs, and it
            // is removed at the end of the handler.
            GuiHelper.HideWithLoadingScreen(this);

            // The action is started with FormName=Create before DoAction is called.
            CriticalResults wCriticalResults = new CriticalResults();
            Dictionary<string, string> wInit = new Dictionary<string, string>();
            wInit.Add("FormName", "Create");
            wCriticalResults.Initialize(wInit);
            wCriticalResults.DoAction();

            // the unsigned may have changed, and enable refresh on ppsViewer1 wouldn't be done.

            ArrayList controls = DW.DataWindowBase.DWHelpers.ControlHelper.GetControls(RISShellView.getInstance().ActiveMdiChild);
            // Every DWContainer found in the shell's active MDI child, not necessarily this form,
            // is marked changed.
            foreach (Control c in controls)
            {
                if (c is DW.DataWindowBase.DWContainer)
                {
                    ((DW.DataWindowBase.DWContainer)c).SetHasChanges(true);
                }
            }
            contextAwareReportViewer1.HasChanges = true;
            // After marking changes, the data window switches to the configured report tab.
            dataWindowContainer1.mDWCC.ChangeTab(((SystemConfiguration)GUIConfiguration.getInstance()).ReportDataWindowTabName);
            GuiHelper.RemoveLoadingScreen(this);
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.criticalResultToolStripMenuItem_Click ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }

        private void imageCaptureToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Before a save, the base form's handler runs first. If mFinalizeReportBeforeDataSaved is
        /// set, the report is also finalized and ReportFinalized is set, which stops recording. CRN
        /// distribution runs on every save. The finally block logs the elapsed time even when a
        /// step throws, and the exception still propagates.
        /// </summary>
        private void ContextAwareDiagnose_BeforeDataSaved(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.ContextAwareDiagnose_BeforeDataSaved started");
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose ContextAwareDiagnose_BeforeDataSaved started");
            System.Diagnostics.Stopwatch wElapsedTime = new System.Diagnostics.Stopwatch(); wElapsedTime.Start();
            try
            {
                ContextAwareRecoverableForm_BeforeDataSaved(sender, e);
                if (mFinalizeReportBeforeDataSaved)
                {
                    // IsFinalizing is set on the director before FinalizeReport is called.
                    ReportingController.ReportingDirector.getInstance().IsFinalizing = true;
                    Velneto.LandeTor.DocumentDistribution.FinalizationHelper.FinalizeReport(CurrentContext.DSC, contextAwareReportViewer1.ReportingSystemViewerContainer.ReportingSystem);
                    this.ReportFinalized = true;
                }

                CRNHelper.DistributeCRN(CurrentContext.DSC);
            }
            finally
            {
                // ElapsedMilliseconds is read while the stopwatch is still running; Stop is called
                // after the value is logged.
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose ContextAwareDiagnose_BeforeDataSaved finished and took: " + wElapsedTime.ElapsedMilliseconds);
                wElapsedTime.Stop();
                wElapsedTime = null;
                long wTicks2 = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug (string.Format ("ContextAwareDiagnose.ContextAwareDiagnose_BeforeDataSaved ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
            }
        }

        /// <summary>
        /// The setter is private. Setting true turns recording off on both the director and the
        /// sound recorder. Setting false turns both on only when side-by-side reporting is
        /// unavailable, and leaves them off when it is available. The two recording flags are
        /// always set to the same value.
        /// </summary>
        public bool ReportFinalized
        {
            get
            {
                return mReportFinalized;
            }
            private set
            {
                if (value)
                {
                    mReportFinalized = true;
                    ReportingController.ReportingDirector.getInstance().AllowRecording = false;
                    contextAwareSoundPlayer1.DictationControl.SoundRecorder.allowRecording = false;
                }
                else
                {
                    mReportFinalized = false;
                    if (Velneto.LandeTor.r2Common.Utils.ReportingModeHelper.IsSideBySideReportingAvailableForUser())
                    {
                        ReportingController.ReportingDirector.getInstance().AllowRecording = false;
                        contextAwareSoundPlayer1.DictationControl.SoundRecorder.allowRecording = false;
                    }
                    else
                    {
                        ReportingController.ReportingDirector.getInstance().AllowRecording = true;
                        contextAwareSoundPlayer1.DictationControl.SoundRecorder.allowRecording = true;
                    }
                }
            }
        }

        private void imageCaptureToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.imageCaptureToolStripMenuItem_Click_1 started");
            // Toggles image capture on the CLIC instance. No state on this form changes.
            Main_Components.WorkItems.CLIC.GetInstance().ImageCaptureToggle();
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.imageCaptureToolStripMenuItem_Click_1 ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
        }

        private void speechAccuracyTrainer_Click(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.speechAccuracyTrainer_Click started");
            // Opens the speech accuracy trainer through the reporting director.
            ReportingController.ReportingDirector.getInstance().OpenSpeechAccuracyTrainer();
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.speechAccuracyTrainer_Click ended, elapsed time {0} ms", (wTicks2 - wTicks1)));

        }

        private void speecPersonalLexiconManager_Click(object sender, EventArgs e)
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.speecPersonalLexiconManager_Click started");
            // Opens the personal lexicon manager through the reporting director.
            ReportingController.ReportingDirector.getInstance().OpenPersonalLexiconManager();
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.speecPersonalLexiconManager_Click ended, elapsed time {0} ms", (wTicks2 - wTicks1)));

        }

        /// <summary>
        /// static new hides the base method rather than overriding it, so a call through
        /// ContextAwareForm returns only the base list. This version returns the base flags
        /// followed by AutoPACSSync and AutoPopupOrderScanRequisition, in that order.
        /// </summary>
        public static new List<string> GetListOfFlags()
        {
            long wTicks1 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug ("ContextAwareDiagnose.GetListOfFlags started");
            List<string> wResult = ContextAwareForm.GetListOfFlags();
            wResult.Add("AutoPACSSync");
            wResult.Add("AutoPopupOrderScanRequisition");
            long wTicks2 = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug (string.Format ("ContextAwareDiagnose.GetListOfFlags ended, elapsed time {0} ms", (wTicks2 - wTicks1)));
            return wResult;
        }



    }
}
