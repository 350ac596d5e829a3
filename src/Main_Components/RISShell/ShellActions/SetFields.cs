/*
 * Shell action that lets the user fill in a data window, named by the DWName argument, and sends
 * its non-empty field values for every selected worklist row in one setFields call to the server.
 * Initialize stores the arguments, and DoAction captures the current contexts and runs
 * InvokeDoAction on the shell's UI thread. InvokeDoAction builds the window, applies default
 * values, shows the dialog unless AutoApprove is "True", and on OK calls UpdateFields.
 * UpdateFields gathers the updates as "dataset;table;field;value" strings, locks every row, calls
 * the web method, and then unlocks the rows and refreshes the worklist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using Velneto.RIS;
using System.Diagnostics;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    public class SetFields : IShellAction
    {
        private Dictionary<String, String> mArguments = null;
        /// <summary>
        /// Captured in DoAction and read later in UpdateFields, which may run after a queued
        /// BeginInvoke.
        /// </summary>
        List<RISContext> contexts = null;

        #region IShellAction Members

        /// <summary>
        /// Must be called before DoAction, because InvokeDoAction indexes the DWName argument
        /// directly.
        /// </summary>
        public void Initialize(Dictionary<String, String> aArgs)
        {
            mArguments = aArgs;
        }

        public void DoAction()
        {
            contexts = RISShellView.getInstance().CurrentContexts;
            // BeginInvoke queues the work on the shell's thread and returns without waiting for
            // it.
            if (RISShellView.getInstance().InvokeRequired)
            {
                RISShellView.getInstance().BeginInvoke(
                    new EventHandler(this.InvokeDoAction));
            }
            else InvokeDoAction(this, null);
        }



        /// <summary>
        /// These IShellAction overloads do nothing here, except DoAction(RISContext), which only
        /// shows a message box.
        /// </summary>
        public void DoAction(bool bDoGetData)
        {
        }

        public void DoAction(List<RISContext> contexts)
        {
        }

        public void DoAction(RISContext context)
        {
            MessageBox.Show("Initialized");
        }

        #endregion

        /// <summary>
        /// Updates the worklist keys selected in the specified context.
        /// </summary>
        private void InvokeDoAction(Object sender, EventArgs e)
        {
            bool skipDialog = false;

            ContextUnAwareSetFields sWindow =
              (ContextUnAwareSetFields)RISFormFactory.getForm("SetFieldsContainer");

            sWindow.AddDataWindow(mArguments["DWName"]);

            // Only the exact string "True" skips the dialog.
            if (mArguments.ContainsKey("AutoApprove") &&
                mArguments["AutoApprove"] == "True")
            {
                skipDialog = true;
            }

            sWindow.StartPosition = FormStartPosition.CenterParent;


            // Each control receives the data window's default value, if one exists, and is made
            // visible.
            foreach (Control control in ControlHelper.GetControls(sWindow))
            {
                object value = Velneto.LandeTor.DataWindow.DataWindowBase.DefaultValues.DefaultValueHelper.FindDefaultValue(sWindow.ContainedDW, control);

                if (value != null) ControlHelper.SetValue(control, value);

                //make sure control is visible
                control.Visible = true;
            }

            // Starts as OK, so with AutoApprove the default values are sent without the user
            // seeing them.
            DialogResult result = DialogResult.OK;
            if (!skipDialog) result = sWindow.ShowDialog();
            if (result == DialogResult.OK)
            {
                //Update controls
                UpdateFields(sWindow.ContainedDW);
            }
        }

        /// <summary>
        /// Updates the controls into fields in SITE_WORKLIST.
        /// </summary>
        private void UpdateFields(Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow dataWindow)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            List<decimal> keys = new List<Decimal>();
            ArrayList allControls = ControlHelper.GetControls(dataWindow);

            foreach (RISContext context in contexts)
            {
                // A single null context aborts the whole update before any row is locked.
                if (context == null)
                {
                    MessageBoxCS.Show("Please select a valid row");
                    return;
                }
                keys.Add(context.SiteWorklistKey);
            }

            List<string> updates = new List<string>();
            bool readErrorFound = false;
            bool adaptorMappingErrorFound = false;
            foreach (Control control in dataWindow.mControlsCachedExcludingLables)
            {
                string dsName = dataWindow.fieldInfoProvider.GetDataSet(control);
                string tableName = dataWindow.fieldInfoProvider.GetDataTable(control);
                string fieldName = dataWindow.fieldInfoProvider.GetField(control);

                // Only these five dataset names are accepted; any other non-empty dataset flags a
                // mapping error and the field is skipped, while an empty dataset, table or field
                // is skipped silently.
                if (dsName != string.Empty && dsName != "PatientDetail" && dsName != "OrderDetail" && dsName != "SPSDetail" && dsName != "PPSDetail" && dsName != "ReportDetail")
                {
                    try
                    {
                        adaptorMappingErrorFound = true;
                    }

                    finally { }
                }
                else if (dsName != string.Empty && tableName != string.Empty && fieldName != string.Empty)
                {
                    try
                    {
                        string controlValue = ControlHelper.GetValueFromControl(control).ToString();
                        if (controlValue != string.Empty)
                        {
                            // For example, value "ABC" in dataset PPSDetail, table T and field F
                            // gives "PPSDetail;T;F;ABC"; empty values are not sent, so a field
                            // cannot be cleared this way.
                            updates.Add(dsName + ";" + tableName + ";" + fieldName + ";" + controlValue);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A read failure skips only this field; the remaining fields are still
                        // sent.
                        readErrorFound = true;
                        Logger.Log(125831m, "setFields - Error reading contents of a control from a DataWindow using setFileds - Message:" + ex.Message);
                    }
                }
            }

            if (readErrorFound)
            {
                MessageBoxCS.Show("There were errors reading some of the fields in the window. These fields will be skipped. Please contact your system administrator.");
            }
            if (adaptorMappingErrorFound)
            {
                MessageBoxCS.Show("An input field on the form relates to an ilegal target for update. This field will be skipped. Please contact your system administrator.");
            }


            bool wasCouldNotEstablishLocks = false;

            foreach (decimal worklistKey in keys)
            {
                LockResult locResult = RISDataStore.getInstance().LockWLData(worklistKey, -1);

                // No worries about locking child database objects because they
                // are nonshareable.

                if (!locResult.WasLockObtained)
                {
                    // Already locked
                    wasCouldNotEstablishLocks = true;
                    // Locking stops at the first row that cannot be locked; later rows are not
                    // attempted.
                    break;
                }
            }

            // The web method is called only when every row was locked.
            if (!wasCouldNotEstablishLocks)
            {
                try
                {
                    // Call the web method to update the fields
                    Decimal[] returnValues =
                        ((ServiceWse)RISDataStore.getInstance()).setFields(updates.ToArray(), keys.ToArray());

                    // Check return values
                    if (returnValues.Length > 0)
                    {
                        // The returned values are the worklist keys the server failed to update;
                        // an empty array means that all of them succeeded.
                        System.Windows.Forms.MessageBox.Show("Failed to update the following worklist keys: " + string.Join(", ", returnValues.Select(d => d.ToString()).ToArray()));
                        Logger.Log(125831m, "setFields - Failed to update the following worklist keys: " + string.Join(", ", returnValues.Select(d => d.ToString()).ToArray()));
                    }

                    GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                }
                finally
                {
                    // Unlocks every key in the batch, even if the call throws.
                    foreach (decimal worklistKey in keys)
                    {
                        RISDataStore.getInstance().UnlockWLData(worklistKey);
                    }
                }
            }
            else
            {
                // Already locked - Release acquired locks
                foreach (decimal worklistKey in keys)
                {
                    RISDataStore.getInstance().UnlockWLData(worklistKey);
                }

                // Nothing is sent when any row could not be locked.
                MessageBoxCS.Show("Could not lock the required rows data. Aborting.");
                Logger.Log(125831m, "setFields - Error locking selected SITE_WORKLIST fields");
            }

            // Added to the file menu history whether or not the update succeeded.
            RISShellView.AddToFileMenuHistory(contexts);

            sw.Stop();
            // The elapsed time for the whole update goes only to debug output.
            Debug.WriteLine("Elapsed milliseconds for " + keys.Count + " items: " + sw.ElapsedMilliseconds + ".");
        }
    }
}
