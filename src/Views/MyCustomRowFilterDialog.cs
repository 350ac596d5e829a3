/*
 * Modal dialog that lists every flag in FlagCreator's collection with a check box, plus a choice
 * of three comparisons. After OK the caller reads Result, the checked flags' signatures ORed into
 * one mask, and Operator, the comparison's name. The dialog only collects the choice; nothing is
 * filtered here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Flags;

namespace Velneto.LandeTor.UI.Views
{
    /// <summary>
    /// The filter dialog of the worklist's flags column: the rows to keep are those that carry
    /// all the chosen flags ("Contains"), all of them exactly ("Equals") or none of them
    /// ("DoesNotContain").
    /// </summary>
    public class MyCustomRowFilterDialog : Form
    {
        private CheckedListBox lstFlags;
        private ComboBox cboOperator;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// ToString gives the text the list shows; Signature is what Result combines.
        /// </summary>
        private class FlagItem
        {
            public ulong Signature;
            public string Name;

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// The combo shows the translated Text, while Operator holds the untranslated name that the
        /// Operator property returns.
        /// </summary>
        private class OperatorItem
        {
            public string Operator;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        public MyCustomRowFilterDialog()
        {
            // Must run first: it creates the list and combo that the loop and the adds below fill.
            InitializeComponent();
            foreach (KeyValuePair<ulong, FlagCreator.Flag> pair in FlagCreator.getInstance().FLAG_COLLECTION.Flags)
            {
                lstFlags.Items.Add(new FlagItem { Signature = pair.Key, Name = pair.Value.Name });
            }
            cboOperator.Items.Add(new OperatorItem { Operator = "Contains", Text = GUIIntercept.ApplyTranslation("Has all the chosen flags") });
            cboOperator.Items.Add(new OperatorItem { Operator = "Equals", Text = GUIIntercept.ApplyTranslation("Has exactly the chosen flags") });
            cboOperator.Items.Add(new OperatorItem { Operator = "DoesNotContain", Text = GUIIntercept.ApplyTranslation("Has none of the chosen flags") });
            // Preselecting the first entry, with a drop-down list the user cannot clear, keeps
            // SelectedItem set, so the Operator cast always has an item.
            cboOperator.SelectedIndex = 0;
        }

        /// <summary>
        /// The FilterComparisionOperator name of the chosen comparison.
        /// </summary>
        public string Operator
        {
            get { return ((OperatorItem)cboOperator.SelectedItem).Operator; }
        }

        /// <summary>
        /// The signature of the chosen flags (their bits combined).
        /// </summary>
        public ulong Result
        {
            get
            {
                // With nothing checked the mask is 0. Checking flags with signatures 1 and 4 gives
                // 5.
                ulong signature = 0;
                foreach (FlagItem item in lstFlags.CheckedItems)
                {
                    signature |= item.Signature;
                }
                return signature;
            }
        }

        private void InitializeComponent()
        {
            lstFlags = new CheckedListBox { Location = new Point(12, 12), Size = new Size(260, 160), CheckOnClick = true, Name = "lstFlags" };
            cboOperator = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(12, 182), Width = 260, Name = "cboOperator" };
            btnOK = new Button { Text = GUIIntercept.ApplyTranslation("OK"), DialogResult = DialogResult.OK, Location = new Point(116, 216) };
            btnCancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(197, 216) };
            Text = GUIIntercept.ApplyTranslation("Filter by flags");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(284, 251);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lstFlags, cboOperator, btnOK, btnCancel });
        }
    }
}
