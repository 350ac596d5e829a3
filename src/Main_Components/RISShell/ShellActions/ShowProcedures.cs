using System;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.Base;
using System.Collections.Generic;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// This class displays the details for a single study.
    /// Used from the Worklist to display the procedures belonging to the currently selected order/procedure (order with one procedure)
    /// </summary>
    public class ShowProcedures : WorklistRelatedShellActionBase
    {
        /// <summary>
        /// Initializes a new instance of the ShowProcedues class.
        /// </summary>
        public ShowProcedures()
        {
        }

        /// <summary>
        /// Initializes this shell action.
        /// </summary>
        /// <param name="aArgs">An arguments dictionary.</param>
        public void Initialize(Dictionary<string, string> aArgs)
        {
            if (aArgs.ContainsKey("FormName"))
            {
                mFormName = aArgs["FormName"];
            }

            mArgs = aArgs;
        }

        /// <summary>
        /// Performs this Shell Action.
        /// </summary>
        public override void DoAction()
        {
            // Only a worklist tab can supply a selected exam; any other active tab ends the action
            // silently with no message.
            RISForm riform = RISShellView.getInstance().getActiveTabPage();
            if (riform is BaseWorkListForm)
            {
                BaseWorkListForm lForm = (BaseWorkListForm)riform;
            }
            else
            {
                return;
            }

            RISContext ctx = RISShellView.getInstance().CurrentContext;
            if (ctx == null)
            {
                MessageBoxCS.Show("Please select an item in the worklist");
            }
            else if (!IsValidRowSelected())
            {
                return;
            }
            else
            {
                if (ctx != null)
                {
                    // retrieve the study procedures
                    var procs = new LandeTor.Datastore.WebReference.ProcedureCodes();
                    procs = (ProcedureCodes)RISDataStore.getInstance().getLookupTable(procs.DataSetName);

                    List<decimal> codeKeys = new List<decimal>();

                    string[] strProcedures = null;
                    bool bPrintValid = true;
                    // An SPSID of zero means the row has no scheduled procedure, so the lookup is
                    // skipped and the "no procedures" text is shown instead.
                    if (ctx.SPSID != 0.0M)  // no procedure If:33885
                    {
                        DataSetContainer details = RISDataStore.getInstance().getAppointmentDetails(ctx.SPSID);

                        // Performed procedure rows take precedence once a PPS key is set;
                        // scheduled rows are used only when nothing has been performed yet.
                        if (ctx.PPSKEY != 0.0M && details.ppsDetail.PPS_ITEM.Count > 0)    // perform PPS
                        {
                            foreach (PPSDetail.PPS_ITEMRow r in details.ppsDetail.PPS_ITEM)
                            {
                                if (r.PPS_KEY == ctx.PPSKEY)
                                {
                                    codeKeys.Add(r.PROCEDURE_CODE_KEY);
                                }
                            }
                        }
                        else if (details.spsDetail.SPS_ITEM.Count > 0)     // just one procedure, SPS is valid for when proc hasnt been performed
                        {
                            foreach (SPSDetail.SPS_ITEMRow r in details.spsDetail.SPS_ITEM)
                            {
                                if (r.SPS_ID == ctx.SPSID)
                                {
                                    codeKeys.Add(r.PROCEDURE_CODE_KEY);
                                }
                            }
                        }

                        // retrieve the procedure descriptions
                        if (codeKeys.Count > 0)
                        {
                            // Sized from codeKeys and trimmed to the keys found in the lookup
                            // table; the array ends up null when no key matched, which triggers
                            // the fallback text below.
                            strProcedures = new string[codeKeys.Count];
                            int count = 0;
                            foreach (decimal key in codeKeys)
                            {
                                ProcedureCodes.PROCEDURE_CODERow dr = procs.PROCEDURE_CODE.FindByPROCEDURE_CODE_KEY(key);

                                // FindByPROCEDURE_CODE_KEY returns null for a key missing from the
                                // lookup table, and such a key is skipped; each line is
                                // "CODE<tab>DESCRIPTION".
                                if (dr != null)
                                {
                                    strProcedures[count++] = dr.CODE.ToString() + "\t" + dr.DESCRIPTION.ToString();
                                }
                            }
                            Array.Resize(ref strProcedures, count);
                            if (count == 0)
                            {
                                strProcedures = null;
                            }
                        }
                    }

                    if (strProcedures == null)
                    {
                        strProcedures = new string[1];
                        strProcedures[0] = GUIIntercept.ApplyTranslation("This order has no procedures.");
                        // Printing is disabled when only the placeholder message would be printed.
                        bPrintValid = false; // object printing can occur if procs exist
                    }

                    string sProcsCodesLbl = GUIIntercept.ApplyTranslation("Procedure Codes");

                    ShowProceduresForm sp = new ShowProceduresForm();
                    sp.Text = sProcsCodesLbl;
                    sp.SetProceduresText(strProcedures);
                    sp.setPrintEnabled(bPrintValid);
                    sp.resizeToShowAllText();
                    sp.ShowDialog();

                    // The lookup table is disposed only after the modal dialog has closed, because
                    // the dialog text is built from it first.
                    procs.Dispose();
                }
            }
        }

        /// <summary>
        /// The name of the form to which the Show Procedures shell action is applied.
        /// </summary>
        private string mFormName = string.Empty;

        /// <summary>
        /// The ShellAction arguments
        /// </summary>
        private Dictionary<string, string> mArgs = new Dictionary<string, string>();
    }
}
