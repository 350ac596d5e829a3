using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using PatientHistoryControl = Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistory;
using Velneto.LandeTor.UI.Main_Components.RISShortcuts;
using static Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums;

namespace Velneto.LandeTor.r2Common.RISShortcuts
{
    /// <summary>
    /// The user's custom keyboard shortcuts: a key press on a screen is looked up in the
    /// RISShortcut lookup table (RIS_SHORTCUT: SHORTCUT_GROUP, ACTION_NAME, SAVED_SHORTCUT_CTRL/ALT/
    /// SHIFT/KEY), first in the screen's own group, then in the generic group; the action found is
    /// done on the control the screen registered for it (cafShorcutsDictionary, or the patient
    /// history's dictionary when that has the focus).
    /// </summary>
    public class ShortcutManager
    {
        private static ShortcutManager mInstance;

        private ShortcutManager()
        {
        }

        public static ShortcutManager getInstance()
        {
            if (mInstance == null)
            {
                mInstance = new ShortcutManager();
            }
            return mInstance;
        }

        /// <summary>
        /// The shortcut group of the screen: its RIS name when the table has shortcuts for it,
        /// else the generic group.
        /// </summary>
        public string getGroupNameByCurrentContext(ContextAwareForm aForm)
        {
            string generic = DisplayName(ShortcutGroup.Generic);
            if (aForm == null || string.IsNullOrEmpty(aForm.RISName))
            {
                return generic;
            }
            RISShortcut shortcuts = Lookup();
            string filter = string.Format("{0} = '{1}'", shortcuts.RIS_SHORTCUT.SHORTCUT_GROUPColumn.ColumnName, aForm.RISName.Replace("'", "''"));
            return shortcuts.RIS_SHORTCUT.Select(filter).Length > 0 ? aForm.RISName : generic;
        }

        /// <summary>
        /// The action the key press stands for on the screen, with the control that does it;
        /// null when the press is no shortcut there.
        /// </summary>
        public ShortcutActionData GetRISShortcutActionDataToActivated(Form aForm, KeyEventArgs aKeys)
        {
            ContextAwareForm form = aForm as ContextAwareForm;
            if (form == null || aKeys == null)
            {
                return null;
            }
            Dictionary<ShortcutAction, object> targets = form.cafShorcutsDictionary;
            PatientHistoryControl history = FocusedPatientHistory(form);
            if (history != null)
            {
                targets = history.patientHistoryShorcutsDictionary;
            }
            RISShortcut shortcuts = Lookup();
            string ownGroup = getGroupNameByCurrentContext(form);
            foreach (string group in new[] { ownGroup, DisplayName(ShortcutGroup.Generic) })
            {
                foreach (RISShortcut.RIS_SHORTCUTRow row in shortcuts.RIS_SHORTCUT)
                {
                    if (row.RowState == System.Data.DataRowState.Deleted || row.SHORTCUT_GROUP != group || !Matches(row, aKeys))
                    {
                        continue;
                    }
                    ShortcutAction? action = GetShortcutActionEnumByDisplayName(row.ACTION_NAME);
                    object target;
                    if (action.HasValue && targets.TryGetValue(action.Value, out target) && target != null)
                    {
                        return new ShortcutActionData(target, action);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Does the action on its control: clicks a button or menu item, runs a delegate, or
        /// puts the focus on any other control.
        /// </summary>
        public void DoShortcut(object aTarget, ShortcutAction? aAction)
        {
            if (aTarget == null)
            {
                return;
            }
            if (aTarget is ToolStripItem)
            {
                ((ToolStripItem)aTarget).PerformClick();
            }
            else if (aTarget is IButtonControl)
            {
                Control button = aTarget as Control;
                if (button == null || (button.Enabled && button.Visible))
                {
                    ((IButtonControl)aTarget).PerformClick();
                }
            }
            else if (aTarget is System.Action)
            {
                ((System.Action)aTarget)();
            }
            else if (aTarget is EventHandler)
            {
                ((EventHandler)aTarget)(this, EventArgs.Empty);
            }
            else if (aTarget is Control)
            {
                Control control = (Control)aTarget;
                if (control.CanFocus)
                {
                    control.Focus();
                }
            }
            else
            {
                System.Reflection.MethodInfo click = aTarget.GetType().GetMethod("PerformClick", Type.EmptyTypes);
                if (click != null)
                {
                    click.Invoke(aTarget, null);
                }
            }
        }

        private static RISShortcut Lookup()
        {
            return (RISShortcut)RISDataStore.getInstance().getLookupTable("RISShortcut");
        }

        private static bool Matches(RISShortcut.RIS_SHORTCUTRow aRow, KeyEventArgs aKeys)
        {
            if (aRow.IsSAVED_SHORTCUT_KEYNull() || string.IsNullOrEmpty(aRow.SAVED_SHORTCUT_KEY))
            {
                return false;
            }
            bool ctrl = !aRow.IsSAVED_SHORTCUT_CTRLNull() && aRow.SAVED_SHORTCUT_CTRL == "Y";
            bool alt = !aRow.IsSAVED_SHORTCUT_ALTNull() && aRow.SAVED_SHORTCUT_ALT == "Y";
            bool shift = !aRow.IsSAVED_SHORTCUT_SHIFTNull() && aRow.SAVED_SHORTCUT_SHIFT == "Y";
            if (ctrl != aKeys.Control || alt != aKeys.Alt || shift != aKeys.Shift)
            {
                return false;
            }
            Keys key;
            string text = aRow.SAVED_SHORTCUT_KEY.Trim();
            if (text.Length == 1 && char.IsDigit(text[0]))
            {
                text = "D" + text;
            }
            return Enum.TryParse(text, true, out key) && key == aKeys.KeyCode;
        }

        private static PatientHistoryControl FocusedPatientHistory(ContextAwareForm aForm)
        {
            Control control = aForm.ActiveControl;
            while (control != null)
            {
                if (control is PatientHistoryControl)
                {
                    return (PatientHistoryControl)control;
                }
                ContainerControl container = control as ContainerControl;
                control = container != null ? container.ActiveControl : null;
            }
            return null;
        }
    }
}
