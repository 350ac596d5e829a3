/*
 * Lists the stored mammography screening groups in a read-only grid and returns the key of the
 * group the user picks. The constructor loads and binds the data at once, and the grid's
 * binding-complete handler then hides all but three columns. OK, Enter and a cell double-click all
 * run the same handler, which reads the key from the bound row.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.MammoScreening
{
    /// <summary>
    /// Lets the user pick an existing mammography screening group (newest first) to add patients to.
    /// After OK, SelectedGroupKey is its MAMMO_GROUP_KEY.
    /// </summary>
    public class ExistingGroupModal : Form
    {
        /// <summary>
        /// Stays -1 until a group is confirmed, so a caller that ignores the dialog result gets -1.
        /// </summary>
        private decimal mSelectedGroupKey = -1;

        private DataGridView dgvGroups;
        private Button btnOK;
        private Button btnCancel;

        public ExistingGroupModal()
        {
            InitializeComponent();
            LoadGroups();
        }

        public decimal SelectedGroupKey
        {
            get { return mSelectedGroupKey; }
        }

        private void LoadGroups()
        {
            MammoScreeningGroup groups = RISDataStore.getInstance().getDataByMammoGroup();
            // A null result leaves the grid unbound and empty, and OK then reports that no group
            // is selected.
            if (groups == null)
            {
                return;
            }
            // Sorting is done on a copy's view, so the data store's own table keeps its row order.
            DataTable table = groups.MAMMO_GROUP.Copy();
            table.DefaultView.Sort = groups.MAMMO_GROUP.CREATED_DATEColumn.ColumnName + " DESC";
            dgvGroups.DataSource = table.DefaultView;
        }

        /// <summary>The columns are made once the grid is bound (when it shows): only three of them are shown.</summary>
        private void dgvGroups_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            foreach (DataGridViewColumn column in dgvGroups.Columns)
            {
                column.Visible = column.Name == "DESCRIPTION" || column.Name == "CREATED_DATE" || column.Name == "USERID";
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The picked row: a click on its row header selects it without moving the current row.
            DataGridViewRow picked = dgvGroups.SelectedRows.Count > 0 ? dgvGroups.SelectedRows[0] : dgvGroups.CurrentRow;
            if (picked == null || picked.DataBoundItem == null)
            {
                MessageBoxCS.Show("Please select a group.");
                return;
            }
            DataRowView row = (DataRowView)picked.DataBoundItem;
            // The key column is read from the bound row even though it is hidden in the grid.
            mSelectedGroupKey = Convert.ToDecimal(row["MAMMO_GROUP_KEY"]);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.dgvGroups = new DataGridView();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvGroups)).BeginInit();
            this.SuspendLayout();

            this.dgvGroups.Name = "dgvGroups";
            this.dgvGroups.ReadOnly = true;
            this.dgvGroups.AllowUserToAddRows = false;
            this.dgvGroups.AllowUserToDeleteRows = false;
            this.dgvGroups.MultiSelect = false;
            this.dgvGroups.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvGroups.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvGroups.Location = new Point(8, 8);
            this.dgvGroups.Size = new Size(484, 250);
            this.dgvGroups.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dgvGroups.CellDoubleClick += delegate { btnOK_Click(this, EventArgs.Empty); };
            this.dgvGroups.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(dgvGroups_DataBindingComplete);

            this.btnOK.Name = "btnOK";
            this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            this.btnOK.Location = new Point(326, 266);
            this.btnOK.Size = new Size(80, 25);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            this.btnCancel.Location = new Point(412, 266);
            this.btnCancel.Size = new Size(80, 25);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(this.dgvGroups);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(500, 300);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ExistingGroupModal";
            this.Text = GUIIntercept.ApplyTranslation("Add to Existing Group");
            ((System.ComponentModel.ISupportInitialize)(this.dgvGroups)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
