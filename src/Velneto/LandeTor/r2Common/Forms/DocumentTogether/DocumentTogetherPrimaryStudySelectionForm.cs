/*
 * Lists the studies being documented together and asks which one is primary. PrimaryStudySelected
 * shows the dialog modally and, on OK with a selection, copies the contexts with the chosen one
 * moved to the front. Describe labels each context from the first non-null description column of
 * its worklist row or selected row, then from the first SPS row of its DSC, and finally from the
 * SPS id alone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.r2Common.Forms.DocumentTogether
{
    /// <summary>
    /// Asks which of the studies documented together is the primary one; ReOrderedContext then
    /// holds the studies with the primary first, the others in their order.
    /// </summary>
    public class DocumentTogetherPrimaryStudySelectionForm : Form
    {
        private readonly List<RISContext> mContexts;
        /// <summary>
        /// IntegralHeight is off so the list fills its docked area exactly.
        /// </summary>
        private readonly ListBox mStudies = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        public DocumentTogetherPrimaryStudySelectionForm(List<RISContext> aContexts)
        {
            mContexts = aContexts;
            Text = GUIIntercept.ApplyTranslation("Select the Primary Study");
            Size = new Size(420, 300);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            Button ok = new Button { Text = GUIIntercept.ApplyTranslation("OK"), DialogResult = DialogResult.OK, AutoSize = true };
            Button cancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, AutoSize = true };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(mStudies);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            foreach (RISContext context in aContexts)
            {
                mStudies.Items.Add(Describe(context));
            }
            // The first study is preselected; an empty list has no selection.
            mStudies.SelectedIndex = aContexts.Count > 0 ? 0 : -1;
            // Double-clicking closes with OK only when a study is selected.
            mStudies.DoubleClick += (s, e) => { if (mStudies.SelectedIndex >= 0) DialogResult = DialogResult.OK; };
        }

        public List<RISContext> ReOrderedContext { get; private set; }

        /// <summary>Shows the question; true when a primary study was chosen.</summary>
        public bool PrimaryStudySelected()
        {
            // Cancel, or OK with an empty list, returns false and leaves ReOrderedContext unset.
            if (ShowDialog() != DialogResult.OK || mStudies.SelectedIndex < 0)
            {
                return false;
            }
            // Works on a copy, so the caller's list is unchanged. With A, B, C and B chosen, the
            // result is B, A, C.
            ReOrderedContext = new List<RISContext>(mContexts);
            RISContext primary = mContexts[mStudies.SelectedIndex];
            ReOrderedContext.Remove(primary);
            ReOrderedContext.Insert(0, primary);
            return true;
        }

        private static string Describe(RISContext aContext)
        {
            // The worklist row is preferred over the selected row.
            DataRow row = aContext.WorklistRow ?? aContext.SelectedRow;
            // Columns are tried in this order and the first present, non-null one wins: a null
            // SPS_DESCRIPTION and a DESCRIPTION of "Chest" give "Chest (id)".
            foreach (string column in new[] { "SPS_DESCRIPTION", "DESCRIPTION", "STUDY_DESCRIPTION" })
            {
                if (row != null && row.Table.Columns.Contains(column) && row[column] != DBNull.Value)
                {
                    return Convert.ToString(row[column]) + " (" + aContext.SPSID + ")";
                }
            }
            if (aContext.DSC != null && aContext.DSC.spsDetail != null && aContext.DSC.spsDetail.SPS.Count > 0 && !aContext.DSC.spsDetail.SPS[0].IsDESCRIPTIONNull())
            {
                return aContext.DSC.spsDetail.SPS[0].DESCRIPTION + " (" + aContext.SPSID + ")";
            }
            // With no description anywhere, the SPS id alone is shown.
            return aContext.SPSID.ToString();
        }
    }
}
