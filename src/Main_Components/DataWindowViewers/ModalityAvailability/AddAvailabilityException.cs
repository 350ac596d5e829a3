/*
 * Collects one availability exception through a modality list, two date-time pickers, an
 * availability-indicator list and a reason box. On Load it binds both lists to lookup tables. It
 * then either copies the edited row into the controls or presets a new exception from
 * StartDateTime, EndDateTime and SelectedModalityKey, so those must be set before the dialog is
 * shown. OK validates the input, writes the controls into a row through FillRow and closes with
 * DialogResult.OK. Cancel closes without touching any row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ModalityAvailability
{
    /// <summary>
    /// Dialog that adds or edits one modality availability exception: the modality, the period, the
    /// availability indicator and a reason.
    /// Add (bEdit false): OK puts a new, not yet added row of mDsModality.MODALITY_AVAILABLE_EXCEPTION into mModAvailRows.
    /// Edit (bEdit true, the row in mModAvailRows[0]): OK changes that row in place.
    /// </summary>
    public class AddAvailabilityException : Form
    {
        /// <summary>In: the row to edit (edit mode). Out: the new row (add mode).</summary>
        public List<Modality.MODALITY_AVAILABLE_EXCEPTIONRow> mModAvailRows = new List<Modality.MODALITY_AVAILABLE_EXCEPTIONRow>();
        /// <summary>True when mModAvailRows[0] is edited, false when a new exception is added.</summary>
        public bool bEdit;
        /// <summary>The Modality lookup of the calling screen.</summary>
        public Modality mDsModality;

        /// <summary>
        /// Defaults to midnight of the current day.
        /// </summary>
        private DateTime mStartDateTime = DateTime.Today;
        /// <summary>
        /// Stays null until EndDateTime is set; while null, the getter derives the end from the
        /// start.
        /// </summary>
        private DateTime? mEndDateTime;
        /// <summary>
        /// Load preselects a modality only when this is zero or more.
        /// </summary>
        private decimal mSelectedModalityKey = -1;

        private Label lblModality;
        private ComboBox cmbModality;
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

        public AddAvailabilityException()
        {
            InitializeComponent();
        }

        /// <summary>Where a new exception starts (the day or the clicked time of the calling screen).</summary>
        public DateTime StartDateTime
        {
            get { return mStartDateTime; }
            set { mStartDateTime = value; }
        }

        /// <summary>Where a new exception ends; when not set, at the end of the start day.</summary>
        public DateTime EndDateTime
        {
            // With no end set, a start of 14:30 on some day gives 23:59 of that same day: midnight
            // of the next day minus one minute.
            get { return mEndDateTime ?? mStartDateTime.Date.AddDays(1).AddMinutes(-1); }
            set { mEndDateTime = value; }
        }

        /// <summary>The modality a new exception is for (-1: none chosen yet).</summary>
        public decimal SelectedModalityKey
        {
            get { return mSelectedModalityKey; }
            set { mSelectedModalityKey = value; }
        }

        /// <summary>
        /// AddRow stacks the five rows 30 px apart from y = 15, so y ends at 165, the buttons sit
        /// at 175 and the client height is 215. OK has no DialogResult of its own, so invalid input
        /// keeps the dialog open.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblModality = new Label();
            this.cmbModality = new ComboBox();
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
            AddRow(this.lblModality, "Modality:", this.cmbModality, ref y);
            this.cmbModality.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbModality.Name = "cmbModality";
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
            this.Name = "AddAvailabilityException";
            this.Text = "Add Modality Availability Exception";
            this.Load += new EventHandler(AddAvailabilityException_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The label sits 3 px lower than its control so their text lines up. The ref y moves down
        /// one 30 px row per call.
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

        private void AddAvailabilityException_Load(object sender, EventArgs e)
        {
            // When the caller passed no Modality set, the lookup is loaded here. That set is also
            // where btnOK_Click creates new rows, so it must not stay null.
            if (mDsModality == null)
            {
                mDsModality = new Modality();
                RISDataStore.getInstance().loadLookupTable(mDsModality);
            }
            // Both lists are bound before any SelectedValue is set, because SelectedValue can only
            // select among items already bound.
            LoadModalities();
            LoadAvailabilityIndicators();

            // Edit mode needs a row. With bEdit true but an empty list, both Load and btnOK_Click
            // behave as in add mode.
            if (bEdit && mModAvailRows.Count > 0)
            {
                Modality.MODALITY_AVAILABLE_EXCEPTIONRow row = mModAvailRows[0];
                cmbModality.SelectedValue = row.MODALITY_KEY;
                // the modality of an existing exception stays the same
                cmbModality.Enabled = false;
                // Null dates fall back to midnight and 23:59 of the start day, using the date of
                // StartDateTime and ignoring its time.
                dtpFrom.Value = row.IsFROM_DATENull() ? mStartDateTime.Date : row.FROM_DATE;
                dtpTo.Value = row.IsTO_DATENull() ? mStartDateTime.Date.AddDays(1).AddMinutes(-1) : row.TO_DATE;
                // A null indicator leaves the availability list on whatever selection binding gave
                // it.
                if (!row.IsAVAILABILITY_INDICATOR_KEYNull())
                {
                    cmbAvailability.SelectedValue = row.AVAILABILITY_INDICATOR_KEY;
                }
                txtReason.Text = row.IsREASONNull() ? string.Empty : row.REASON;
            }
            else
            {
                dtpFrom.Value = mStartDateTime;
                dtpTo.Value = EndDateTime;
                if (mSelectedModalityKey >= 0)
                {
                    cmbModality.SelectedValue = mSelectedModalityKey;
                }
            }
        }

        private void LoadModalities()
        {
            // The list is sorted by description and offers only current rows, so deleted
            // modalities do not appear.
            DataView dv = new DataView(mDsModality.MODALITY, "", mDsModality.MODALITY.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);
            cmbModality.DisplayMember = mDsModality.MODALITY.DESCRIPTIONColumn.ColumnName;
            cmbModality.ValueMember = mDsModality.MODALITY.MODALITY_KEYColumn.ColumnName;
            cmbModality.DataSource = dv;
        }

        private void LoadAvailabilityIndicators()
        {
            // The indicator lookup is loaded again on every Load. Its items are shown by
            // description but sorted by code.
            AvailabilityIndicator dsIndicators = new AvailabilityIndicator();
            RISDataStore.getInstance().loadLookupTable(dsIndicators);
            DataView dv = new DataView(dsIndicators.AVAILABILITY_INDICATOR, "", dsIndicators.AVAILABILITY_INDICATOR.CODEColumn.ColumnName, DataViewRowState.CurrentRows);
            cmbAvailability.DisplayMember = dsIndicators.AVAILABILITY_INDICATOR.DESCRIPTIONColumn.ColumnName;
            cmbAvailability.ValueMember = dsIndicators.AVAILABILITY_INDICATOR.AVAILABILITY_INDICATOR_KEYColumn.ColumnName;
            cmbAvailability.DataSource = dv;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, after showing its message. The end
        /// must be strictly later than the start, so 08:00 to 08:00 is rejected.
        /// </summary>
        private bool ValidateInput()
        {
            if (cmbModality.SelectedValue == null)
            {
                MessageBoxCS.Show("Please select a modality.");
                return false;
            }
            if (cmbAvailability.SelectedValue == null)
            {
                MessageBoxCS.Show("Please select an availability.");
                return false;
            }
            if (dtpTo.Value <= dtpFrom.Value)
            {
                MessageBoxCS.Show("The end of the exception must be after its start.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// ValidateInput has already ensured both SelectedValues are non-null before
        /// Convert.ToDecimal runs. LAST_UPDATED is stamped on every save in both modes. An empty
        /// reason is stored as an empty string.
        /// </summary>
        private void FillRow(Modality.MODALITY_AVAILABLE_EXCEPTIONRow row)
        {
            row.MODALITY_KEY = Convert.ToDecimal(cmbModality.SelectedValue);
            row.FROM_DATE = dtpFrom.Value;
            row.TO_DATE = dtpTo.Value;
            row.AVAILABILITY_INDICATOR_KEY = Convert.ToDecimal(cmbAvailability.SelectedValue);
            row.REASON = txtReason.Text;
            row.LAST_UPDATED = DateTime.Now;
        }

        /// <summary>
        /// After a failed validation the method returns with the dialog still open. In add mode
        /// only the new row gets a creation time and creator. The list is cleared first so that it
        /// holds exactly that row.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!ValidateInput())
            {
                return;
            }
            if (bEdit && mModAvailRows.Count > 0)
            {
                FillRow(mModAvailRows[0]);
            }
            else
            {
                Modality.MODALITY_AVAILABLE_EXCEPTIONRow newRow = mDsModality.MODALITY_AVAILABLE_EXCEPTION.NewMODALITY_AVAILABLE_EXCEPTIONRow();
                FillRow(newRow);
                newRow.EXCEPTION_CREATED_DATE = DateTime.Now;
                newRow.EXCEPTION_CREATED_PERSON_KEY = UserContext.getInstance().userPersonKey;
                mModAvailRows.Clear();
                mModAvailRows.Add(newRow);
            }
            // ShowDialog returns this result to the caller.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
