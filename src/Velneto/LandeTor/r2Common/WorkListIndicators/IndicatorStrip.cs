/*
 * Builds a one-line strip of clickable worklist indicators from the WorklistIndicator lookup. A
 * subclass calls Fill with the owner column and key to show and the current section. Fill replaces
 * every link with one per matching row and returns the count. Clicking a link hands that row's
 * shell action and parameters to the subclass's OnIndicatorClicked.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Common.WorkListIndicators
{
    /// <summary>
    /// A row of worklist indicators in the status bar. The indicators come from the lookup table
    /// WorklistIndicator (WORKLIST_INDICATOR: DESCRIPTION, SHELL_ACTION, ACTION_PARAMS, with the
    /// USER_GROUP_KEY or PERSON_KEY they belong to, ORG_STRUCTURE_KEY of their section, SORT_ORDER);
    /// clicking one opens its worklist.
    /// </summary>
    public abstract class IndicatorStrip : FlowLayoutPanel
    {
        protected IndicatorStrip()
        {
            // With wrapping off and AutoSize on, the strip stays on one line and sizes itself to
            // its links.
            AutoSize = true;
            WrapContents = false;
            Margin = Padding.Empty;
            BackColor = Color.Transparent;
        }

        protected abstract void OnIndicatorClicked(WorklistIndicatorEventArgs e);

        /// <summary>
        /// Shows the indicators whose owner column holds the key, for the section (or for all
        /// sections); returns how many.
        /// </summary>
        protected int Fill(string aOwnerColumn, decimal aOwnerKey, decimal aSectionCode)
        {
            SuspendLayout();
            try
            {
                // Old links are disposed and cleared before the lookup is read, so an early return
                // of 0 below leaves the strip empty, not stale.
                foreach (Control c in Controls)
                {
                    c.Dispose();
                }
                Controls.Clear();
                System.Data.DataSet lookup;
                try
                {
                    lookup = RISDataStore.getInstance().getLookupTable("WorklistIndicator");
                }
                catch (Exception)
                {
                    return 0;
                }
                if (lookup == null || !lookup.Tables.Contains("WORKLIST_INDICATOR") || !lookup.Tables["WORKLIST_INDICATOR"].Columns.Contains(aOwnerColumn))
                {
                    return 0;
                }
                DataTable table = lookup.Tables["WORKLIST_INDICATOR"];
                // For example, USER_GROUP_KEY with key 5 and section 12 gives "USER_GROUP_KEY = 5
                // and (ORG_STRUCTURE_KEY is null or ORG_STRUCTURE_KEY = 12) and ACTIVE = 'Y'".
                // Invariant culture keeps a decimal comma out of the expression.
                string filter = aOwnerColumn + " = " + aOwnerKey.ToString(CultureInfo.InvariantCulture);
                if (table.Columns.Contains("ORG_STRUCTURE_KEY"))
                {
                    // Rows with no section show in every section.
                    filter += " and (ORG_STRUCTURE_KEY is null or ORG_STRUCTURE_KEY = " + aSectionCode.ToString(CultureInfo.InvariantCulture) + ")";
                }
                if (table.Columns.Contains("ACTIVE"))
                {
                    filter += " and ACTIVE = 'Y'";
                }
                string sort = table.Columns.Contains("SORT_ORDER") ? "SORT_ORDER" : string.Empty;
                foreach (DataRow row in table.Select(filter, sort))
                {
                    string shellAction = Convert.ToString(row["SHELL_ACTION"]);
                    string parameters = table.Columns.Contains("ACTION_PARAMS") ? Convert.ToString(row["ACTION_PARAMS"]) : string.Empty;
                    LinkLabel link = new LinkLabel { AutoSize = true, Text = GUIIntercept.ApplyTranslation(Convert.ToString(row["DESCRIPTION"])), Margin = new Padding(4, 2, 4, 2) };
                    // The handler captures this iteration's locals, so each link raises its own
                    // row's action and parameters.
                    link.LinkClicked += delegate { OnIndicatorClicked(new WorklistIndicatorEventArgs(shellAction, parameters)); };
                    Controls.Add(link);
                }
                return Controls.Count;
            }
            finally
            {
                // This runs on every return, including the early returns of 0.
                ResumeLayout();
            }
        }
    }
}
