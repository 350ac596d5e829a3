/*
 * Decides which dictation, sign, addendum and menu controls of the diagnose form are enabled and
 * visible, based on the stored sign columns of the first report row, the document's finalization
 * state, the configured sign level and the user's authorization. It also turns the current report
 * into a new addendum version. DoAddendum replaces the first REPORT row with a copy that has its
 * sign, approval and transcription values cleared, its version raised and ADDENDUM set to "Y",
 * then calls BuildSignButtons so the buttons follow that new Added row. It then fills the
 * Addendum-Title, Addendum and Addendum-Signature fields from auto text and reopens dictation.
 * Both methods read the shared CurrentContext.DSC.reportDetail dataset and the configuration
 * singleton, and log their elapsed time when debug performance logging is on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.WinForms;
using Microsoft.Practices.CompositeUI.Commands;
using Velneto.LandeTor.r2Common.ControlIntercept;

using Infragistics.Win.UltraWinToolbars;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.ApprovalRules;

using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Utils;
using log4net;
using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.r2Common.Word;
using Velneto.LandeTor.r2Common.Logging;
using r2Common.Fields;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{   
    public partial class ContextAwareDiagnose : ContextAwareRecoverableForm
    {
        public void BuildSignButtons()
        {
            // Start tick for the elapsed-time debug message written at the end; DoAddendum is
            // bracketed the same way.
            int startTime = System.Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.BuildSignButtons started");

            // The three reportFinal flags record which verification level is already stored on the
            // first REPORT row. They are cumulative: a stored level 3 sets all three, while a
            // stored level 1 sets only reportFinal.
            bool reportFinal = false;
            bool reportFinal2 = false;
            bool reportFinal3 = false;
            bool reportFinalized = false;
            bool reportGotText = false;
            bool enableButtonOnDictation = false;

            // The level this station signs at; it is compared with Signed1/2/3StatusKey below to
            // choose which button pair applies and which level may be signed again.
            decimal signLevel = GUIConfiguration.getInstance().SignLevel;

            bool isAddendumAlreadyStarted = false;

            InternalField addendumField = null;

            bool isOkButtonEnabled = false;

            // One of three alternatives, with isOkButtonEnabled and isDocumentFinalizedByUser, at
            // least one of which each level's sign condition requires.
            bool userSigned2LevelEnabled = GUIConfiguration.getInstance().ReSignDuringGracePeriodByOther;

            bool isAddendumFirst = true;

            //is this a second addendum that has not been saved yet?
            //Look for adding state on rows by checking row keys instead of RowState property
            bool isAPendingAddendum = CurrentContext.DSC.reportDetail != null &&
                CurrentContext.DSC.reportDetail.REPORT.Count > 0
                && CurrentContext.DSC.reportDetail.REPORT[0].REPORT_KEY < 0;
            // The finalization answers are taken once from the report dataset and the active user,
            // then reused for visibility, enabling and SaveIsNA below.
            bool isDocumentFinalized = FinalizationHelper.IsDocumentFinalized(CurrentContext.DSC.reportDetail);
            bool isDocumentFinalizedByUser = FinalizationHelper.IsStudyFinalSignedByCurrentUser(CurrentContext.DSC.reportDetail, ActiveUser);
            bool isFinalSigned = FinalizationHelper.IsStudyFinalSigned(CurrentContext.DSC.reportDetail);
            // True only when the first row's ADDENDUM is exactly "Y", which is the value
            // DoAddendum writes on the row it creates.
            bool isAddendum = CurrentContext.DSC.reportDetail != null &&
                CurrentContext.DSC.reportDetail.REPORT.Count > 0 &&
                CurrentContext.DSC.reportDetail.REPORT[0].ADDENDUM.Equals("Y");

            // In mode "A" the Sign Next buttons may enable without the OK button being enabled; in
            // any other mode Sign Next also needs isOkButtonEnabled.
            isAddendumFirst = GUIConfiguration.getInstance().ReportingAddendumMode == "A";
            //grab the field first, if it is addendum
            if (isAddendum)
            {
                // Only the first InternalField named "Addendum" is examined; if none exists,
                // addendumField stays null and the addendum counts as not started.
                List<Field> addendums = this.contextAwareReportViewer1.ReportingSystemViewerContainer.ReportingSystem.DocumentMap.GetFieldsByName("Addendum", typeof(InternalField));
                if (addendums.Count > 0)
                {
                    addendumField = (InternalField)addendums[0];
                    // The addendum counts as started once ReportText differs from DisplayText.
                    // While they match, the sign buttons below stay disabled unless the viewer
                    // reports changes.
                    if (addendumField.ReportText == addendumField.DisplayText) //IR 61600 SRS 20
                        isAddendumAlreadyStarted = false;
                    else
                        isAddendumAlreadyStarted = true; 
                }

            }

            //get the first row and set the reportFinal variable based on the status of the verified1 variable
            //Considering the check at the first is to enable apply button. The apply make clone action already taken place, check REPORT_KEY is not enough
            //to judge if it is a new row. RowState instead
            //No Need to do null value check as DSC reportDetail is not null even though it is empty
            if (CurrentContext.DSC.reportDetail != null && CurrentContext.DSC.reportDetail.REPORT.Count > 0 && 
                CurrentContext.DSC.reportDetail.REPORT[0].RowState != DataRowState.Added)
            {
                // Each level needs both a current value and a non-null Original row version, so
                // only a signature already saved counts, not one set in this session. The RowState
                // check above matters because reading the Original version of an Added row throws.
                // Levels are tested from 3 down, so the highest stored level wins.
                if (!CurrentContext.DSC.reportDetail.REPORT[0].IsVERIFIED3_BY_RESOURCE_ID_KEYNull() &&
                    CurrentContext.DSC.reportDetail.REPORT[0][CurrentContext.DSC.reportDetail.REPORT.VERIFIED3_BY_RESOURCE_ID_KEYColumn, DataRowVersion.Original] != DBNull.Value)
                {
                    // A stored level 3 implies levels 1 and 2 are done as well.
                    reportFinal = true;
                    reportFinal2 = true;
                    reportFinal3 = true;
                }
                else if (!CurrentContext.DSC.reportDetail.REPORT[0].IsVERIFIED2_BY_RESOURCE_ID_KEYNull() &&
                    CurrentContext.DSC.reportDetail.REPORT[0][CurrentContext.DSC.reportDetail.REPORT.VERIFIED2_BY_RESOURCE_ID_KEYColumn, DataRowVersion.Original] != DBNull.Value)
                {
                    // Stored level 2 without level 3: the first two flags are set.
                    reportFinal = true;
                    reportFinal2 = true;
                }
                //Original VERIFIED1_BY_RESOURCE_ID_KEY is no longer equals to null with new sign process, using Original check to decide next level button status
                else if (!CurrentContext.DSC.reportDetail.REPORT[0].IsVERIFIED1_BY_RESOURCE_ID_KEYNull() &&
                    CurrentContext.DSC.reportDetail.REPORT[0][CurrentContext.DSC.reportDetail.REPORT.VERIFIED1_BY_RESOURCE_ID_KEYColumn, DataRowVersion.Original] != DBNull.Value)
                {
                    // Only level 1 stored, so only reportFinal is set.
                    reportFinal = true;
                }
            }

            // Every branch requires isDocumentFinalized, and the last needs only a report row, so
            // reportFinalized ends true for any finalized document that has a row. Example:
            // signLevel = Signed2StatusKey with reportFinal2 true takes the second branch, while a
            // finalized document with no stored level reaches the last one.
            if ((signLevel == (decimal)GUIConfiguration.getInstance().Signed1StatusKey && reportFinal && isDocumentFinalized))
            {
                reportFinalized = true;
            }
            else if ((signLevel == (decimal)GUIConfiguration.getInstance().Signed2StatusKey && reportFinal2 && isDocumentFinalized))
            {
                reportFinalized = true;
            }
            else if ((signLevel == (decimal)GUIConfiguration.getInstance().Signed3StatusKey && reportFinal3 && isDocumentFinalized))
            {
                reportFinalized = true;
            }
            //IR 62198: R2V2 Finalized in Keypad
            else if (CurrentContext.DSC.reportDetail != null && CurrentContext.DSC.reportDetail.REPORT.Count > 0 && isDocumentFinalized)
            {
                reportFinalized = true;
            }

            //check to see if there is something in the document
            if ((CurrentContext.DSC.reportDetail != null && CurrentContext.DSC.reportDetail.REPORT.Rows.Count > 0)
                && (!CurrentContext.DSC.reportDetail.REPORT[0].IsDOCUMENTNull() || this.contextAwareReportViewer1.HasChanges || !this.contextAwareReportViewer1.IsUsingBlankStandardAnswer))
                reportGotText = true;

            // Any recorded audio enables the dictation buttons and the Dictation menu entries,
            // independent of report text.
            if (this.contextAwareSoundPlayer1.DictationControl.SoundRecorder.streamLength > 0)
            {
                //There is something in the dictationstream
                enableButtonOnDictation = true;
            }

            // The Note to Rad and Hold checkboxes show only while a report row exists and the
            // study is not final signed, and only if IsButtonVisible allows the control.
            this.chkNote2Rad.Visible = IsButtonVisible(chkNote2Rad) && (CurrentContext.DSC.reportDetail != null && CurrentContext.DSC.reportDetail.REPORT.Rows.Count > 0 && !isFinalSigned);
            this.holdCheckBox1.Visible = IsButtonVisible(holdCheckBox1) && (CurrentContext.DSC.reportDetail != null && CurrentContext.DSC.reportDetail.REPORT.Rows.Count > 0 && !isFinalSigned);

            if (GUIConfiguration.getInstance().EnableDictatedButtonWhenDictationExists)
            {
                // With this option only recorded audio enables Dictate. The single & evaluates
                // both sides but yields the same result as &&. Dictate Next also needs no captured
                // signature, meaning SignatureResourceIDKey is 0.
                this.btnDictate.Enabled = !isFinalSigned & enableButtonOnDictation && !RecoveryRequired;
                this.btnDictateNext.Enabled = !isFinalSigned & enableButtonOnDictation && !RecoveryRequired && this.aSignatureControl.SignatureResourceIDKey == 0;
            }
            else
            {
                // Without the option, either audio or report text enables Dictate. reportGotText
                // needs a row plus one of these: a DOCUMENT value, viewer changes, or a viewer not
                // on a blank standard answer.
                this.btnDictate.Enabled = !isFinalSigned && (enableButtonOnDictation || reportGotText) && !RecoveryRequired;
                this.btnDictateNext.Enabled = !isFinalSigned && (enableButtonOnDictation || reportGotText) && !RecoveryRequired && this.aSignatureControl.SignatureResourceIDKey == 0;
            }

            // Hide Dictated button for Side-By-Side Reporting
            if (Velneto.LandeTor.r2Common.Utils.ReportingModeHelper.IsSideBySideReportingAvailableForUser())
            {
                // Side-by-side reporting hides both dictate buttons, whatever Enabled values were
                // just computed.
                this.btnDictate.Visible = false;
                this.btnDictateNext.Visible = false;
            }
  
            // OK and Apply share one enabled state; a required recovery disables them, as it does
            // every sign and dictate button in this method.
            isOkButtonEnabled = FinalizationHelper.IsOKButtonEnabled(CurrentContext.DSC.reportDetail, ActiveUser) && !RecoveryRequired;
            this.btnApply.Enabled = this.btnOk.Enabled = isOkButtonEnabled;

            // Level 1 opens when level 1 is not stored or this station signs at level 1, and no
            // higher level is stored, the report is not finalized, Note to Rad is unchecked and a
            // permission flag holds. Example: signLevel = Signed2StatusKey with only level 1
            // stored gives (false || false), so btnSign is disabled while sign2Enabled below is
            // true.
            bool signEnabled = (!reportFinal ||
                signLevel == (decimal)GUIConfiguration.getInstance().Signed1StatusKey) &&
                !reportFinal2 && !reportFinal3 && !reportFinalized && !chkNote2Rad.Checked && (userSigned2LevelEnabled || isOkButtonEnabled || isDocumentFinalizedByUser) ? true : false;
            
            // An addendum with no viewer changes and an unstarted Addendum field keeps this level
            // disabled; the same rule repeats for levels 2 and 3.
            if(isAddendum && !contextAwareReportViewer1.HasChanges && !isAddendumAlreadyStarted)           
                signEnabled = false;

            // Sign Next also requires no captured signature and either addendum-first mode or an
            // enabled OK button.
            this.btnSign.Enabled = signEnabled && !RecoveryRequired;
            //reuse the above condition for the final sign for this level and remove the sign Next button if the user can then finalize the report
            this.btnSignNext.Enabled = signEnabled && !RecoveryRequired && aSignatureControl.SignatureResourceIDKey == 0 &&
                (isAddendumFirst || isOkButtonEnabled);

            // Level 2 ignores reportFinal, so it can follow a stored level 1. It reopens after its
            // own signature only when this station signs at level 2.
            bool sign2Enabled = (!reportFinal2 ||
                signLevel == (decimal)GUIConfiguration.getInstance().Signed2StatusKey) &&
                !reportFinal3 && !reportFinalized && !chkNote2Rad.Checked && (userSigned2LevelEnabled || isOkButtonEnabled || isDocumentFinalizedByUser) ? true : false;

            if (isAddendum && !contextAwareReportViewer1.HasChanges && !isAddendumAlreadyStarted)
                sign2Enabled = false;

            this.btnSign2.Enabled = sign2Enabled && !RecoveryRequired;
            //reuse the above condition for the final sign for this level and remove the sign Next button if the user can then finalize the report
            this.btnSign2Next.Enabled = sign2Enabled && !RecoveryRequired && aSignatureControl.SignatureResourceIDKey == 0 &&
                (isAddendumFirst || isOkButtonEnabled);

                
            // Level-2 buttons show for sign levels 2 and 3, and level-3 buttons only for level 3;
            // level-1 visibility changes only in the authorization block below.
            bool btn2IsVisible = signLevel == (decimal)GUIConfiguration.getInstance().Signed2StatusKey || signLevel == (decimal)GUIConfiguration.getInstance().Signed3StatusKey;
            btnSign2.Visible = this.IsButtonVisible(btnSign2) && btn2IsVisible;
            btnSign2Next.Visible = this.IsButtonVisible(btnSign2Next) && btn2IsVisible;

            // Level 3 ignores both lower flags and is blocked only by its own stored signature
            // (unless this station signs at level 3), finalization, Note to Rad or missing
            // permission.
            bool sign3Enabled = (!reportFinal3 ||
                signLevel == (decimal)GUIConfiguration.getInstance().Signed3StatusKey) &&
                !reportFinalized && !chkNote2Rad.Checked && (userSigned2LevelEnabled || isOkButtonEnabled || isDocumentFinalizedByUser) ? true : false;
            if (isAddendum && !contextAwareReportViewer1.HasChanges && !isAddendumAlreadyStarted)
                sign3Enabled = false;

            this.btnSign3.Enabled = sign3Enabled && !RecoveryRequired;
            //reuse the above condition for the final sign for this level and remove the sign Next button if the user can then finalize the report
            this.btnSign3Next.Enabled = sign3Enabled && aSignatureControl.SignatureResourceIDKey == 0 &&
                !RecoveryRequired && (isAddendumFirst || isOkButtonEnabled);

            bool btn3IsVisible = signLevel == (decimal)GUIConfiguration.getInstance().Signed3StatusKey;
            btnSign3Next.Visible = this.IsButtonVisible(btnSign3Next) && btn3IsVisible;
            btnSign3.Visible = this.IsButtonVisible(btnSign3) && btn3IsVisible;

            // The Addendum button is enabled and visible only for a finalized report; recovery
            // only disables it.
            this.btnAddendum.Enabled = reportFinalized && !RecoveryRequired;
            this.btnAddendum.Visible = this.IsButtonVisible(btnAddendum) && reportFinalized;

            //it's priority is it only enables if the signature control has not captured a sign
            if (this.aSignatureControl.SignatureResourceIDKey != 0)
            {
                // A captured signature disables Next and Previous; this method only ever sets them
                // to false.
                this.btnNext.Enabled = this.btnPrevious.Enabled = false;
            }

            //SaveIsNA logic when documents are emailed we don't want to save is null, this logig was moved to Onclicksign
            SaveIsNA = isFinalSigned && !isDocumentFinalized;
          

            //SIGN USED TO FINALIZE, SOME BUTTONS HAD TO REMAIN ENABLED UNTIL YOU PRESSED SIGN. - now OK can finalize

            //disable the hotbar options
            toolStripMenuItemReport.Enabled = !reportFinalized & reportGotText;
            // The ribbon tools may be null, so each ribbon state is set only when present and
            // mirrors its menu item. SaveIsNA, set just above, is true for a final-signed but not
            // finalized document.
            if (this.ribbonToolReport != null)
            {
                this.ribbonToolReport.SharedProps.Enabled = !reportFinalized & reportGotText;
            }

            toolStripMenuItemDictation.Enabled = !reportFinalized & enableButtonOnDictation;
            if (this.ribbonToolDictation != null)
            {
                this.ribbonToolDictation.SharedProps.Enabled = !reportFinalized & enableButtonOnDictation;
            }

            // In external reporting mode "P" the Reset Exam Done entries are hidden. Otherwise the
            // menu item is disabled, and the ribbon tool hidden, for finalized reports and
            // addenda.
            if (GUIConfiguration.getInstance().UseExternalReporting == "P")
            {
                // if the reporting has been configured for external (Removed Apform)
                toolStripMenuItemResetExamDone.Visible = false;
                if (this.ribbonToolResetExamDone != null)
                {
                    this.ribbonToolResetExamDone.SharedProps.Visible = false;
                }
            }
            else
            {
                toolStripMenuItemResetExamDone.Enabled = !reportFinalized && !isAddendum;
                if (this.ribbonToolResetExamDone != null)
                {
                    this.ribbonToolResetExamDone.SharedProps.Visible = !reportFinalized && !isAddendum;
                }
            }

            

            //R5.4 SRS F1.5 modify buttons based on security level
            string sl = string.Empty;
            // btn and btn2 stay null when SignLevel matches none of the sign status keys, which
            // skips the authorization block. sl suffixes the authorization key: level 1 checks
            // "UI.PPS.Diagnose.Buttons.Sign", level 2 "UI.PPS.Diagnose.Buttons.Sign2" and level 3
            // "UI.PPS.Diagnose.Buttons.Sign3".
            WebServiceActionButton btn = null, btn2 = null;
            if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed1StatusKey)
            {
                // first sign level
                btn = this.btnSign;
                btn2 = this.btnSignNext;
            }
            else if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed2StatusKey)
            {

                sl = "2";
                // second sign level
                btn = this.btnSign2;
                btn2 = this.btnSign2Next;
            }
            else if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed3StatusKey)
            {
                sl = "3";
                // third sign level
                btn = this.btnSign3;
                btn2 = this.btnSign3Next;
            }

            // Only users whose level for that key is above Blocked enter; for others the
            // visibility set earlier stands.
            if (btn != null && btn2 != null
                && AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.Diagnose.Buttons.Sign" + sl) > AuthorizationDefLevel.Blocked)
            {
                // With a valid approval rule, the stacked Finalize Now buttons, or else the
                // level's Sign and Sign Next pair, are shown with AccessibleName cleared. Without
                // one, the same controls are hidden and AccessibleName is set to the authorization
                // key before ChangeAccessiblity is called.
                if (ApprovalRuleHelper.ValidApprovalRuleExist(CurrentContext.DSC))
                {
                    if (this.mFinalizeNowStackedButtons != null)
                    {
                        //if stack buttons exist
                        this.mFinalizeNowStackedButtons.Visible = true;
                        this.mFinalizeNowStackedButtons.AccessibleName = string.Empty;
                        AuthorizationManager.ChangeAccessiblity(this.mFinalizeNowStackedButtons, true, true);
                    }
                    else
                    {
                        //if stack buttons does not exit, make sure Sign Next button is visible
                        btn2.Visible = true;
                        btn2.AccessibleName = string.Empty;
                        AuthorizationManager.ChangeAccessiblity(btn2, true, true);

                        btn.Visible = true;
                        btn.AccessibleName = string.Empty;
                        AuthorizationManager.ChangeAccessiblity(btn, true, true);

                        // Finalize Now buttons are created only when finalization is not tied to
                        // the last sign button ("N") and immediate finalization upon final sign is
                        // enabled.
                        if(GUIConfiguration.getInstance().FinalizeReportOnLastSignButton == "N"
                            && GUIConfiguration.getInstance().EnableImmediateFinalizationUponFinalSign)
                        {
                            // Default behavior. Localizing in case one buttom is blocked.
                            this.CreateFinalizeNowButtons();
                        }                       
                    }

                    // Translation runs only while the text contains "Sign", so a translated text
                    // without that word is not translated again on a later call.
                    if (btn.DisplayText.Contains("Sign"))
                    {
                        btn.DisplayText = GUIIntercept.ApplyTranslation(btn.DisplayText);
                    }
                }
                else
                {
                    if (this.mFinalizeNowStackedButtons != null)
                    {
                        //if stack buttons exist
                        this.mFinalizeNowStackedButtons.Visible = false;
                        this.mFinalizeNowStackedButtons.AccessibleName = "UI.PPS.Diagnose.Buttons.Sign" + sl;
                        AuthorizationManager.ChangeAccessiblity(this.mFinalizeNowStackedButtons, true, true);
                    }
                    else
                    {
                        btn.Visible = false;
                        btn.AccessibleName = "UI.PPS.Diagnose.Buttons.Sign" + sl;
                        AuthorizationManager.ChangeAccessiblity(btn, true, true);

                        btn2.Visible = false;
                        btn2.AccessibleName = "UI.PPS.Diagnose.Buttons.Sign" + sl;
                        AuthorizationManager.ChangeAccessiblity(btn2, true, true);
                    }
              
                }
            }            

            //for the control intercept
            if (this.BuildSignButtons_Performed != null)
                this.BuildSignButtons_Performed(this, null);

            // End tick; the difference from startTime is the elapsed milliseconds that are logged.
            int completeTime = System.Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug(string.Format("ContextAwareDiagnose.BuildSignButtons ended, elapsed time {0} ms", completeTime - startTime));
        }

        /// <summary>
        /// The three auto text names choose the title, body and signature texts to insert, in that
        /// order. bAllowEdit is passed on to SetEditorOnAddendum to decide whether the editor stays
        /// editable.
        /// </summary>
        private void DoAddendum(string strAddendumTitleAutoTextName, string strAddendumAutoTextName, string strAddendumSignatureAutoTextName,
            bool bAllowEdit)
        {
            int startTime = System.Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.DoAddendum started");

            // Programmatic edits below happen with the viewer's document-change event
            // unregistered. It is registered again at the end only for a blank standard answer,
            // and the early returns leave it unregistered.
            contextAwareReportViewer1.UnregisterWordDocumentChangeEvent();

            // All work depends on ValidateAddendumFields; on failure only a message is shown and
            // the report row is left untouched.
            if (ReportingDirector.getInstance().ReportingSystem.ValidateAddendumFields())
            {
                // IR 58239
                // Set Prelimnary Report Warning field Approved = false (to prevent serialization issue)
                List<Field> fields = ReportingDirector.getInstance().ReportingSystem.DocumentMap.GetFieldByName("Preliminary-Report-Warning");

                // Approved is cleared on every Preliminary-Report-Warning field before the warning
                // is repopulated. If none exist, a dialog is shown, its display time is logged,
                // and processing continues.
                if (fields.Count > 0)
                {
                    foreach (InternalField f in fields)
                    {
                        f.Approved = false;
                    }
                    ReportHelper.PopulatePreliminaryWarning(ReportingDirector.getInstance().ReportingSystem);
                }
                else
                {
                    DateTime timeLogStart = DateTime.Now;
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("No Preliminary Report Warning Fields were found", "Field not Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    DateTime timeLogEnd = DateTime.Now;
                    RISPerformanceLogManager.Log("Dialog - Missing Preliminary field", timeLogStart, timeLogEnd);
                }

                // The procedure status is set back to the Exam Done key before the new addendum
                // row is built.
                setPPStatus(CurrentContext.DSC.ppsDetail, (decimal)GUIConfiguration.getInstance().ExamDoneStatusKey);

                // IR 58239
                // Set Preliminary Status field Approved = false (to prevent serialization issue)
                fields = ReportingDirector.getInstance().ReportingSystem.DocumentMap.GetFieldByName("Report-Status");
                // Report-Status fields get the same Approved reset and repopulation, but no
                // message appears when there are none.
                if (fields.Count > 0)
                {
                    foreach (InternalField f in fields)
                    {
                        f.Approved = false;
                    }
                    ReportHelper.PopulatePreliminaryStatus(ReportingDirector.getInstance().ReportingSystem, CurrentContext.DSC);
                }

                //do report duplicator code
                ReportDetail.REPORTRow newReportRow = CurrentContext.DSC.reportDetail.REPORT.NewREPORTRow();

                // Each column is made writable so values can be copied. DBNull values are skipped,
                // so the new row keeps its own defaults for them.
                foreach (DataColumn col in CurrentContext.DSC.reportDetail.REPORT.Columns)
                {
                    col.ReadOnly = false;

                    if (CurrentContext.DSC.reportDetail.REPORT[0][col] != Convert.DBNull)
                    {
                        newReportRow[col] = CurrentContext.DSC.reportDetail.REPORT[0][col];
                    }
                }
                // The copy keeps the document content and other columns but drops PDF, counts,
                // every verification, approval, transcription and finalization value.
                // BuildSignButtons therefore finds no stored signature on the addendum.
                newReportRow.SetPDF_DOCUMENTNull();
                newReportRow.SetCHARACTER_COUNTNull();
                newReportRow.SetLINE_COUNTNull();
                newReportRow.SetMINUTES_OF_EDITING_FOR_SESSIONNull();
                newReportRow.SetVERIFIED1_BY_RESOURCE_ID_KEYNull();
                newReportRow.SetVERIFIED1_DATENull();
                newReportRow.SetVERIFIED2_BY_RESOURCE_ID_KEYNull();
                newReportRow.SetVERIFIED2_DATENull();
                newReportRow.SetVERIFIED3_BY_RESOURCE_ID_KEYNull();
                newReportRow.SetVERIFIED3_DATENull();
                newReportRow.SetAPPROVED_BY_RESOURCE_ID_KEYNull();
                newReportRow.SetAPPROVED_DATENull();
                newReportRow.SetTRANSCRIBED_BY_RESOURCE_ID_KEYNull();
                newReportRow.SetTRANSCRIPTION_DATENull();
                newReportRow.SetSIGNED_BEHALF_RESOURCE_ID_KEYNull();
                newReportRow.SetFINALIZATION_STATENull();
                newReportRow.SetBODY_KEYNull();
                newReportRow.SetINTERPRETATION_TYPE_KEYNull();

                newReportRow.SetNOTE_TO_RAD_FLAGNull();
                newReportRow.SetREPORT_CREATED_DATENull();

                newReportRow.SetREPORT_TIMENull();
                newReportRow.SetREPORT_TONull();
                newReportRow.SetREPORTED_BYNull();
                newReportRow.SetVERSION_STATUS_KEYNull();

                // The version goes up by one, e.g. VERSION 2 on the old row gives 3 on the
                // addendum.
                newReportRow.VERSION = CurrentContext.DSC.reportDetail.REPORT[0].VERSION + 1;
                newReportRow.FORMAT = "XML.1";
                newReportRow.LAST_MODIFIED_DATE = System.DateTime.Now;
                newReportRow.LAST_MODIFIED_RESOURCE_ID_KEY = ActiveUser;
                newReportRow.CREATED_BY_RESOURCE_ID_KEY = ActiveUser;
                newReportRow.ADDENDUM = "Y";
                newReportRow.DISTRIBUTED = "N";

                // The old row is removed before the copy is added, so with a single row the
                // addendum becomes REPORT[0]. It has RowState Added and ADDENDUM "Y", both of
                // which the sign-button logic reads.
                CurrentContext.DSC.reportDetail.REPORT.Rows.Remove(CurrentContext.DSC.reportDetail.REPORT[0]);
                CurrentContext.DSC.reportDetail.REPORT.Rows.Add(newReportRow);

                // when side-by-side reporting, don't need to enable dictation control for addendum
                if (!Velneto.LandeTor.r2Common.Utils.ReportingModeHelper.IsSideBySideReportingAvailableForUser())
                {                
                    // Outside side-by-side mode dictation is reopened for the addendum. Recording,
                    // appending and overwriting are allowed, the recorder UI and peripheral
                    // control are handed to the reporting singletons, and dictation is reset.
                    this.contextAwareSoundPlayer1.DictationControl.Enabled = true;
                    this.contextAwareSoundPlayer1.DictationControl.SoundRecorder.allowRecording = true;
                    this.contextAwareSoundPlayer1.DictationControl.SoundRecorder.allowAppending = true;
                    this.contextAwareSoundPlayer1.DictationControl.SoundRecorder.allowOverwritting = true;

                    // Set SoundRecorder
                    ReportingHelper.getInstance().setDictationControl(this.contextAwareSoundPlayer1.DictationControl.SoundRecorder.SoundRecorderUI);
                    
                    // Set Centralized Recgonizer Control to Addendum Reviewer
                    ReportingDirector.getInstance().ActivatePeripheralControl();
                    
                    //Activate dictation events
                    this.contextAwareSoundPlayer1.ResetDictation();
             
                }

                //build buttons just in case
                BuildSignButtons();

                //reload DW
                FieldMapping report = new FieldMapping("ReportDetail", "REPORT", "");
                // Only the REPORT mapping is reloaded, after BuildSignButtons has already seen the
                // new row.
                dwContainer.LoadControls(new List<FieldMapping>(new FieldMapping[] { report }));

                // A configured default tab is chosen when a tab page with exactly that text
                // exists. Otherwise the configured report tab is chosen, but only if a report row
                // exists.
                if (!string.IsNullOrEmpty(DefaultDataWindowTabName)) {
                    // The query is deferred, so Count and First each enumerate the tab pages.
                    var searchTabPage = from tab in this.dwContainer.dwTabs1.tabControl1.TabPages.Cast<TabPage>()
                                       where tab.Text == DefaultDataWindowTabName select tab;

                    if(searchTabPage.Count() > 0) {
                        dwContainer.ChangeTabIndex(searchTabPage.First().TabIndex);
                    } else {
                        //change tabs
                        if (CurrentContext.DSC.reportDetail != null && CurrentContext.DSC.reportDetail.REPORT.Count > 0)
                            dwContainer.ChangeTabIndex(dwContainer.dwTabs1.tabs.IndexOf(GUIConfiguration.getInstance().ReportDataWindowTabName));
                    }
                }
                else
                {
                    //change tabs
                    if (CurrentContext.DSC.reportDetail != null && CurrentContext.DSC.reportDetail.REPORT.Count > 0)
                        dwContainer.ChangeTabIndex(dwContainer.dwTabs1.tabs.IndexOf(GUIConfiguration.getInstance().ReportDataWindowTabName));
                }

                // In addendum-first mode exactly one Addendum-Title field is required; any other
                // count shows a message and returns before the title is set.
                if (ReportingDirector.getInstance().ReportingSystem.IsAddendumFirst())
                {
                    // first put an addendum title in...
                    List<Field> llTitleFields = ReportingDirector.getInstance().ReportingSystem.DocumentMap.GetFieldsByName(
                        "Addendum-Title", typeof(InternalField));

                    if (llTitleFields.Count != 1)
                    {
                        Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("Addendum-Title field is not properly configured in this reports template");
                        return;
                    }

                    Field addendumTitleField = llTitleFields[0];

                    if (addendumTitleField != null)
                    {
                        //set the addendum title with the field value from configuration
                        ReportingDirector.getInstance().ReportingSystem.SetFieldValue(addendumTitleField as Field, GUIConfiguration.getInstance().AddendumTitle);
                    }
                    else
                        throw new Exception(GUIIntercept.ApplyTranslation("No AddendumTitle Fields were found"));
                }

                // Exactly one Addendum field is required; zero or several show a message and
                // return before any auto text is inserted.
                Field addendum = null;
                List<Field> lAddendums = ReportingDirector.getInstance().ReportingSystem.DocumentMap.GetFieldsByName(
                    "Addendum", typeof(InternalField));

                if (lAddendums.Count != 1)
                {
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("Addendum field is not properly configured in this reports template");
                    return;
                }

                addendum = lAddendums[0];

                // we need to put the cursor in the addendum field...
                ReportingDirector.getInstance().ReportingSystem.MoveToField(addendum);

                //next place the addendum inside the addendum field
                AutoText information = new AutoText();
                // Loads the auto text lookup for DocumentContentSystemValue; this one table serves
                // all three FindAndInsertAddendumAutotext calls.
                RISDataStore.getInstance().getLookupTable(information, information.AUTO_TEXT_TYPE,
                    information.AUTO_TEXT_TYPE.AUTO_TEXT_TYPE_KEYColumn, GUIConfiguration.getInstance().DocumentContentSystemValue);

                if (ReportingDirector.getInstance().ReportingSystem.IsAddendumFirst())
                {
                    FindAndInsertAddendumAutotext(information, strAddendumTitleAutoTextName);
                    // After an insert, ReportText is refreshed from the document, with carriage
                    // returns and the vertical-tab character (code 11) turned into CR LF, e.g.
                    // "A\rB" becomes "A\r\nB". BuildSignButtons compares this text with
                    // DisplayText to decide whether the addendum has started.
                    addendum.ReportText =
                            this.contextAwareReportViewer1.ReportingSystemViewerContainer.ReportingSystem.GetFieldText(addendum).Replace("\r", "\r\n").Replace(((char)11).ToString(), "\r\n");
                }

                FindAndInsertAddendumAutotext(information, strAddendumAutoTextName);

                //refresh field text localy for dictation command use
                addendum.ReportText =
                        this.contextAwareReportViewer1.ReportingSystemViewerContainer.ReportingSystem.GetFieldText(addendum).Replace("\r", "\r\n").Replace(((char)11).ToString(), "\r\n");

                //finally place the physician name & date in the Addendum-Signature field
                List<Field> lsig = ReportingDirector.getInstance().ReportingSystem.DocumentMap.GetFieldsByName(
                    "Addendum-Signature", typeof(InternalField));

                // The signature auto text goes into the first Addendum-Signature field; none shows
                // a message and returns, and any extra ones are ignored.
                if (lsig.Count == 0)
                {
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("Addendum-Signature field is not properly configured in this reports template");
                    return;
                }

                //go to signature field
                ReportingDirector.getInstance().ReportingSystem.MoveToField(lsig[0]);
                FindAndInsertAddendumAutotext(information, strAddendumSignatureAutoTextName);
		
                //disable the editor
                ReportHelper.SetEditorOnAddendum(ReportingDirector.getInstance().ReportingSystem, bAllowEdit);

                //enable the autotext
                ReportingHelper.getInstance().AutoText.Enabled = true;

                //Send cursor to the first tag
                ReportingDirector.getInstance().ReportingSystem.MoveToFirstJumpFieldIn(ReportingDirector.getInstance().ReportingSystem.DocumentMap.GetChildFields(addendum));
                // The cursor is first moved to the first jump field among the Addendum field's
                // children; the document is then redrawn and the recognizer toggled for the
                // addendum.
                ReportingDirector.getInstance().ReportingSystem.ReDraw();
                ReportingDirector.getInstance().ToggleRecognizerOnAddendum();

                //disable the Has changes flag if there is no changes in the word document after add addendum
                contextAwareReportViewer1.HasChanges = false;

                // HasChanges is cleared just before this, so until the user edits,
                // BuildSignButtons' addendum rule can keep the sign buttons disabled. For a blank
                // standard answer, the change timer is started and the event unregistered at the
                // start is registered again.
                if (this.contextAwareReportViewer1.IsUsingBlankStandardAnswer)
                {
                    // Performance Optimization
                    // Create Document Change TImer
                    this.contextAwareReportViewer1.ReportingSystemViewerContainer.ReportingSystem.InstantiateAndStartDocummentChangeTimer();
                    // Reregister Document Changed Event.
                    this.contextAwareReportViewer1.ReregisterWordDocumentChangeEvent();
                }
                
                if (mRecoveryHelper != null)
                {
                    // The recovery timer is started only when a recovery helper exists.
                    mRecoveryHelper.RecoveryTimer.Start(); //this actually (re)starts the timer which was stopped or never started

                }
            }
            else
            {
                // Reached only when ValidateAddendumFields fails; no row, status or field is
                // changed.
                Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("Cannot insert addendum in this report. Addendum fields are missing");
            }

            // Reached on success or failed validation, but not after the early returns above.
            int completeTime = System.Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug(string.Format("ContextAwareDiagnose.DoAddendum ended, elapsed time {0} ms", completeTime - startTime));
        }
    }
}
