// Part of the Infragistics stand-in: the small "(Custom)" row filter dialog (operator and operand for one column).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    internal class CustomFilterDialog : Form
    {
        private readonly ComboBox mOperator = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private readonly TextBox mOperand = new TextBox { Width = 200 };

        /// <summary>
        /// The dialog asks for a single operator and operand, unlike the Infragistics custom filter
        /// dialog, which lists several conditions joined by And or Or.
        /// </summary>
        private CustomFilterDialog(UltraGridColumn column)
        {
            Text = "Custom Filter - " + column.Header.Caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(400, 80);
            foreach (FilterComparisionOperator op in Enum.GetValues(typeof(FilterComparisionOperator)))
            {
                if (op != FilterComparisionOperator.Custom) mOperator.Items.Add(op);
            }
            mOperator.SelectedItem = column.DataType == typeof(string) ? FilterComparisionOperator.StartsWith : FilterComparisionOperator.Equals;
            mOperator.Location = new Point(10, 12);
            mOperand.Location = new Point(180, 12);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(230, 45) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(315, 45) };
            Controls.AddRange(new Control[] { mOperator, mOperand, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public static FilterCondition Ask(IWin32Window owner, UltraGridColumn column)
        {
            using (CustomFilterDialog d = new CustomFilterDialog(column))
            {
                if (d.ShowDialog(owner) != DialogResult.OK) return null;
                return new FilterCondition(column, (FilterComparisionOperator)d.mOperator.SelectedItem, d.mOperand.Text);
            }
        }
    }
}
