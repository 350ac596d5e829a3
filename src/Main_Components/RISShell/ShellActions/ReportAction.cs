/*
 * Acts on the report of the current context's procedure as chosen by the FormName argument: print
 * it, preview it in a maximized dialog with a Print button, or open the fax or EDI sending forms.
 * For print and preview, the report document is written to a temporary .doc file under the
 * reporting path and opened read-only in the reporting system. The file, viewer and dialog are
 * released after the chosen step. The preview's Print button rebuilds the arguments with FormName
 * set to PrintDialog and runs a fresh action from the factory. Only the parameterless DoAction is
 * supported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Peripherals.Printing;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Transcription;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.Edi;
using Velneto.LandeTor.UI.Main_Components.Fax;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    public class ReportAction : IShellAction
    {
        String mFormName = string.Empty;
        /// <summary>
        /// Holds the same dictionary passed to Initialize, so the change btnPrint_Click makes to
        /// FormName is also seen by whoever owns that dictionary.
        /// </summary>
        Dictionary<String, String> mArgs = new Dictionary<string, string>();

        public void Initialize(Dictionary<String, String> aArgs)
        {
            if (aArgs.ContainsKey("FormName"))
            {
                mFormName = aArgs["FormName"];
            }
            mArgs = aArgs;
        }

        /// <summary>
        /// Set on each DoAction and used by LoadReportForReportAction to name the temporary file.
        /// </summary>
        Decimal mPPSKEY;

        /// <summary>
        /// One dialog is created with the action and used by both the preview branch and the Print
        /// button handler.
        /// </summary>
        RISForm mPreviewDialog = new RISForm();
        public void DoAction()
        {
            // With no FormName the action does nothing.
            if (mFormName != string.Empty)
            {
                RISContext context = RISShellView.getInstance().CurrentContext;

                mPPSKEY = 0;
                if (context != null)
                {
                    // When there is no current context, mPPSKEY stays zero, as on the first run.
                    mPPSKEY = context.PPSKEY;
                }

                DataSetContainer dsc = RISDataStore.getInstance().getReport(mPPSKEY);
                ReportDetail rptd = dsc.reportDetail;
                ReportingSystemViewerContainer container = new ReportingSystemViewerContainer();

                // Only the first REPORT row is used. A missing or empty report, or one whose first
                // row has format INBOUND.PDF, shows a message and ends the action.
                if (rptd == null || rptd.REPORT.Count == 0 || rptd.REPORT[0].FORMAT == "INBOUND.PDF")
                {
                    if (rptd != null && rptd.REPORT.Count > 0 && rptd.REPORT[0].FORMAT == "INBOUND.PDF")
                    {
                        MessageBoxCS.Show("This report is in PDF format and cannot be actioned.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        MessageBoxCS.Show("No report available.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                else if (rptd != null && rptd.REPORT.Count > 0)
                {
                    string sLocalFile = "";
                    switch (mFormName)
                    {
                        case "PrintDialog":
                            {
                                sLocalFile = LoadReportForReportAction(rptd, container);
                                // The finalization state is passed to the print engine. When the
                                // engine reports the document as to be distributed, the report's
                                // REPORT_KEY is marked distributed.
                                bool reportIsFinalized = Velneto.LandeTor.DocumentDistribution.FinalizationHelper.IsDocumentFinalized(rptd);
                                PrintEngine.Print(container.ReportingSystem, true, reportIsFinalized);
                                if (PrintEngine.toBeDistributed)
                                    RISDataStore.getInstance().setReportDistributed(rptd.REPORT[0].REPORT_KEY);
                            }
                            break;
                        case "PreviewDialog":
                            {
                                sLocalFile = LoadReportForReportAction(rptd, container);

                                Panel pnlToolbar = new Panel();
                                pnlToolbar.Height = 25;
                                pnlToolbar.Dock = DockStyle.Top;
                                Button printbutton = new Button();
                                printbutton.Text = GUIIntercept.ApplyTranslation("Print");
                                pnlToolbar.Controls.Add(printbutton);
                                printbutton.Left = 0;
                                printbutton.Top = 0;
                                printbutton.Height = 25;
                                printbutton.Width = 75;
                                printbutton.Click += new EventHandler(btnPrint_Click);

                                Control editor = container.ReportingSystem.ProvideEditorControl();
                                editor.Dock = DockStyle.Fill;

                                mPreviewDialog.WindowState = FormWindowState.Maximized;
                                mPreviewDialog.FormBorderStyle = FormBorderStyle.Sizable;
                                mPreviewDialog.MaximizeBox = true;
                                mPreviewDialog.MinimizeBox = true;
                                mPreviewDialog.Text = "Preview Diagnostic Report: " + context.OrderID + " - " + context.PatientFullName;
                                mPreviewDialog.Text = GUIIntercept.ApplyTranslation(string.Format("Preview Diagnostic Report: {0} - {1}", context.OrderID, context.PatientFullName));
                                mPreviewDialog.ShowIcon = false;
                                mPreviewDialog.ShowInTaskbar = false;
                                mPreviewDialog.TopMost = true;
                                mPreviewDialog.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                                mPreviewDialog.Controls.Add(pnlToolbar);
                                pnlToolbar.BringToFront();
                                mPreviewDialog.Controls.Add(editor);
                                // Bringing the editor to the front after the toolbar makes it dock
                                // last, so it fills the space below the toolbar strip.
                                editor.BringToFront();
                                mPreviewDialog.ShowDialog();
                            }
                            break;
                        // The fax and EDI branches open their own forms without loading the report
                        // document, so sLocalFile stays empty and no temporary file is deleted.
                        // SendFax is modal, while both SendEdi cases are shown modeless and the
                        // action continues immediately.
                        case "SendFax":
                            {
                                SendFax sendFax = new SendFax();
                                sendFax.ShowDialog();
                            }
                            break;
                        case "SendEdi":
                            {
                                SendEdi sendEdi = new SendEdi(EdiRecipientsType.Resources);
                                sendEdi.Show();
                            }
                            break;
                        case "SendOrganizationEdi":
                            {
                                SendEdi sendEdi = new SendEdi(EdiRecipientsType.Organizations);
                                sendEdi.Show();
                            }
                            break;
                        // Any other FormName throws, so the cleanup below is skipped.
                        default:
                            throw new Exception("Not valid option in ACTION_PARAMS column, GUI_ACTION table");
                    }

                    // Cleanup runs after every branch that did not throw. The reporting system is
                    // closed, the temporary file is deleted if one was written, and the container,
                    // report data and dialog are disposed.
                    if (container.ReportingSystem != null)
                    {
                        container.ReportingSystem.Close();
                        container.ReportingSystem = null;
                    }

                    if (!string.IsNullOrEmpty(sLocalFile) && File.Exists(sLocalFile)) File.Delete(sLocalFile);
                    container.Dispose();
                    rptd.Dispose();
                    mPreviewDialog.Dispose();
                }
            }
        }

        private string LoadReportForReportAction(ReportDetail wRD, ReportingSystemViewerContainer viewer)
        {
            string filePath = ReportingSettings.ReportingPath;
            // The name is "R", the procedure key, "-", the current tick count and ".doc". For key
            // 1234 it is "R1234-<ticks>.doc" under the reporting path, and the tick part varies
            // between runs for the same key.
            string localFile = filePath + "R" + mPPSKEY.ToString() + "-" + DateTime.Now.Ticks.ToString() + ".doc";
            try
            {
                File.WriteAllBytes(localFile, wRD.REPORT[0].DOCUMENT);
                viewer.ReportingSystem = WordProxyInf.WordProxyFactory.CreateInstance();
                viewer.ReportingSystem.FullScreen = true;
                viewer.ReportingSystem.ReadOnly = true;
                viewer.ReportingSystem.ShowBookmarks = false;
                viewer.ReportingSystem.Open(localFile);
                viewer.ReportingSystem.ReDraw();
            }
            catch (Exception)
            {
                // Any failure while writing or opening the file is replaced by a generic "Error
                // opening file" exception, so the original exception is not passed on.
                throw new Exception("Error opening file");
            }
            return localFile;
        }

        /// <summary>
        /// Turns the preview into a print. FormName is set to PrintDialog, and all arguments are
        /// joined as key=value pairs separated by ";" in the dictionary's enumeration order. For
        /// example, {FormName=PreviewDialog, X=1} becomes "FormName=PrintDialog;X=1". The factory
        /// builds a new action from that string, and the preview is hidden and closed before that
        /// action runs.
        /// </summary>
        private void btnPrint_Click(Object sender, EventArgs e)
        {
            string sParams = string.Empty;
            if (mArgs.ContainsKey("FormName"))
            {
                mArgs["FormName"] = "PrintDialog"; //set it to do the print dialog next time
            }
            string sep = "";
            foreach (KeyValuePair<String, String> pair in mArgs)
            {
                sParams = sParams + sep + pair.Key + "=" + pair.Value;
                sep = ";";
            }

            IShellAction reportAction1 = ShellActionFactory.getAction(sParams);
            if (mPreviewDialog != null)
            {
                Console.WriteLine("Preview Dialog not null");
                mPreviewDialog.Visible = false;
                mPreviewDialog.Close();
            }
            reportAction1.DoAction();
        }

        public void DoAction(List<RISContext> contexts)
        {
            throw new NotSupportedException();
        }

        public void DoAction(RISContext context)
        {
            throw new NotSupportedException();
        }

        public void DoAction(Boolean bDoGetData)
        {
            throw new NotSupportedException();
        }
    }
}
