/*
 * Offers the saved mammography patient filters in a drop-down and runs the selected one against
 * the server, raising FilterPerformed with the returned data set. The combo box holds the lookup's
 * typed rows directly. Every change to the list (load, new, edit, delete) goes through
 * LoadFilters, which refills it, restores a selection and refreshes the buttons and description.
 * Running a filter turns its stored XML into a where clause through the condition panels, so the
 * panels decide the clause text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.EventArguments;

namespace Velneto.LandeTor.UI.Main_Components.NordicMammo
{
    /// <summary>
    /// Picks a saved mammography patient filter (lookup MAMMOSAVEDFILTERS), lets the user
    /// create, edit or delete filters, and runs the chosen one: its conditions become one where
    /// clause that the server applies to the patients. The result is handed on by FilterPerformed.
    /// </summary>
    public class MammoPatientFilterForm : UserControl
    {
        public event FilterPerformedDelegate FilterPerformed;

        private ComboBox cboFilters;
        private Label lblDescription;
        private Button btnApply;
        private Button btnNew;
        private Button btnEdit;
        private Button btnDelete;

        public MammoPatientFilterForm()
        {
            InitializeComponent();
            // At design time no filters are loaded and the combo box stays empty.
            if (!r2Common.Utils.DesignTime.Check)
            {
                LoadFilters(null);
            }
        }

        private static MammoSavedFilters SavedFilters
        {
            // The lookup is asked from the data store on every access; a lookup of another type
            // gives null, which LoadFilters treats as no filters.
            get { return RISDataStore.getInstance().getLookupTable("MAMMOSAVEDFILTERS") as MammoSavedFilters; }
        }

        private MammoSavedFilters.MAMMO_SAVED_FILTERSRow SelectedFilter
        {
            get { return cboFilters.SelectedItem as MammoSavedFilters.MAMMO_SAVED_FILTERSRow; }
        }

        private void LoadFilters(string aSelectName)
        {
            cboFilters.Items.Clear();
            MammoSavedFilters filters = SavedFilters;
            if (filters != null)
            {
                foreach (MammoSavedFilters.MAMMO_SAVED_FILTERSRow row in filters.MAMMO_SAVED_FILTERS.Rows)
                {
                    // Deleted rows stay in the table until their changes are accepted, so they are
                    // skipped here to keep a just-deleted filter out of the list.
                    if (row.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    cboFilters.Items.Add(row);
                    // The row whose name matches aSelectName is selected. With duplicate names the
                    // last match wins, and with no match the first item is selected below.
                    if (row.MAMMO_FILTER_NAME == aSelectName)
                    {
                        cboFilters.SelectedItem = row;
                    }
                }
            }
            if (cboFilters.SelectedItem == null && cboFilters.Items.Count > 0)
            {
                cboFilters.SelectedIndex = 0;
            }
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            MammoSavedFilters.MAMMO_SAVED_FILTERSRow row = SelectedFilter;
            // Apply, Edit and Delete need a selected filter, while New is always enabled.
            btnApply.Enabled = btnEdit.Enabled = btnDelete.Enabled = row != null;
            lblDescription.Text = row == null || row.IsNull("DESCRIPTION") ? string.Empty : row.DESCRIPTION;
        }

        /// <summary>
        /// The filter's conditions (FILTER_CONTENTS, XML of condition panels) as one where clause.
        /// </summary>
        private static string WhereClause(MammoSavedFilters.MAMMO_SAVED_FILTERSRow aFilter)
        {
            List<string> clauses = new List<string>();
            // FILTER_CONTENTS is decoded as UTF-8 and parsed; malformed XML throws here, and
            // btnApply_Click reports that in a message box.
            XDocument content = XDocument.Parse(Encoding.UTF8.GetString(aFilter.FILTER_CONTENTS));
            foreach (XElement panelElement in content.Descendants("Panel"))
            {
                FilterConditionPanel panel = FilterConditionFactory.GetFilterConditionPanel(panelElement, true);
                if (panel == null)
                {
                    // Elements the factory cannot turn into a panel are skipped, as are panels
                    // that give an empty clause.
                    continue;
                }
                string clause = panel.GetWhereClause();
                if (!string.IsNullOrEmpty(clause))
                {
                    clauses.Add("(" + clause + ")");
                }
            }
            // Each clause is bracketed before joining so that its own OR terms stay grouped:
            // clauses x=1 OR x=2 and y=3 give (x=1 OR x=2) AND (y=3). With no clauses, an empty
            // string is sent.
            return string.Join(" AND ", clauses.ToArray());
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            MammoSavedFilters.MAMMO_SAVED_FILTERSRow filter = SelectedFilter;
            if (filter == null)
            {
                return;
            }
            Cursor = Cursors.WaitCursor;
            try
            {
                DataSet result = RISDataStore.getInstance().getMammoFilterPatients(WhereClause(filter));
                // The event is raised only when something has subscribed; the query runs either
                // way.
                if (FilterPerformed != null)
                {
                    FilterPerformed(this, new PerformedFilterEventArgs(result));
                }
            }
            catch (Exception ex)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("The filter could not be applied: ") + ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            using (MammoCreateFilterForm form = new MammoCreateFilterForm())
            {
                form.ShowDialog(this);
                // The list is reloaded whatever the dialog result, selecting the edited filter by
                // name when the form reports one.
                LoadFilters(form.EditedRow == null ? null : form.EditedRow.MAMMO_FILTER_NAME);
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (SelectedFilter == null)
            {
                return;
            }
            using (MammoCreateFilterForm form = new MammoCreateFilterForm(SelectedFilter))
            {
                form.ShowDialog(this);
                LoadFilters(form.EditedRow == null ? null : form.EditedRow.MAMMO_FILTER_NAME);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            MammoSavedFilters.MAMMO_SAVED_FILTERSRow filter = SelectedFilter;
            if (filter == null || MessageBoxCS.Show(string.Format(GUIIntercept.ApplyTranslation("Delete the filter '{0}'?"), filter.MAMMO_FILTER_NAME),
                GUIIntercept.ApplyTranslation("Delete filter"), MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }
            // Delete marks the row as deleted in the cached lookup, and that whole data set is
            // then passed to updateLookupTable; LoadFilters afterwards skips the deleted row.
            MammoSavedFilters lookup = (MammoSavedFilters)filter.Table.DataSet;
            filter.Delete();
            RISDataStore.getInstance().updateLookupTable(lookup);
            LoadFilters(null);
        }

        private void InitializeComponent()
        {
            cboFilters = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220, Name = "cboFilters", DisplayMember = "MAMMO_FILTER_NAME" };
            cboFilters.Format += delegate (object sender, ListControlConvertEventArgs e)
            {
                MammoSavedFilters.MAMMO_SAVED_FILTERSRow row = e.ListItem as MammoSavedFilters.MAMMO_SAVED_FILTERSRow;
                if (row != null)
                {
                    e.Value = row.MAMMO_FILTER_NAME;
                }
            };
            btnApply = new Button { Text = GUIIntercept.ApplyTranslation("&Apply"), Name = "btnApply" };
            btnNew = new Button { Text = GUIIntercept.ApplyTranslation("&New"), Name = "btnNew" };
            btnEdit = new Button { Text = GUIIntercept.ApplyTranslation("&Edit"), Name = "btnEdit" };
            btnDelete = new Button { Text = GUIIntercept.ApplyTranslation("&Delete"), Name = "btnDelete" };
            lblDescription = new Label { AutoSize = true, Name = "lblDescription", Margin = new Padding(3, 7, 3, 3) };
            cboFilters.SelectedIndexChanged += delegate { UpdateButtons(); };
            btnApply.Click += btnApply_Click;
            btnNew.Click += btnNew_Click;
            btnEdit.Click += btnEdit_Click;
            btnDelete.Click += btnDelete_Click;

            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, Name = "pnlFilter" };
            panel.Controls.AddRange(new Control[]
            {
                new Label { Text = GUIIntercept.ApplyTranslation("Filter"), AutoSize = true, Margin = new Padding(3, 7, 3, 3) },
                cboFilters, btnApply, btnNew, btnEdit, btnDelete, lblDescription
            });
            Controls.Add(panel);
            Name = "MammoPatientFilterForm";
            Size = new Size(600, 70);
        }
    }
}
