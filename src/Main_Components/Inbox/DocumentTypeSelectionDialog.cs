/*
 * Modal list of clinical document types from which the user picks one for an inbound attachment.
 * Rows are added as they are, and the Format handler turns each into its description, name or
 * code. SelectedRow returns the chosen row only after the dialog has closed with OK.
 */
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.Inbox
{
    /// <summary>
    /// Asks which clinical document type an inbound attachment is.
    /// </summary>
    public class DocumentTypeSelectionDialog : Form
    {
        private ListBox lstTypes;
        private Button btnOK;
        private Button btnCancel;

        public DocumentTypeSelectionDialog(MUClinicalDocuments.MU_CLINICAL_DOCUMENT_TYPERow[] aDocumentTypes)
        {
            InitializeComponent();
            if (aDocumentTypes != null)
            {
                foreach (MUClinicalDocuments.MU_CLINICAL_DOCUMENT_TYPERow type in aDocumentTypes)
                {
                    lstTypes.Items.Add(type);
                }
            }
            if (lstTypes.Items.Count > 0)
            {
                lstTypes.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The chosen type; null when the dialog was cancelled.
        /// </summary>
        public MUClinicalDocuments.MU_CLINICAL_DOCUMENT_TYPERow SelectedRow
        {
            get
            {
                // Any other DialogResult, including Cancel and Escape, yields null, so callers
                // need not check DialogResult themselves.
                return DialogResult == DialogResult.OK ? lstTypes.SelectedItem as MUClinicalDocuments.MU_CLINICAL_DOCUMENT_TYPERow : null;
            }
        }

        private void InitializeComponent()
        {
            lstTypes = new ListBox { Location = new Point(12, 12), Size = new Size(300, 160), Name = "lstTypes" };
            lstTypes.Format += delegate (object sender, ListControlConvertEventArgs e)
            {
                DataRowValue(e);
            };
            btnOK = new Button { Text = GUIIntercept.ApplyTranslation("OK"), DialogResult = DialogResult.OK, Location = new Point(156, 182) };
            btnCancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(237, 182) };
            lstTypes.DoubleClick += delegate { if (lstTypes.SelectedItem != null) { DialogResult = DialogResult.OK; } };

            Text = GUIIntercept.ApplyTranslation("Select the document type");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(324, 217);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lstTypes, btnOK, btnCancel });
        }

        /// <summary>
        /// Shows a type by its description (or name).
        /// </summary>
        private static void DataRowValue(ListControlConvertEventArgs e)
        {
            System.Data.DataRow row = e.ListItem as System.Data.DataRow;
            if (row == null)
            {
                return;
            }
            // The first column that exists and is not null wins. For example, a row with
            // DESCRIPTION null and NAME "CCD" shows "CCD". If none match, e.Value is left
            // unchanged and the list shows its default text for the row.
            foreach (string column in new string[] { "DESCRIPTION", "NAME", "CODE" })
            {
                if (row.Table.Columns.Contains(column) && !row.IsNull(column))
                {
                    e.Value = row[column].ToString();
                    return;
                }
            }
        }
    }
}
