/*
 * Lets the caller add one availability exception or edit an existing one. The caller fills the
 * public DataSet fields and mDt, and sets EditedResourceAvailableRow for an edit, before the
 * dialog is shown. Load binds the three combo boxes to lookup data and then either copies the
 * edited row into the controls or preselects the day from mDt. OK validates the controls, and
 * FillRow writes them into the edited row or into a fresh detached row. The caller then reads that
 * row from ResourceAvailbleRows and must add it to its table itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ResourceAvailability
{
    /// <summary>
    /// Dialog that adds or edits one resource availability exception: the resource, the optional
    /// location (none = all locations), the period, the availability indicator and a reason.
    /// In add mode OK fills ResourceAvailbleRows with a new, not yet added row of mDsResourceAvailException;
    /// in edit mode (EditedResourceAvailableRow set) OK changes that row in place and adds no rows.
    /// </summary>
    public class AddResourceAvailabilityException : Form
    {
        /// <summary>The exceptions DataSet of the calling screen (new rows are made from its table).</summary>
        public ResourceAvailableException mDsResourceAvailException;
        /// <summary>The resources (persons) that can get an exception.</summary>
        public PersonResource mDsPersonResource;
        /// <summary>The day shown by the calling screen; a new exception starts on it.</summary>
        public DateTime mDt = DateTime.Today;

        /// <summary>
        /// Load reads this once to choose between edit and add mode, so it must be set before the
        /// dialog is shown. A change after Load only affects what OK writes.
        /// </summary>
        private ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow mEditedRow;
        /// <summary>
        /// Holds at most one row, because every successful OK clears it first. It stays empty in
        /// edit mode and after Cancel.
        /// </summary>
        private List<ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow> mRows = new List<ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow>();

        private Label lblResource;
        private ComboBox cmbResource;
        private Label lblLocation;
        private ComboBox cmbLocation;
        private Label lblFrom;
        private DateTimePicker dtpFrom;
        private Label lblTo;
        private DateTimePicker dtpTo;
        private Label lblAvailability;
        private ComboBox cmbAvailability;
        private Label lblReason;
        private TextBox txtReason;
        private Button btnOK;
        private Button btnCancel;

        public AddResourceAvailabilityException()
        {
            InitializeComponent();
        }

        /// <summary>The row being edited; null when a new exception is added.</summary>
        public ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow EditedResourceAvailableRow
        {
            get { return mEditedRow; }
            set { mEditedRow = value; }
        }

        /// <summary>The new rows made by OK (not yet added to their table).</summary>
        public List<ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow> ResourceAvailbleRows
        {
            get { return mRows; }
        }

        private void InitializeComponent()
        {
            this.lblResource = new Label();
            this.cmbResource = new ComboBox();
            this.lblLocation = new Label();
            this.cmbLocation = new ComboBox();
            this.lblFrom = new Label();
            this.dtpFrom = new DateTimePicker();
            this.lblTo = new Label();
            this.dtpTo = new DateTimePicker();
            this.lblAvailability = new Label();
            this.cmbAvailability = new ComboBox();
            this.lblReason = new Label();
            this.txtReason = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            int y = 15;
            AddRow(this.lblResource, "Resource:", this.cmbResource, ref y);
            this.cmbResource.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbResource.Name = "cmbResource";
            AddRow(this.lblLocation, "Location:", this.cmbLocation, ref y);
            this.cmbLocation.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbLocation.Name = "cmbLocation";
            AddRow(this.lblFrom, "From:", this.dtpFrom, ref y);
            this.dtpFrom.Format = DateTimePickerFormat.Custom;
            this.dtpFrom.CustomFormat = "MM/dd/yyyy HH:mm";
            // Mono draws the drop-down calendar's days only where a line of its font fits a day's cell, as 8 pt does.
            this.dtpFrom.CalendarFont = new Font(this.Font.FontFamily, 8f);
            this.dtpFrom.Name = "dtpFrom";
            AddRow(this.lblTo, "To:", this.dtpTo, ref y);
            this.dtpTo.Format = DateTimePickerFormat.Custom;
            this.dtpTo.CustomFormat = "MM/dd/yyyy HH:mm";
            this.dtpTo.CalendarFont = new Font(this.Font.FontFamily, 8f);
            this.dtpTo.Name = "dtpTo";
            AddRow(this.lblAvailability, "Availability:", this.cmbAvailability, ref y);
            this.cmbAvailability.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAvailability.Name = "cmbAvailability";
            AddRow(this.lblReason, "Reason:", this.txtReason, ref y);
            this.txtReason.Name = "txtReason";
            this.txtReason.MaxLength = 255;

            this.btnOK.Text = "OK";
            this.btnOK.Name = "btnOK";
            this.btnOK.Location = new Point(190, y + 10);
            this.btnOK.Size = new Size(80, 25);
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Location = new Point(280, y + 10);
            this.btnCancel.Size = new Size(80, 25);
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(380, y + 50);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "AddResourceAvailabilityException";
            this.Text = "Add Resource Availability Exception";
            this.Load += new EventHandler(AddResourceAvailabilityException_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Places the label at x 12 and the control at x 110 on row y, then moves y down 30 pixels.
        /// For example, six rows starting at 15 leave y at 195, so the buttons land at 205 and the
        /// client height becomes 245.
        /// </summary>
        private void AddRow(Label label, string text, Control control, ref int y)
        {
            label.Text = text;
            label.Location = new Point(12, y + 3);
            label.Size = new Size(90, 20);
            control.Location = new Point(110, y);
            control.Size = new Size(250, 21);
            this.Controls.Add(label);
            this.Controls.Add(control);
            y += 30;
        }

        private void AddResourceAvailabilityException_Load(object sender, EventArgs e)
        {
            // With no DataSet given, an empty one is made so that OK can still create a row from
            // its table schema. Resources fall back to the shared lookup table.
            if (mDsResourceAvailException == null)
            {
                mDsResourceAvailException = new ResourceAvailableException();
            }
            if (mDsPersonResource == null)
            {
                mDsPersonResource = (PersonResource)RISDataStore.getInstance().getLookupTable(new PersonResource().DataSetName);
            }
            // The combos are bound before any value is chosen below, because SelectedValue can
            // only pick an item that is already in the bound data.
            LoadResources();
            LoadLocations();
            LoadAvailabilityIndicators();

            if (mEditedRow != null)
            {
                cmbResource.SelectedValue = mEditedRow.PERSON_KEY;
                // the resource of an existing exception stays the same
                cmbResource.Enabled = false;
                // A null location key maps to -1, the "All Locations" item; FillRow maps -1 back
                // to null.
                cmbLocation.SelectedValue = mEditedRow.IsRESOURCE_LOCATION_KEYNull() ? -1m : mEditedRow.RESOURCE_LOCATION_KEY;
                // Missing dates fall back to the add-mode period. For example, mDt 03/05 14:20
                // gives 03/05 00:00 to 03/05 23:59.
                dtpFrom.Value = mEditedRow.IsFROM_DATENull() ? mDt.Date : mEditedRow.FROM_DATE;
                dtpTo.Value = mEditedRow.IsTO_DATENull() ? mDt.Date.AddDays(1).AddMinutes(-1) : mEditedRow.TO_DATE;
                // With no stored indicator, the combo keeps whatever selection its binding gave
                // it.
                if (!mEditedRow.IsAVAILABILITY_INDICATOR_KEYNull())
                {
                    cmbAvailability.SelectedValue = mEditedRow.AVAILABILITY_INDICATOR_KEY;
                }
                txtReason.Text = mEditedRow.IsREASONNull() ? string.Empty : mEditedRow.REASON;
            }
            else
            {
                dtpFrom.Value = mDt.Date;
                dtpTo.Value = mDt.Date.AddDays(1).AddMinutes(-1);
                // In add mode the period always covers the whole day of mDt, from midnight to
                // 23:59.
                if (!((SystemConfiguration)GUIConfiguration.getInstance()).CanEditOtherResourceExceptions)
                {
                    // without the right to edit other people's exceptions, users only add their own
                    cmbResource.SelectedValue = UserContext.getInstance().userPersonKey;
                    cmbResource.Enabled = false;
                }
            }
        }

        private void LoadResources()
        {
            // A local two-column table is built so that each item can show a combined name while
            // its value stays PERSON_KEY.
            DataTable resources = new DataTable();
            resources.Columns.Add("KEY", typeof(decimal));
            resources.Columns.Add("NAME", typeof(string));
            if (mDsPersonResource != null)
            {
                foreach (PersonResource.PERSONRow person in mDsPersonResource.PERSON.Rows)
                {
                    if (person.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    string last = person.IsLAST_NAMENull() ? string.Empty : person.LAST_NAME;
                    string first = person.IsFIRST_NAMENull() ? string.Empty : person.FIRST_NAME;
                    // Trim drops the dangling separator when a name part is missing. For example,
                    // last "Smith" with an empty first name gives "Smith, ", which becomes
                    // "Smith"; both parts empty give an empty name.
                    resources.Rows.Add(person.PERSON_KEY, (last + ", " + first).Trim(',', ' '));
                }
            }
            resources.DefaultView.Sort = "NAME";
            cmbResource.DisplayMember = "NAME";
            cmbResource.ValueMember = "KEY";
            // Binding to the sorted DefaultView, not the table, is what makes the list show in
            // name order.
            cmbResource.DataSource = resources.DefaultView;
        }

        private void LoadLocations()
        {
            DataTable locations = new DataTable();
            locations.Columns.Add("KEY", typeof(decimal));
            locations.Columns.Add("NAME", typeof(string));
            // -1 stands for "no location", meaning the exception applies to all locations
            locations.Rows.Add(-1m, GUIIntercept.ApplyTranslation("All Locations"));
            // The `as` cast yields null when the lookup is missing or of another type; the list
            // then holds only "All Locations".
            ResourceLocations dsLocations = RISDataStore.getInstance().getLookupTable(new ResourceLocations().DataSetName) as ResourceLocations;
            if (dsLocations != null)
            {
                foreach (ResourceLocations.RESOURCE_LOCATIONRow location in dsLocations.RESOURCE_LOCATION.Rows)
                {
                    if (location.RowState != DataRowState.Deleted)
                    {
                        locations.Rows.Add(location.RESOURCE_LOCATION_KEY, location.IsDESCRIPTIONNull() ? string.Empty : location.DESCRIPTION);
                    }
                }
            }
            cmbLocation.DisplayMember = "NAME";
            cmbLocation.ValueMember = "KEY";
            // Bound unsorted, so "All Locations" stays first and the rest follow lookup-table
            // order.
            cmbLocation.DataSource = locations;
        }

        private void LoadAvailabilityIndicators()
        {
            AvailabilityIndicator dsIndicators = new AvailabilityIndicator();
            RISDataStore.getInstance().loadLookupTable(dsIndicators);
            // The empty filter keeps all rows, the sort is by CODE, and CurrentRows leaves out
            // deleted rows. A new DataSet is loaded on every Load.
            DataView dv = new DataView(dsIndicators.AVAILABILITY_INDICATOR, "", dsIndicators.AVAILABILITY_INDICATOR.CODEColumn.ColumnName, DataViewRowState.CurrentRows);
            cmbAvailability.DisplayMember = dsIndicators.AVAILABILITY_INDICATOR.DESCRIPTIONColumn.ColumnName;
            cmbAvailability.ValueMember = dsIndicators.AVAILABILITY_INDICATOR.AVAILABILITY_INDICATOR_KEYColumn.ColumnName;
            cmbAvailability.DataSource = dv;
        }

        private bool ValidateInput()
        {
            // SelectedValue is null when nothing is selected, for example when the resource list
            // is empty.
            if (cmbResource.SelectedValue == null)
            {
                MessageBoxCS.Show("Please select a resource.");
                return false;
            }
            if (cmbAvailability.SelectedValue == null)
            {
                MessageBoxCS.Show("Please select an availability.");
                return false;
            }
            // Equal start and end times are rejected too, so an exception lasts at least one
            // minute, the picker's finest step.
            if (dtpTo.Value <= dtpFrom.Value)
            {
                MessageBoxCS.Show("The end of the exception must be after its start.");
                return false;
            }
            return true;
        }

        private void FillRow(ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow row)
        {
            // SelectedValue is an object, so it is converted; both KEY columns hold decimals.
            row.PERSON_KEY = Convert.ToDecimal(cmbResource.SelectedValue);
            // No selected location counts as all locations, the same as the -1 item.
            decimal location = cmbLocation.SelectedValue == null ? -1m : Convert.ToDecimal(cmbLocation.SelectedValue);
            if (location == -1m)
            {
                row.SetRESOURCE_LOCATION_KEYNull();
            }
            else
            {
                row.RESOURCE_LOCATION_KEY = location;
            }
            row.FROM_DATE = dtpFrom.Value;
            row.TO_DATE = dtpTo.Value;
            row.AVAILABILITY_INDICATOR_KEY = Convert.ToDecimal(cmbAvailability.SelectedValue);
            // REASON is always set, to an empty string rather than null when the box is blank.
            row.REASON = txtReason.Text;
            // LAST_UPDATED is stamped in both modes, while the creation fields are set only for
            // new rows below.
            row.LAST_UPDATED = DateTime.Now;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A failed validation returns before the list is cleared, and the dialog stays open.
            if (!ValidateInput())
            {
                return;
            }
            mRows.Clear();
            if (mEditedRow != null)
            {
                // Edits go straight into the caller's row, so they are already in its DataSet when
                // the dialog closes. Cancel leaves the row untouched because FillRow is never
                // reached.
                FillRow(mEditedRow);
            }
            else
            {
                // The new row has the table's schema but is not yet in its Rows collection.
                ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow newRow = mDsResourceAvailException.RESOURCE_AVAILABLE_EXCEPTION.NewRESOURCE_AVAILABLE_EXCEPTIONRow();
                FillRow(newRow);
                newRow.EXCEPTION_CREATED_DATE = DateTime.Now;
                newRow.EXCEPTION_CREATED_PERSON_KEY = UserContext.getInstance().userPersonKey;
                mRows.Add(newRow);
            }
            // DialogResult is set before Close so that ShowDialog returns OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
