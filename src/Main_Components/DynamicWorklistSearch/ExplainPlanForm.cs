/*
 * Displays a DataTable of plan steps in a read-only grid that stretches with the dialog. The Close
 * button returns OK and also answers Enter and Escape.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DynamicWorklistSearch
{
    /// <summary>
    /// Shows the execution plan of a worklist's SQL as the database returned it (one row per step).
    /// </summary>
    public class ExplainPlanForm : Form
    {
        private DataGridView dgvPlan;
        private Button btnClose;

        public ExplainPlanForm(DataTable explainPlan)
        {
            InitializeComponent();
            // Binding has to come after InitializeComponent, because dgvPlan is null until then.
            dgvPlan.DataSource = explainPlan;
        }

        private void InitializeComponent()
        {
            this.dgvPlan = new DataGridView();
            this.btnClose = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPlan)).BeginInit();
            this.SuspendLayout();

            this.dgvPlan.Name = "dgvPlan";
            this.dgvPlan.ReadOnly = true;
            this.dgvPlan.AllowUserToAddRows = false;
            this.dgvPlan.AllowUserToDeleteRows = false;
            this.dgvPlan.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvPlan.Location = new Point(8, 8);
            this.dgvPlan.Size = new Size(784, 400);
            this.dgvPlan.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.btnClose.Name = "btnClose";
            this.btnClose.Text = GUIIntercept.ApplyTranslation("Close");
            this.btnClose.Location = new Point(712, 416);
            this.btnClose.Size = new Size(80, 25);
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.OK;

            this.Controls.Add(this.dgvPlan);
            this.Controls.Add(this.btnClose);
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(800, 450);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ExplainPlanForm";
            this.Text = GUIIntercept.ApplyTranslation("Explain Plan");
            ((System.ComponentModel.ISupportInitialize)(this.dgvPlan)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
