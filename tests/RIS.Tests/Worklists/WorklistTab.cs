/*
 * Shared helpers for worklist tests: sign in and show the shell, open a tab and wait for its data,
 * create studies through the server's order save, read rows back from the server, select and
 * refresh grid rows, answer dialogs, scroll header cells into view, and pump the message loop.
 * Waiting is done by polling with Application.DoEvents, so grid updates can arrive while a test
 * waits. A new fetch is detected when the "count" extended property of the grid's DataSet changes.
 * Every wait ends in an xUnit assertion failure with "timed out" rather than hanging.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RIS.Tests.Support;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore;

using Velneto.LandeTor.Datastore.WebReference;
using DataSetContainer = Velneto.LandeTor.Datastore.WebReference.DataSetContainer;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    /// <summary>
    /// Opens worklist tabs the way the user does (signed in, the shell shown, a nav-bar item
    /// launched) and waits for their threaded retrieve to show the rows.
    /// </summary>
    public static class WorklistTab
    {
        public static RISShellView Shell(string aUser = Session.Radiologist)
        {
            // Signs in again only when the user differs, so tests for one user share a session.
            if (UserContext.getInstance().userID != aUser)
            {
                Session.LoginAs(aUser);
            }
            RISShellView shell = RISShellView.getInstance();
            if (!shell.Visible)
            {
                shell.Show();
            }
            // Always pumps 500 ms, so every call costs at least half a second, including each poll
            // that calls it.
            Pump(500);
            return shell;
        }

        /// <summary>Launches the nav-bar item and returns its worklist tab once the rows are shown.</summary>
        public static BaseWorkListForm Open(string aNavItem, string aUser = Session.Radiologist, string aWorklistName = null)
        {
            RISShellView shell = Shell(aUser);
            // A null nav item launches nothing; Open then only waits for a tab that some other
            // action opens.
            if (aNavItem != null)
            {
                NavItemLauncher.Instance.Launch(aNavItem);
            }
            BaseWorkListForm form = null;
            // Only the active MDI child is checked; its controller's ToString must equal the
            // worklist name, or the nav item text when no name is given, and its data must be
            // loaded.
            Until(() => (form = shell.ActiveMdiChild as BaseWorkListForm) != null && form.WorkListControl.Controller.ToString() == (aWorklistName ?? aNavItem) && Loaded(form));
            return form;
        }

        public static bool Loaded(BaseWorkListForm aForm)
        {
            // Before the first fetch the grid's DataSource is not a DataSet, so this is false.
            return aForm.WorkListControl.ultraGrid1.DataSource is DataSet;
        }

        /// <summary>The rows that the grid shows.</summary>
        public static DataRow[] Rows(BaseWorkListForm aForm)
        {
            DataSet ds = (DataSet)aForm.WorkListControl.ultraGrid1.DataSource;
            // Rows come from the SITE_WORKLIST table in DataSet order, not the grid's sort or
            // grouping.
            return ds.Tables["SITE_WORKLIST"].Rows.Cast<DataRow>().ToArray();
        }

        /// <summary>A new ordered study of the patient (through the server's order save); its SPS id.</summary>
        public static decimal NewStudy(decimal aPatientKey, string aDescription, DateTime? aStart = null, decimal aModalityKey = 1m)
        {
            // The patient's details are fetched from the server, so the patient key must exist
            // there.
            DataSetContainer dsc = new DataSetContainer { orderDetail = new OrderDetail(), spsDetail = new SPSDetail(), patientDetail = RISDataStore.getInstance().getPatientDetails(aPatientKey).patientDetail };
            OrderDetail.ORDERSRow order = dsc.orderDetail.ORDERS.NewORDERSRow();
            // Keys of -1 mark new rows; the step's REQUESTED_PROCEDURE_ID and the item's SPS_ID of
            // -1 tie them to the procedure and step in the same container.
            order.ORDER_KEY = -1;
            order.PATIENT_PERSON_KEY = aPatientKey;
            order.REQUEST_DATETIME = DateTime.Now;
            dsc.orderDetail.ORDERS.AddORDERSRow(order);
            SPSDetail.REQUESTED_PROCEDURERow procedure = dsc.spsDetail.REQUESTED_PROCEDURE.NewREQUESTED_PROCEDURERow();
            procedure.REQUESTED_PROCEDURE_ID = -1;
            procedure.RP_CODE_KEY = 11002;
            procedure.PATIENT_PERSON_KEY = aPatientKey;
            dsc.spsDetail.REQUESTED_PROCEDURE.AddREQUESTED_PROCEDURERow(procedure);
            SPSDetail.SPSRow step = dsc.spsDetail.SPS.NewSPSRow();
            step.SPS_ID = -1;
            step.REQUESTED_PROCEDURE_ID = -1;
            step.SPS_CODE_KEY = 11002;
            step.MODALITY_KEY = aModalityKey;
            step.DESCRIPTION = aDescription;
            // Without aStart, START_DATETIME is left unset on the step.
            if (aStart.HasValue)
            {
                step.START_DATETIME = aStart.Value;
            }
            dsc.spsDetail.SPS.AddSPSRow(step);
            SPSDetail.SPS_ITEMRow item = dsc.spsDetail.SPS_ITEM.NewSPS_ITEMRow();
            item.SPS_ITEM_KEY = -1;
            item.SPS_ID = -1;
            item.PROCEDURE_CODE_KEY = 11003;
            dsc.spsDetail.SPS_ITEM.AddSPS_ITEMRow(item);
            decimal orderKey = RISDataStore.getInstance().orderCreated(dsc);
            // The order holds one step, so the first row of its worklist gives the new SPS id.
            return Convert.ToDecimal(RISDataStore.getInstance().getSiteWorklistByOrder(orderKey).Tables[0].Rows[0]["SPS_ID"]);
        }

        /// <summary>The study's worklist row as the server has it now.</summary>
        public static DataRow Study(decimal aSPSID)
        {
            // Maps the SPS id to its site worklist key, then reads that row fresh from the server
            // on every call.
            decimal key = RISDataStore.getInstance().getSiteWorklistKeyFromSPSID(aSPSID);
            return RISDataStore.getInstance().getSiteWorklistBySiteWLKey(key).Tables[0].Rows[0];
        }

        /// <summary>Refreshes the tab and selects the grid rows of the studies, as a user's click does.</summary>
        public static void Select(BaseWorkListForm aForm, params decimal[] aSPSIDs)
        {
            UltraGrid grid = aForm.WorkListControl.ultraGrid1;
            // Refreshes only when none of the ids is on the grid; a call where some are shown and
            // some are not skips the refresh.
            if (!grid.Rows.Cast<UltraGridRow>().Any(r => r.Cells["SPS_ID"].Value is decimal && aSPSIDs.Contains((decimal)r.Cells["SPS_ID"].Value)))
            {
                Refresh(aForm);
            }
            grid.Selected.Rows.Clear();
            // Every matching row is selected and the last one becomes the active row.
            foreach (UltraGridRow row in grid.Rows.Cast<UltraGridRow>().Where(r => r.Cells["SPS_ID"].Value is decimal && aSPSIDs.Contains((decimal)r.Cells["SPS_ID"].Value)))
            {
                row.Selected = true;
                grid.ActiveRow = row;
            }
            Pump(300);
            // Fails unless each id matched exactly one row; for example Select(form, 5, 6) with
            // only 5 shown selects one row against two ids and fails.
            Assert.Equal(aSPSIDs.Length, grid.Selected.Rows.Count);
        }

        /// <summary>Fetches the tab's rows again (the worklist's refresh event) and waits for them.</summary>
        public static void Refresh(BaseWorkListForm aForm)
        {
            // Read before firing the event so the wait can see the count change; if no fetch
            // follows, Until fails after 20 seconds.
            object before = ((DataSet)aForm.WorkListControl.ultraGrid1.DataSource).ExtendedProperties["count"];
            GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
            Until(() => !Equals(((DataSet)aForm.WorkListControl.ultraGrid1.DataSource).ExtendedProperties["count"], before));
        }

        /// <summary>Answers a dialog: a list of reasons gets its first entry picked, then the dialog is confirmed.</summary>
        public static DialogResult PickFirst(Form aDialog)
        {
            // Only a list box that has items counts as a reason list.
            ListBox list = AllControls(aDialog).OfType<ListBox>().FirstOrDefault(l => l.Items.Count > 0);
            if (list != null)
            {
                list.SelectedIndex = 0;
                // Confirms through a button labelled OK or named btnOK; First fails if neither
                // exists.
                AllControls(aDialog).OfType<Button>().First(b => b.Text == "OK" || b.Name == "btnOK").PerformClick();
                return DialogResult.OK;
            }
            // Without a list: Yes when the dialog has no accept button but has a Yes button, as in
            // a Yes/No message box, otherwise OK.
            return aDialog.AcceptButton == null && AllControls(aDialog).OfType<Button>().Any(b => b.Text == "&Yes" || b.Text == "Yes") ? DialogResult.Yes : DialogResult.OK;
        }

        /// <summary>The cell's rectangle in the grid's view; a cell out of the view's width is scrolled in first, as the user drags the scroll bar to reach it.</summary>
        public static System.Drawing.Rectangle ScrolledTo(DataGridView aView, int aColumn, int aRow)
        {
            System.Drawing.Rectangle cell = aView.GetCellDisplayRectangle(aColumn, aRow, false);
            // An empty rectangle means the cell is not shown; a right edge past the client width
            // means it is cut off.
            if (cell.IsEmpty || cell.Right > aView.ClientSize.Width)
            {
                ScrollBar bar = (ScrollBar)typeof(DataGridView).GetProperty("HorizontalScrollBar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(aView, null);
                // The scroll offset is the sum of widths of visible columns placed before it; for
                // example widths of 100 and 80 give 180.
                int offset = aView.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && c.DisplayIndex < aView.Columns[aColumn].DisplayIndex).Sum(c => c.Width);
                // Clamped to the bar's maximum so the assignment stays in range for the last
                // columns.
                bar.Value = Math.Min(offset, bar.Maximum);
                // Setting Value alone does not move the view, so the protected OnScroll is raised
                // with a thumb position event as a drag would.
                typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bar, new object[] { new ScrollEventArgs(ScrollEventType.ThumbPosition, bar.Value) });
                cell = aView.GetCellDisplayRectangle(aColumn, aRow, false);
            }
            return cell;
        }

        public static void Pump(int aMilliseconds)
        {
            // The condition is never true, so this always runs the full time.
            Session.PumpUntil(() => false, aMilliseconds);
        }

        public static void Until(Func<bool> aCondition, int aTimeoutMilliseconds = 20000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!aCondition())
            {
                // Fails the test once the limit passes; the default is 20 seconds.
                Assert.True(sw.ElapsedMilliseconds < aTimeoutMilliseconds, "timed out");
                Application.DoEvents();
                // Sleeps 20 ms between polls so the loop does not spin.
                System.Threading.Thread.Sleep(20);
            }
            // Pumps another 300 ms after success so work that follows the condition can finish.
            Pump(300);
        }
    }
}
