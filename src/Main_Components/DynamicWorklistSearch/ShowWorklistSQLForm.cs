/*
 * Displays a SQL string in a read-only, monospaced text box that scrolls both ways without
 * wrapping. Close returns OK and also answers Enter and Escape.
 */
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DynamicWorklistSearch
{
    /// <summary>
    /// Shows the SQL of a worklist, read-only, so that it can be read and copied.
    /// </summary>
    public class ShowWorklistSQLForm : Form
    {
        private TextBox txtSQL;
        private Button btnClose;

        public ShowWorklistSQLForm(string query)
        {
            InitializeComponent();
            // A null query shows as an empty box.
            txtSQL.Text = query ?? string.Empty;
            // Puts the caret at the start with nothing selected.
            txtSQL.Select(0, 0);
        }

        private void InitializeComponent()
        {
            this.txtSQL = new TextBox();
            this.btnClose = new Button();
            this.SuspendLayout();

            this.txtSQL.Name = "txtSQL";
            this.txtSQL.Multiline = true;
            this.txtSQL.ReadOnly = true;
            this.txtSQL.WordWrap = false;
            this.txtSQL.ScrollBars = ScrollBars.Both;
            this.txtSQL.Font = new Font(FontFamily.GenericMonospace, 9f);
            this.txtSQL.Location = new Point(8, 8);
            this.txtSQL.Size = new Size(584, 350);
            this.txtSQL.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.btnClose.Name = "btnClose";
            this.btnClose.Text = GUIIntercept.ApplyTranslation("Close");
            this.btnClose.Location = new Point(512, 366);
            this.btnClose.Size = new Size(80, 25);
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.OK;

            this.Controls.Add(this.txtSQL);
            this.Controls.Add(this.btnClose);
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(600, 400);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ShowWorklistSQLForm";
            this.Text = GUIIntercept.ApplyTranslation("Worklist SQL");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
