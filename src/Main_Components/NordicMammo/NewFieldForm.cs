/*
 * Shows the given fields in a multi-select list and, on OK or a double-click, copies the chosen
 * ones into SelectedFields. With none chosen it shows a message and stays open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.NordicMammo
{
    /// <summary>
    /// Lets the user choose one or more fields (not yet in the filter) to add conditions on.
    /// After OK, SelectedFields holds them in list order.
    /// </summary>
    public class NewFieldForm : Form
    {
        /// <summary>
        /// Holds the selection of the last OK attempt, and is empty when that attempt had none.
        /// </summary>
        private List<MammoFilterField> mSelectedFields = new List<MammoFilterField>();

        private Label lblFields;
        private ListBox lstFields;
        private Button btnOK;
        private Button btnCancel;

        public NewFieldForm(List<MammoFilterField> fields)
        {
            InitializeComponent();
            // A null list leaves the list box empty, so OK can only show the message and the user
            // must cancel.
            if (fields != null)
            {
                foreach (MammoFilterField field in fields)
                {
                    lstFields.Items.Add(field);
                }
            }
        }

        public IEnumerable<MammoFilterField> SelectedFields
        {
            get { return mSelectedFields; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            mSelectedFields.Clear();
            foreach (object item in lstFields.SelectedItems)
            {
                // The cast holds because only MammoFilterField items are added to the list box.
                mSelectedFields.Add((MammoFilterField)item);
            }
            if (mSelectedFields.Count == 0)
            {
                MessageBoxCS.Show("Please select a field.");
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblFields = new Label();
            this.lstFields = new ListBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblFields.Text = GUIIntercept.ApplyTranslation("Fields:");
            this.lblFields.Location = new Point(12, 9);
            this.lblFields.AutoSize = true;
            this.lstFields.Name = "lstFields";
            this.lstFields.SelectionMode = SelectionMode.MultiExtended;
            this.lstFields.Location = new Point(12, 30);
            this.lstFields.Size = new Size(330, 220);
            this.lstFields.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lstFields.DoubleClick += new EventHandler(btnOK_Click);

            this.btnOK.Name = "btnOK";
            this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            this.btnOK.Location = new Point(176, 260);
            this.btnOK.Size = new Size(80, 25);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            this.btnCancel.Location = new Point(262, 260);
            this.btnCancel.Size = new Size(80, 25);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(this.lblFields);
            this.Controls.Add(this.lstFields);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(354, 296);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "NewFieldForm";
            this.Text = GUIIntercept.ApplyTranslation("Add Field");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
