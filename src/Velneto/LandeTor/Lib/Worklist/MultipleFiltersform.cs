/*
 * Builds a fixed-size dialog with a check list of a column's distinct values, a "Select all" box
 * and OK and Cancel buttons, all captions translated. The caller shows the dialog and, after OK,
 * reads the checked values through getFiltersList. StartPosition is Manual, so the form appears at
 * whatever Location the caller sets.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.Lib.Worklist
{
    /// <summary>
    /// Picks several values of a worklist column to filter on: a check list of the values (the
    /// ones of the current filter checked), "Select all", OK and Cancel.
    /// </summary>
    public class MultipleFiltersform : Form
    {
        private readonly CheckedListBox mValues = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };

        public MultipleFiltersform(string aColumnCaption, List<string> aItems, List<string> aSelectedItems)
        {
            Text = GUIIntercept.ApplyTranslation("Filter") + ": " + aColumnCaption;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            Size = new Size(260, 340);
            CheckBox wAll = new CheckBox { Text = GUIIntercept.ApplyTranslation("Select all"), Dock = DockStyle.Top, Padding = new Padding(4, 0, 0, 0) };
            Button wOk = new Button { Text = GUIIntercept.ApplyTranslation("OK"), DialogResult = DialogResult.OK };
            Button wCancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel };
            FlowLayoutPanel wButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            // A right-to-left flow puts the first added button at the right edge: Cancel on the
            // right, OK to its left.
            wButtons.Controls.Add(wCancel);
            wButtons.Controls.Add(wOk);
            // The filling list is added before the Top and Bottom controls, so docking gives those
            // their strips first and the list takes the space left.
            Controls.Add(mValues);
            Controls.Add(wAll);
            Controls.Add(wButtons);
            // Enter presses OK and Escape presses Cancel. Each button's DialogResult closes the
            // modal dialog.
            AcceptButton = wOk;
            CancelButton = wCancel;
            HashSet<string> wSelected = new HashSet<string>(aSelectedItems ?? new List<string>());
            // Repeated values are listed once. Selected values that are not among the items are
            // ignored, and a null list counts as empty.
            foreach (string wItem in (aItems ?? new List<string>()).Distinct())
            {
                mValues.Items.Add(wItem, wSelected.Contains(wItem));
            }
            // Checking Select all checks every value; unchecking it clears every value, including
            // ones checked by hand. Checking items by hand never changes the box.
            wAll.CheckedChanged += (s, e) =>
            {
                for (int i = 0; i < mValues.Items.Count; i++)
                {
                    mValues.SetItemChecked(i, wAll.Checked);
                }
            };
        }

        /// <summary>
        /// The checked values, in list order.
        /// </summary>
        public List<string> getFiltersList()
        {
            return mValues.CheckedItems.Cast<string>().ToList();
        }
    }
}
