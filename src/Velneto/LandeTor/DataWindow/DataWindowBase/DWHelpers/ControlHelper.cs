/*
 * Static helpers that walk a form's control tree. AddControls is the single recursive walk behind
 * GetControls and GetControlsByType, and the picture-box and DataWindow helpers further down build
 * on it. GetValueFromControl and SetValue map between a value and each kind of field control by
 * testing the control's type in turn, so a control that fits two tests is handled by the first.
 * ResetControl empties fields through SetValue. The background-load helpers find the picture boxes
 * tagged with BackgroundThreadPictureBoxTag and change their icon.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Grid;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers
{
    /// <summary>
    /// Helpers over control trees: finding controls and DataWindows, reading and setting field
    /// values, and clearing collections.
    /// </summary>
    public static class ControlHelper
    {
        /// <summary>Graphics of the main window, kept for measuring text.</summary>
        public static Graphics GraphicsObjectForMainWindow;

        /// <summary>Tag of the picture boxes that show the state of a background load.</summary>
        public const string BackgroundThreadPictureBoxTag = "BackgroundThread";

        #region Finding controls

        /// <summary>
        /// Every control below aParent, depth first.
        /// </summary>
        public static ArrayList GetControls(this Control aParent)
        {
            // Each control is listed before the controls it holds; a null parent gives an empty
            // list, and the parent itself is never listed.
            ArrayList list = new ArrayList();
            AddControls(aParent, list, null, null);
            return list;
        }

        /// <summary>
        /// Controls below aParent of the type.
        /// </summary>
        public static ArrayList GetControlsByType(Control aParent, Type aType)
        {
            return GetControlsByType(aParent, aType, null);
        }

        /// <summary>
        /// Controls below aParent of the type; controls of aExcludeType and what they hold are
        /// left out.
        /// </summary>
        public static ArrayList GetControlsByType(Control aParent, Type aType, Type aExcludeType)
        {
            ArrayList list = new ArrayList();
            AddControls(aParent, list, aExcludeType, aType);
            return list;
        }

        /// <summary>
        /// Controls below aParent, leaving out the DataWindow containers and what they hold.
        /// </summary>
        public static ArrayList GetControlsWithoutDW(Control aParent)
        {
            // Unlike AddControls, this leaves out the three DataWindow container types, with
            // everything inside them, and takes no type filter.
            ArrayList list = new ArrayList();
            if (aParent == null)
            {
                return list;
            }
            foreach (Control c in aParent.Controls)
            {
                if (c is DWContainer || c is CachableDWContainer || c is DataWindow)
                {
                    continue;
                }
                list.Add(c);
                list.AddRange(GetControlsWithoutDW(c));
            }
            return list;
        }

        private static void AddControls(Control aParent, ArrayList aList, Type aExclude, Type aOnly)
        {
            if (aParent == null)
            {
                return;
            }
            foreach (Control c in aParent.Controls)
            {
                // An excluded control is skipped together with everything it holds.
                if (aExclude != null && aExclude.IsInstanceOfType(c))
                {
                    continue;
                }
                // A control of another type is not listed but is still searched, so matches inside
                // it are found.
                if (aOnly == null || aOnly.IsInstanceOfType(c))
                {
                    aList.Add(c);
                }
                // A date editor's text box and drop-down button are parts of it, not controls below it.
                if (!(c is Infragistics.Win.UltraWinEditors.UltraDateTimeEditor))
                {
                    AddControls(c, aList, aExclude, aOnly);
                }
            }
        }

        public static Control GetFirstControlByType(Control aParent, Type aType, bool aRecursive)
        {
            // All direct children are tested before any child is searched, so a direct child wins
            // over a deeper match; below that level the search goes child by child, depth first.
            // aParent must not be null.
            foreach (Control c in aParent.Controls)
            {
                if (aType.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            if (aRecursive)
            {
                foreach (Control c in aParent.Controls)
                {
                    Control found = GetFirstControlByType(c, aType, true);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public static Control FindControlByName(string aName, Control aParent)
        {
            if (aParent == null)
            {
                return null;
            }
            // Searches every level below aParent by the controls' Name and returns the first hit,
            // or null.
            Control[] found = aParent.Controls.Find(aName, true);
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>
        /// The first DataWindow container found below aParent (aParent itself if it is one).
        /// </summary>
        public static DWContainer FindDWC(Control aParent)
        {
            if (aParent == null)
            {
                return null;
            }
            if (aParent is DWContainer)
            {
                return (DWContainer)aParent;
            }
            // Follows the order of GetFirstControlByType, so a container that is a direct child
            // wins over a deeper one.
            return (DWContainer)GetFirstControlByType(aParent, typeof(DWContainer), true);
        }

        /// <summary>
        /// The DataWindow that holds the control; null when it is in none.
        /// </summary>
        public static DataWindow FindParentDataWindow(this Control aControl)
        {
            Control c = aControl;
            // The walk starts at the control itself, so a DataWindow passed in is returned as it
            // is.
            while (c != null && !(c is DataWindow))
            {
                c = c.Parent;
            }
            return (DataWindow)c;
        }

        public static Form FindParentForm(Control aControl)
        {
            return aControl == null ? null : aControl.FindForm();
        }

        #endregion

        #region Values

        /// <summary>
        /// The value a field control holds: the key of a drop-down or search box, the date of a
        /// date box (null when unchecked), the state of a check box, otherwise the text.
        /// </summary>
        public static object GetValueFromControl(Control aControl)
        {
            if (aControl is TextBoxSearch)
            {
                return ((TextBoxSearch)aControl).SelectedKey;
            }
            if (aControl is ComboBox)
            {
                ComboBox combo = (ComboBox)aControl;
                // A bound combo with a ValueMember gives the key of the selected row, or null when
                // none is selected. An unbound list-only combo gives the selected item, and an
                // editable one gives its typed text.
                if (combo.DataSource != null && !string.IsNullOrEmpty(combo.ValueMember))
                {
                    return combo.SelectedIndex < 0 ? null : combo.SelectedValue;
                }
                return combo.DropDownStyle == ComboBoxStyle.DropDownList ? combo.SelectedItem : combo.Text;
            }
            if (aControl is VelnetoDateTimePicker)
            {
                return ((VelnetoDateTimePicker)aControl).Value;
            }
            if (aControl is DateTimePicker)
            {
                DateTimePicker picker = (DateTimePicker)aControl;
                // A picker with an unchecked check box reads as null; without a check box it
                // always gives a date.
                return picker.ShowCheckBox && !picker.Checked ? (object)null : picker.Value;
            }
            if (aControl is CheckBox)
            {
                return ((CheckBox)aControl).Checked;
            }
            if (aControl is RadioButton)
            {
                return ((RadioButton)aControl).Checked;
            }
            if (aControl is DataMappedLabel)
            {
                return ((DataMappedLabel)aControl).Value;
            }
            if (aControl is MetadataTreeView)
            {
                return ((MetadataTreeView)aControl).SelectedValue;
            }
            if (aControl is NumericUpDown)
            {
                return ((NumericUpDown)aControl).Value;
            }
            // Any other control gives its text, and a null control gives null.
            return aControl == null ? null : aControl.Text;
        }

        /// <summary>
        /// Shows the value in a field control; null and DBNull empty it.
        /// </summary>
        public static void SetValue(Control aControl, object aValue)
        {
            // DBNull from a data row becomes null, so each branch below handles only one empty
            // value.
            if (aValue == DBNull.Value)
            {
                aValue = null;
            }
            if (aControl is TextBoxSearch)
            {
                ((TextBoxSearch)aControl).SelectedKey = aValue;
            }
            else if (aControl is ComboBox)
            {
                ComboBox combo = (ComboBox)aControl;
                if (combo.DataSource != null && !string.IsNullOrEmpty(combo.ValueMember))
                {
                    // The selection is cleared first so that a key not in the list leaves nothing
                    // selected rather than the previous row.
                    combo.SelectedIndex = -1;
                    if (aValue != null)
                    {
                        // The key is first converted to the key column's type, for example the
                        // string "7" to 7 for an integer column, so that it can find its row.
                        combo.SelectedValue = MatchKeyType(combo, aValue);
                    }
                }
                else if (aValue == null)
                {
                    combo.SelectedIndex = -1;
                    combo.Text = "";
                }
                else
                {
                    // Unbound combos are matched by exact item text. No match selects nothing, and
                    // an editable combo then shows the value as typed text.
                    int index = combo.FindStringExact(aValue.ToString());
                    combo.SelectedIndex = index;
                    if (index < 0 && combo.DropDownStyle != ComboBoxStyle.DropDownList)
                    {
                        combo.Text = aValue.ToString();
                    }
                }
            }
            else if (aControl is VelnetoDateTimePicker)
            {
                // A DateTime is passed through and other values are parsed as text; a value that
                // does not parse empties the control.
                DateTime date;
                ((VelnetoDateTimePicker)aControl).Value = aValue is DateTime ? aValue
                    : aValue != null && DateTime.TryParse(aValue.ToString(), out date) ? (object)date : null;
            }
            else if (aControl is DateTimePicker)
            {
                DateTimePicker picker = (DateTimePicker)aControl;
                DateTime date;
                // Parsed dates outside the picker's range are clamped to MinDate or MaxDate, which
                // the picker would otherwise reject. Checked is then set so that a picker with a
                // check box shows the date.
                if (aValue is DateTime || (aValue != null && DateTime.TryParse(aValue.ToString(), out date)))
                {
                    date = aValue is DateTime ? (DateTime)aValue : DateTime.Parse(aValue.ToString());
                    if (date < picker.MinDate) date = picker.MinDate;
                    if (date > picker.MaxDate) date = picker.MaxDate;
                    picker.Value = date;
                    picker.Checked = true;
                }
                else if (picker.ShowCheckBox)
                {
                    // A missing or unparseable value unchecks a picker that has a check box; a
                    // picker without one keeps its old date.
                    picker.Checked = false;
                }
            }
            else if (aControl is CheckBox)
            {
                ((CheckBox)aControl).Checked = TypeHelper.IsTrue(aValue);
            }
            else if (aControl is RadioButton)
            {
                ((RadioButton)aControl).Checked = TypeHelper.IsTrue(aValue);
            }
            else if (aControl is DataMappedLabel)
            {
                ((DataMappedLabel)aControl).Value = aValue;
            }
            else if (aControl is MetadataTreeView)
            {
                ((MetadataTreeView)aControl).SelectedValue = aValue == null ? "" : aValue.ToString();
            }
            else if (aControl is NumericUpDown)
            {
                NumericUpDown number = (NumericUpDown)aControl;
                // Null sets the minimum, and other values are clamped into range: 250 with a range
                // of 0 to 100 shows 100.
                decimal d = aValue == null ? number.Minimum : Convert.ToDecimal(aValue);
                number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, d));
            }
            else if (aControl != null)
            {
                // Any other control shows the value as text formatted by TypeHelper.Format.
                aControl.Text = aValue == null ? "" : TypeHelper.Format(aValue);
            }
        }

        private static object MatchKeyType(ComboBox aCombo, object aValue)
        {
            // Only a DataView source that has the ValueMember column can convert the value.
            // Otherwise, or when conversion fails or gives DBNull, the value is returned
            // unchanged.
            DataView view = aCombo.DataSource as DataView;
            if (view != null && view.Table.Columns.Contains(aCombo.ValueMember))
            {
                object converted;
                if (TypeHelper.TryConvert(aValue, view.Table.Columns[aCombo.ValueMember].DataType, out converted) && converted != DBNull.Value)
                {
                    return converted;
                }
            }
            return aValue;
        }

        /// <summary>
        /// Empties a field control, or every field control inside a container.
        /// </summary>
        public static void ResetControl(Control aControl)
        {
            // The composite controls are emptied by unbinding them, while plain field controls are
            // emptied through SetValue with null.
            if (aControl is CustomControls.AppointmentCalendar.AppointmentCalendarCtr)
            {
                ((CustomControls.AppointmentCalendar.AppointmentCalendarCtr)aControl).Bind(null);
            }
            else if (aControl is DataGridTable)
            {
                ((DataGridTable)aControl).DataSource = null;
            }
            else if (aControl is ProcedureCodeEdit)
            {
                ((ProcedureCodeEdit)aControl).Bind(null, "", null, "");
            }
            else if (aControl is TextBoxBase || aControl is ComboBox || aControl is DateTimePicker || aControl is VelnetoDateTimePicker || aControl is CheckBox
                || aControl is RadioButton || aControl is DataMappedLabel || aControl is TextBoxSearch || aControl is NumericUpDown || aControl is MetadataTreeView)
            {
                SetValue(aControl, null);
            }
            else if (aControl != null && !(aControl is Label) && !(aControl is ButtonBase))
            {
                // Any other control except labels and buttons is treated as a container, and each
                // control it holds is reset in turn.
                foreach (Control c in aControl.Controls)
                {
                    ResetControl(c);
                }
            }
        }

        /// <summary>
        /// Gives the control a new background colour and returns the one it had.
        /// </summary>
        public static Color SetOutline(Control aControl, Color aColour)
        {
            // The old colour is returned so the caller can restore it later.
            Color previous = aControl.BackColor;
            aControl.BackColor = aColour;
            return previous;
        }

        #endregion

        #region Collections and events

        /// <summary>
        /// Disposes every item of the collection that can be disposed, then empties it.
        /// </summary>
        public static void ClearControlsWithDispose(IList aItems)
        {
            if (aItems == null)
            {
                return;
            }
            // The items are copied and the collection emptied before any is disposed. Disposing a
            // control removes it from its parent's control collection, which would otherwise
            // change the collection while it is walked.
            object[] items = aItems.Cast<object>().ToArray();
            aItems.Clear();
            foreach (IDisposable item in items.OfType<IDisposable>())
            {
                item.Dispose();
            }
        }

        /// <summary>
        /// Takes every handler out of the delegate's invocation list.
        /// </summary>
        public static void DisposeEvent(Delegate aEvent)
        {
            if (aEvent == null)
            {
                return;
            }
            foreach (Delegate handler in aEvent.GetInvocationList())
            {
                aEvent = Delegate.Remove(aEvent, handler);
            }
        }

        #endregion

        #region Background loads

        /// <summary>
        /// For a form loaded for a background thread: when the loaded data holds errors, the
        /// thread's picture boxes show the error at once and nothing is returned; otherwise the
        /// returned call, made once the form is shown, marks them done.
        /// </summary>
        public static Velneto.LandeTor.r2Common.Utils.BackgroundThreadAdapter.HandleUpdateDataAfterAsync checkErrorsAndInokeBgThread(Control aForm, DataSetContainer aDSC, string aBackgroundThreadName)
        {
            // A null container counts as free of errors, so the returned call is made and the
            // boxes are marked done.
            bool hasErrors = aDSC != null && aDSC.toDataSetArrayList().OfType<DataSet>().Any(ds => ds.HasErrors);
            if (hasErrors)
            {
                SetBackgroundThreadPictureBoxControlsInFormToError(aForm);
                return null;
            }
            return delegate
            {
                // The boxes are looked up when the call runs, not when it is created, so boxes
                // added in between are included.
                foreach (PictureBox box in BackgroundThreadPictureBoxes(aForm))
                {
                    // Each box gets a new bitmap of the information icon.
                    box.Image = SystemIcons.Information.ToBitmap();
                }
            };
        }

        public static void SetBackgroundThreadPictureBoxControlsInFormToError(Control aForm)
        {
            foreach (PictureBox box in BackgroundThreadPictureBoxes(aForm))
            {
                box.Image = SystemIcons.Error.ToBitmap();
            }
        }

        private static PictureBox[] BackgroundThreadPictureBoxes(Control aForm)
        {
            // A null or disposed form has no boxes, so marking it does nothing.
            if (aForm == null || aForm.IsDisposed)
            {
                return new PictureBox[0];
            }
            // Tag must be a string equal to the constant; a null Tag or an object of another type
            // never matches.
            return GetControlsByType(aForm, typeof(PictureBox)).Cast<PictureBox>().Where(p => BackgroundThreadPictureBoxTag.Equals(p.Tag)).ToArray();
        }

        /// <summary>
        /// Enables or disables the buttons of a form's DataWindows that call the server.
        /// </summary>
        public static void EnableDisableDWPopupWithWebSupportButtonsForForm(Control aForm, bool aEnable)
        {
            // DataWindows at every depth are visited, nested ones included, but only the buttons
            // placed directly inside each DataWindow change.
            foreach (DataWindow dw in GetControlsByType(aForm, typeof(DataWindow)))
            {
                foreach (Button button in dw.Controls.OfType<Button>())
                {
                    button.Enabled = aEnable;
                }
            }
        }

        #endregion
    }
}
