/*
 * Shows one titled list per group of new studies, listing that group's SPS rows in order with the
 * first row preselected. PrimaryStudySelected shows the dialog modally and, on OK, builds a new
 * dictionary in which each group's rows are copied and the chosen row is moved to the front.
 * mLists maps each group key to its list box, and a list index maps back to a row because the
 * items are added in row order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Common.Forms.DocumentTogether
{
    /// <summary>
    /// Asks, for each group of new studies to be documented together, which study is the primary
    /// one; ReOrderedSpssPerGrpup then holds each group with its primary study first.
    /// </summary>
    public class DocumentTogetherNewStudyPrimaryStudySelectionForm : Form
    {
        /// <summary>
        /// The caller's dictionary is kept rather than copied and is read again after the dialog
        /// closes.
        /// </summary>
        private readonly Dictionary<decimal, List<SPSDetail.SPSRow>> mGroups;
        private readonly Dictionary<decimal, ListBox> mLists = new Dictionary<decimal, ListBox>();

        public DocumentTogetherNewStudyPrimaryStudySelectionForm(Dictionary<decimal, List<SPSDetail.SPSRow>> aSpssPerGroup)
        {
            mGroups = aSpssPerGroup;
            Text = GUIIntercept.ApplyTranslation("Select the Primary Studies");
            Size = new Size(420, 420);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            FlowLayoutPanel groups = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            foreach (KeyValuePair<decimal, List<SPSDetail.SPSRow>> group in aSpssPerGroup)
            {
                // 18 pixels per row for up to 6 rows, plus 8: 3 studies give 62 pixels, and 10
                // give 116 with scrolling.
                ListBox list = new ListBox { Width = 370, Height = 18 * System.Math.Min(6, group.Value.Count) + 8 };
                foreach (SPSDetail.SPSRow sps in group.Value)
                {
                    // Each item is the description (empty when null) followed by the SPS id in
                    // parentheses.
                    list.Items.Add((sps.IsDESCRIPTIONNull() ? string.Empty : sps.DESCRIPTION) + " (" + sps.SPS_ID + ")");
                }
                // The first study is preselected; an empty group has no selection.
                list.SelectedIndex = group.Value.Count > 0 ? 0 : -1;
                GroupBox box = new GroupBox { Text = string.Format(GUIIntercept.ApplyTranslation("Group {0}"), group.Key), AutoSize = true };
                box.Controls.Add(list);
                // Placed below the group box caption.
                list.Location = new Point(6, 18);
                groups.Controls.Add(box);
                mLists[group.Key] = list;
            }
            Button ok = new Button { Text = GUIIntercept.ApplyTranslation("OK"), DialogResult = DialogResult.OK, AutoSize = true };
            Button cancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, AutoSize = true };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(groups);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public Dictionary<decimal, List<SPSDetail.SPSRow>> ReOrderedSpssPerGrpup { get; private set; }

        /// <summary>Shows the question; true when the primary studies were chosen.</summary>
        public bool PrimaryStudySelected()
        {
            // Cancel returns false and leaves ReOrderedSpssPerGrpup as it was.
            if (ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            ReOrderedSpssPerGrpup = new Dictionary<decimal, List<SPSDetail.SPSRow>>();
            foreach (KeyValuePair<decimal, List<SPSDetail.SPSRow>> group in mGroups)
            {
                int primary = mLists[group.Key].SelectedIndex;
                // Works on a copy, so the caller's lists keep their order.
                List<SPSDetail.SPSRow> rows = group.Value.ToList();
                // Index 0 is already first, and -1 (an empty group) keeps the order. With rows A,
                // B, C and index 2, the result is C, A, B.
                if (primary > 0)
                {
                    SPSDetail.SPSRow first = rows[primary];
                    rows.RemoveAt(primary);
                    rows.Insert(0, first);
                }
                ReOrderedSpssPerGrpup.Add(group.Key, rows);
            }
            return true;
        }
    }
}
