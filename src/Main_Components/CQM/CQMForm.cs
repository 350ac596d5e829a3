/*
 * Works in two steps. Calculate asks the data store for the measures between the two dates, keeps
 * the first returned table in mMeasures and shows it in the grid. Export writes mMeasures as CSV
 * into a CQM subfolder of FilesShareServer. Export is enabled only after a Calculate that returned
 * rows, which is what keeps mMeasures set when Export runs.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.CQM
{
    /// <summary>
    /// Clinical Quality Measures: computes the measures of a reporting period on the server and
    /// saves them as a CSV file in the "CQM" folder of the configured file share
    /// (FilesShareServer).
    /// </summary>
    public class CQMForm : Form
    {
        private DateTimePicker dtpFrom;
        private DateTimePicker dtpTo;
        private Button btnCalculate;
        private Button btnExport;
        private Button btnClose;
        private DataGridView grdMeasures;
        /// <summary>
        /// Set only by Calculate; it is null when the server returned no table.
        /// </summary>
        private DataTable mMeasures = null;

        public CQMForm()
        {
            InitializeComponent();
        }

        private void btnCalculate_Click(object sender, EventArgs e)
        {
            // Only the dates are compared, so equal days are allowed and the time of day is
            // ignored.
            if (dtpFrom.Value.Date > dtpTo.Value.Date)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("The start of the period must not be after its end."));
                return;
            }
            Cursor = Cursors.WaitCursor;
            try
            {
                DataSet result = RISDataStore.getInstance().getClinicalQualityMeasures(dtpFrom.Value.Date, dtpTo.Value.Date);
                // A null result or a result with no tables gives null, which also clears the grid.
                mMeasures = result == null || result.Tables.Count == 0 ? null : result.Tables[0];
                grdMeasures.DataSource = mMeasures;
                // If the call throws, the earlier result and Export's enabled state are left
                // unchanged.
                btnExport.Enabled = mMeasures != null && mMeasures.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("The measures could not be calculated: ") + ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            string share = ((SystemConfiguration)GUIConfiguration.getInstance()).FilesShareServer;
            try
            {
                string folder = Path.Combine(share, "CQM");
                Directory.CreateDirectory(folder);
                // The file name holds both picker dates as yyyyMMdd, so exporting the same period
                // again overwrites the earlier file.
                string file = Path.Combine(folder, string.Format("CQM_{0:yyyyMMdd}_{1:yyyyMMdd}.csv", dtpFrom.Value, dtpTo.Value));
                StringBuilder csv = new StringBuilder();
                string[] headers = new string[mMeasures.Columns.Count];
                for (int i = 0; i < headers.Length; i++)
                {
                    headers[i] = Quote(mMeasures.Columns[i].ColumnName);
                }
                csv.AppendLine(string.Join(",", headers));
                foreach (DataRow row in mMeasures.Rows)
                {
                    string[] values = new string[mMeasures.Columns.Count];
                    for (int i = 0; i < values.Length; i++)
                    {
                        // Convert.ToString turns DBNull into an empty string and formats numbers
                        // and dates in the current culture.
                        values[i] = Quote(Convert.ToString(row[i]));
                    }
                    csv.AppendLine(string.Join(",", values));
                }
                File.WriteAllText(file, csv.ToString());
                MessageBoxCS.Show(string.Format(GUIIntercept.ApplyTranslation("The measures were saved in {0}."), file));
            }
            catch (Exception ex)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("The measures could not be saved: ") + ex.Message);
            }
        }

        private static string Quote(string aValue)
        {
            // Wraps every value in quotes and doubles inner quotes, so He said "x" becomes "He
            // said ""x""", and commas or line breaks inside stay within one field.
            return "\"" + (aValue ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        private void InitializeComponent()
        {
            Label lblFrom = new Label { Text = GUIIntercept.ApplyTranslation("From"), Location = new Point(12, 15), AutoSize = true };
            dtpFrom = new DateTimePicker { Format = DateTimePickerFormat.Short, Location = new Point(60, 12), Width = 110, Value = new DateTime(DateTime.Today.Year, 1, 1) };
            Label lblTo = new Label { Text = GUIIntercept.ApplyTranslation("To"), Location = new Point(185, 15), AutoSize = true };
            dtpTo = new DateTimePicker { Format = DateTimePickerFormat.Short, Location = new Point(215, 12), Width = 110, Value = DateTime.Today };
            btnCalculate = new Button { Text = GUIIntercept.ApplyTranslation("Calculate"), Location = new Point(340, 11) };
            grdMeasures = new DataGridView
            {
                Location = new Point(12, 44),
                Size = new Size(560, 280),
                ReadOnly = true,
                AllowUserToAddRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Name = "grdMeasures"
            };
            btnExport = new Button { Text = GUIIntercept.ApplyTranslation("Export"), Enabled = false, Location = new Point(416, 334), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnClose = new Button { Text = GUIIntercept.ApplyTranslation("Close"), Location = new Point(497, 334), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnCalculate.Click += btnCalculate_Click;
            btnExport.Click += btnExport_Click;
            btnClose.Click += delegate { Close(); };
            Text = GUIIntercept.ApplyTranslation("Clinical Quality Measures");
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(584, 369);
            Controls.AddRange(new Control[] { lblFrom, dtpFrom, lblTo, dtpTo, btnCalculate, grdMeasures, btnExport, btnClose });
        }
    }
}
