/*
 * Builds one editor per widget property in a two-column layout and keeps each editor in mEditors,
 * keyed by its property. Properties whose Value is a bool get a check box; all others get a number
 * box. The OK click handler writes every editor's value back to its property and then asks the
 * widget to repaint. Cancel writes nothing back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Dashboard.Settings;

namespace Velneto.LandeTor.r2Dashboard.Forms
{
    /// <summary>
    /// Edits the appearance settings of a widget (a check box per on/off setting, a number box per
    /// numeric one); OK applies them and redraws the widget.
    /// </summary>
    public class WidgetAppearanceSettingsForm : Form
    {
        /// <summary>
        /// The control type of the editor tells the OK handler how to read the value: a CheckBox
        /// gives a bool, anything else is read as a NumericUpDown.
        /// </summary>
        private readonly Dictionary<WidgetProperty, Control> mEditors = new Dictionary<WidgetProperty, Control>();

        public WidgetAppearanceSettingsForm(IWidget aWidget)
        {
            Text = GUIIntercept.ApplyTranslation("Appearance Settings");
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            TableLayoutPanel wLayout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            foreach (WidgetProperty wProperty in aWidget.WidgetProperties)
            {
                Control wEditor;
                if (wProperty.Value is bool)
                {
                    // A check box carries its own caption, so it takes column 1 only and column 0
                    // of that row stays empty.
                    wEditor = new CheckBox { Text = GUIIntercept.ApplyTranslation(wProperty.DisplayName), Checked = (bool)wProperty.Value, AutoSize = true };
                    wLayout.Controls.Add(wEditor, 1, wLayout.RowCount);
                }
                else
                {
                    // The value must convert to double and fall within 0 to 100; NumericUpDown
                    // throws when Value is set outside Minimum and Maximum.
                    wEditor = new NumericUpDown { Minimum = 0, Maximum = 100, DecimalPlaces = 1, Value = (decimal)Convert.ToDouble(wProperty.Value) };
                    wLayout.Controls.Add(new Label { Text = GUIIntercept.ApplyTranslation(wProperty.DisplayName), AutoSize = true, Anchor = AnchorStyles.Left }, 0, wLayout.RowCount);
                    wLayout.Controls.Add(wEditor, 1, wLayout.RowCount);
                }
                mEditors[wProperty] = wEditor;
                // Raising RowCount after each property puts the next editor on a new row.
                wLayout.RowCount++;
            }
            Button wOk = new Button { Text = GUIIntercept.ApplyTranslation("OK"), DialogResult = DialogResult.OK };
            Button wCancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel };
            FlowLayoutPanel wButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            wButtons.Controls.Add(wCancel);
            wButtons.Controls.Add(wOk);
            Controls.Add(wLayout);
            Controls.Add(wButtons);
            AcceptButton = wOk;
            CancelButton = wCancel;
            // The height is 60 plus 30 per editor, with at least one row counted: for 4 properties
            // that gives 300 by 180.
            ClientSize = new Size(300, 60 + 30 * Math.Max(1, mEditors.Count));
            wOk.Click += (s, e) =>
            {
                foreach (KeyValuePair<WidgetProperty, Control> wPair in mEditors)
                {
                    CheckBox wCheck = wPair.Value as CheckBox;
                    // A numeric property always gets a double back, whatever numeric type it held
                    // before: an int 5 comes back as 5.0.
                    wPair.Key.Value = wCheck != null ? (object)wCheck.Checked : (double)((NumericUpDown)wPair.Value).Value;
                }
                Control wWidget = aWidget as Control;
                if (wWidget != null)
                {
                    // A widget that is not a Control gets its new values but no repaint here.
                    wWidget.Invalidate();
                }
            };
        }
    }
}
