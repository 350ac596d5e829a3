/*
 * Dialog that edits only the scheduling group of a SchedulingSettingsState and previews the
 * modalities the chosen group would offer. The combo and list are loaded when State is assigned
 * and again when the dialog is shown. Each change of the combo recomputes the preview on a scratch
 * state, so the real state is untouched until OK. Apply writes the new group, recomputes the
 * state's valid modalities and sets Reload only when the group actually differs; Cancel changes
 * nothing.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar
{
    /// <summary>
    /// Lets the user change the scheduling group of a screen's scheduling settings and shows the
    /// modalities it then offers. Reload tells the screen that its data must be read again.
    /// </summary>
    public class SchedulingSettingsForm : Form
    {
        private readonly ComboBox mGroups = new ComboBox();
        private readonly Label mGroupLabel = new Label();
        private readonly ListBox mModalities = new ListBox();
        private SchedulingSettingsState mState;

        public SchedulingSettingsForm()
        {
            Text = "Scheduling Settings";
            ClientSize = new Size(340, 300);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            mGroupLabel.Text = "Scheduling group:";
            mGroupLabel.Location = new Point(8, 12);
            mGroupLabel.AutoSize = true;
            mGroups.DropDownStyle = ComboBoxStyle.DropDownList;
            mGroups.Location = new Point(120, 8);
            mGroups.Width = 210;
            // Also fires while LoadGroups binds the data source, before the state's group is
            // selected.
            mGroups.SelectedIndexChanged += delegate { ShowModalities(); };
            mModalities.Location = new Point(8, 40);
            mModalities.Size = new Size(322, 216);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(174, 266) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(255, 266) };
            // Runs before the form closes, because the button's DialogResult closes it only after
            // Click is handled.
            ok.Click += delegate { Apply(); };
            Controls.AddRange(new Control[] { mGroupLabel, mGroups, mModalities, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>True after OK changed the scheduling group.</summary>
        public bool Reload { get; private set; }

        public SchedulingSettingsState State
        {
            get { return mState; }
            // Loads the combo at once so the dialog is ready before it is shown; OnShown loads it
            // again.
            set
            {
                mState = value;
                LoadGroups();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Reset on every showing, so a value left from an earlier OK does not carry over.
            Reload = false;
            LoadGroups();
        }

        private void LoadGroups()
        {
            if (mState == null)
            {
                return;
            }
            // These flags only hide controls; the group list is still loaded and Apply still
            // works.
            mGroupLabel.Visible = mGroups.Visible = !mState.HideModalitySchedulingGroupDropdown;
            mModalities.Visible = !mState.HideModalityOrganizationFilterTree;
            DataSet groups = RISDataStore.getInstance().getLookupTable("ModalityScheduleGroup") as DataSet;
            if (groups == null || !groups.Tables.Contains("MODALITY_SCHEDULE_GROUP"))
            {
                return;
            }
            DataTable table = groups.Tables["MODALITY_SCHEDULE_GROUP"];
            // Shows DESCRIPTION when that column exists, else the raw key.
            mGroups.DisplayMember = table.Columns.Contains("DESCRIPTION") ? "DESCRIPTION" : "MODALITY_SCHEDULE_GROUP_KEY";
            mGroups.ValueMember = "MODALITY_SCHEDULE_GROUP_KEY";
            mGroups.DataSource = new DataView(table);
            mGroups.SelectedValue = mState.ModalityScheduleGroupKey;
            // Called directly because selecting the group that is already selected raises no
            // SelectedIndexChanged.
            ShowModalities();
        }

        private void ShowModalities()
        {
            // SelectedValue is not a decimal during binding or when the key column has another
            // type; the list then keeps its old items.
            if (mState == null || mGroups.SelectedValue == null || !(mGroups.SelectedValue is decimal))
            {
                return;
            }
            // A scratch state; setting its group updates no label, since its SchedulingStateLabel
            // is null.
            SchedulingSettingsState preview = new SchedulingSettingsState();
            preview.ModalityScheduleGroupKey = (decimal)mGroups.SelectedValue;
            preview.FilterMode = mState.FilterMode;
            // The list object is shared with mState, not copied; ComputeListOfValidModalities only
            // reads it.
            preview.SelectedStudies = mState.SelectedStudies;
            preview.OrgStructureKey = mState.OrgStructureKey;
            preview.ComputeListOfValidModalities();
            DataSet modality = RISDataStore.getInstance().getLookupTable("Modality") as DataSet;
            mModalities.Items.Clear();
            foreach (decimal key in preview.ValidModalities)
            {
                DataRow row = modality == null || !modality.Tables.Contains("MODALITY") ? null : modality.Tables["MODALITY"].Select("MODALITY_KEY = " + key).FirstOrDefault();
                // Falls back to the key text when the row or the DESCRIPTION column is missing.
                mModalities.Items.Add(row != null && row.Table.Columns.Contains("DESCRIPTION") ? Convert.ToString(row["DESCRIPTION"]) : key.ToString());
            }
        }

        private void Apply()
        {
            // Choosing the group already in use leaves Reload false, so the screen is not
            // reloaded.
            if (mState != null && mGroups.SelectedValue is decimal && (decimal)mGroups.SelectedValue != mState.ModalityScheduleGroupKey)
            {
                // The setter also rewrites the state's label.
                mState.ModalityScheduleGroupKey = (decimal)mGroups.SelectedValue;
                mState.ComputeListOfValidModalities();
                Reload = true;
            }
        }
    }
}
