/*
 * Holds a date as an amount, a unit and a direction picked in three controls, and works the actual
 * date out against today each time Date is read. The properties read and write the controls
 * directly, with combo-box indexes standing for the unit and the direction. The item order filled
 * in by the constructor is what ties each index to its meaning. Serialize and Deserialize
 * round-trip the same three properties as text.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.NordicMammo
{
    /// <summary>
    /// A date given relative to today: an amount of days, weeks, months or years ago or from now.
    /// Date is computed when read, so a saved filter keeps meaning "n units from today".
    /// Serialize/Deserialize keep the choice as "amount;unit;direction".
    /// </summary>
    public class RelativeDatePanel : UserControl
    {
        public enum RelativeUnit
        {
            Days,
            Weeks,
            Months,
            Years
        }

        private NumericUpDown nudAmount;
        private ComboBox cmbUnit;
        private ComboBox cmbDirection;

        public RelativeDatePanel()
        {
            // The controls are created here, so this must run before any items are added below.
            InitializeComponent();
            // Items are added in enum order, so an item's index equals its RelativeUnit value;
            // Unit relies on this when reading and when writing.
            foreach (RelativeUnit unit in Enum.GetValues(typeof(RelativeUnit)))
            {
                cmbUnit.Items.Add(GUIIntercept.ApplyTranslation(unit.ToString()));
            }
            cmbUnit.SelectedIndex = 0;
            // Index 0 is "ago" and index 1 is "from now"; InThePast maps to these indexes.
            cmbDirection.Items.Add(GUIIntercept.ApplyTranslation("ago"));
            cmbDirection.Items.Add(GUIIntercept.ApplyTranslation("from now"));
            cmbDirection.SelectedIndex = 0;
        }

        public int Amount
        {
            get { return (int)nudAmount.Value; }
            // Out-of-range values are clamped to the box's 0 to 9999 range instead of throwing,
            // e.g. -5 becomes 0 and 12000 becomes 9999.
            set { nudAmount.Value = Math.Max(nudAmount.Minimum, Math.Min(nudAmount.Maximum, value)); }
        }

        public RelativeUnit Unit
        {
            // No selection (-1) reads as Days.
            get { return cmbUnit.SelectedIndex < 0 ? RelativeUnit.Days : (RelativeUnit)cmbUnit.SelectedIndex; }
            set { cmbUnit.SelectedIndex = (int)value; }
        }

        /// <summary>True for a date in the past ("ago"), false for one in the future.</summary>
        public bool InThePast
        {
            // Any index other than 1, including no selection, counts as the past.
            get { return cmbDirection.SelectedIndex != 1; }
            set { cmbDirection.SelectedIndex = value ? 0 : 1; }
        }

        /// <summary>Today moved by the amount of units, backwards when InThePast.</summary>
        public DateTime Date
        {
            get
            {
                int amount = InThePast ? -Amount : Amount;
                DateTime today = DateTime.Today;
                switch (Unit)
                {
                    case RelativeUnit.Weeks:
                        return today.AddDays(7 * amount);
                    case RelativeUnit.Months:
                        // AddMonths keeps the day but clamps it to the target month's length, e.g.
                        // 31 March with 1 month ago gives the last day of February.
                        return today.AddMonths(amount);
                    case RelativeUnit.Years:
                        return today.AddYears(amount);
                    default:
                        return today.AddDays(amount);
                }
            }
        }

        public string Serialize()
        {
            // For example, 3 weeks ago gives "3;Weeks;Past".
            return Amount.ToString(CultureInfo.InvariantCulture) + ";" + Unit.ToString() + ";" + (InThePast ? "Past" : "Future");
        }

        /// <summary>Restores a value made by Serialize; parts that cannot be read keep their current value.</summary>
        public void Deserialize(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            string[] parts = value.Split(';');
            int amount;
            if (parts.Length > 0 && int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out amount))
            {
                Amount = amount;
            }
            RelativeUnit unit;
            if (parts.Length > 1 && Enum.TryParse(parts[1], out unit))
            {
                Unit = unit;
            }
            if (parts.Length > 2)
            {
                // Anything other than "Future" in any casing, including an empty part, gives the
                // past.
                InThePast = !parts[2].Equals("Future", StringComparison.OrdinalIgnoreCase);
            }
        }

        private void InitializeComponent()
        {
            this.nudAmount = new NumericUpDown();
            this.cmbUnit = new ComboBox();
            this.cmbDirection = new ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.nudAmount)).BeginInit();
            this.SuspendLayout();

            this.nudAmount.Name = "nudAmount";
            this.nudAmount.Location = new Point(0, 0);
            this.nudAmount.Size = new Size(50, 21);
            this.nudAmount.Minimum = 0;
            this.nudAmount.Maximum = 9999;

            this.cmbUnit.Name = "cmbUnit";
            this.cmbUnit.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbUnit.Location = new Point(54, 0);
            this.cmbUnit.Size = new Size(80, 21);

            this.cmbDirection.Name = "cmbDirection";
            this.cmbDirection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDirection.Location = new Point(138, 0);
            this.cmbDirection.Size = new Size(89, 21);

            this.Controls.Add(this.nudAmount);
            this.Controls.Add(this.cmbUnit);
            this.Controls.Add(this.cmbDirection);
            this.Name = "RelativeDatePanel";
            this.Size = new Size(227, 21);
            ((System.ComponentModel.ISupportInitialize)(this.nudAmount)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
