/*
 * Keeps the scheduling lookups in static fields shared by every picker, and lets the user tick
 * studies (SPS codes) in a filtered checkbox list. User ticks, SelectRPAndSPSCode and SetSPSDetail
 * all edit one private table of {RP code, SPS code} rows. FillStudies rebuilds the list from the
 * SPS code lookup and that table, and GetSPSDetail turns the table's current rows into a new
 * SPSDetail. Every change to the selection goes through FireSelectionChanged, which rebuilds that
 * SPSDetail and raises SelectionChanged. FillStudies loads the lookups itself if they are still
 * null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.ProcedureCodePicker;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker
{
    /// <summary>
    /// Picks the studies (procedure codes) of a new or changed study, and keeps the scheduling
    /// lookups (procedure codes, resource schedules, schedule templates, resource availability
    /// exceptions) that the scheduling screens share. The chosen studies come back as an
    /// SPSDetail (one requested procedure and one step per study).
    /// </summary>
    public class ProcedureCodePickerCtr : UserControl
    {
        #region Shared scheduling lookups

        /// <summary>
        /// Static, so every picker reads the same lookup instances; they stay null until
        /// LookupTables_Load runs.
        /// </summary>
        public static SPSCodes mSpCodes = null;
        public static ResourceSchedule mResourceSchedule = null;
        public static ScheduleTemplate mScheduleTemplate = null;
        public static ResourceAvailableException mResourceAvailabilityException = null;

        /// <summary>
        /// Raised when the scheduling lookups were reloaded with different contents, so that
        /// the schedulers can tell the user.
        /// </summary>
        public static event EventHandler OnNotifyScheduler;

        /// <summary>
        /// Loads the shared scheduling lookups (done once at start).
        /// </summary>
        public static void LookupTables_Load()
        {
            // Each lookup is fetched by the DataSetName of a throwaway new instance of its typed
            // set, and the returned object replaces the shared field outright.
            mSpCodes = (SPSCodes)RISDataStore.getInstance().getLookupTable(new SPSCodes().DataSetName);
            mResourceSchedule = (ResourceSchedule)RISDataStore.getInstance().getLookupTable(new ResourceSchedule().DataSetName);
            mScheduleTemplate = (ScheduleTemplate)RISDataStore.getInstance().getLookupTable(new ScheduleTemplate().DataSetName);
            mResourceAvailabilityException = (ResourceAvailableException)RISDataStore.getInstance().getLookupTable(new ResourceAvailableException().DataSetName);
        }

        /// <summary>
        /// Reloads the shared lookups; when a scheduler had them loaded and they changed, the
        /// schedulers are notified.
        /// </summary>
        public static void ReloadLookupsIfNeeded()
        {
            // A change is detected only by reference, so if the store hands back the same
            // instances nothing is raised. Schedulers are notified only when the lookups were
            // already loaded before this call, so the first load never fires OnNotifyScheduler.
            bool wasLoaded = mSpCodes != null;
            object spCodes = mSpCodes, schedules = mResourceSchedule, templates = mScheduleTemplate, exceptions = mResourceAvailabilityException;
            LookupTables_Load();
            bool changed = !ReferenceEquals(spCodes, mSpCodes) || !ReferenceEquals(schedules, mResourceSchedule)
                || !ReferenceEquals(templates, mScheduleTemplate) || !ReferenceEquals(exceptions, mResourceAvailabilityException);
            if (wasLoaded && changed && OnNotifyScheduler != null)
            {
                OnNotifyScheduler(null, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// Raised (with the picker's InternalPickerData as sender) whenever the chosen studies change.
        /// </summary>
        public event EventHandler SelectionChanged;

        public ListView lstStudies;
        private TextBox txtFilter;
        private Label lblFilter;

        public bool mIsChangeStudyMode = false;
        public bool mEnableMultiStudy = true;

        /// <summary>
        /// One row per chosen study; rows loaded by SetSPSDetail are accepted, so removing them
        /// leaves Deleted rows behind, which is why reads filter on CurrentRows.
        /// </summary>
        private DataTable mOrderSelection;
        private InternalPickerData mPickerData;
        /// <summary>
        /// -1 means no modality, and GetSPSDetail then leaves MODALITY_KEY unset.
        /// </summary>
        private decimal mModalityKey = -1;
        /// <summary>
        /// decimal.MinValue means no default RP code; it is still stored in new selection rows and
        /// resolved later through RPCodeOf.
        /// </summary>
        private decimal mDefaultRP = decimal.MinValue;
        /// <summary>
        /// True while the list is rebuilt or checks are changed by code, so lstStudies_ItemChecked
        /// ignores those events.
        /// </summary>
        private bool mFilling = false;

        public ProcedureCodePickerCtr()
        {
            mOrderSelection = new DataTable("ORDER_SELECTION");
            mOrderSelection.Columns.Add("RP_CODE_KEY", typeof(decimal));
            mOrderSelection.Columns.Add("SPS_CODE_KEY", typeof(decimal));
            mPickerData = new InternalPickerData(mOrderSelection);
            InitializeComponent();
        }

        #region Designer properties

        public bool HideSeriesButtons { get; set; }
        public SystemConfiguration.ProcedureCodeLevel ProcedureLevel { get; set; }
        public decimal? ProtocolOrgStructure { get; set; }
        public SchedulingSettingsState SchedulingSettingsState { get; set; }
        public string SearchPanel { get; set; }
        public decimal SeriesSelection { get; set; }
        public List<decimal> StudyKeysToDelete { get; set; }
        public bool UseActiveStudyForProcedure { get; set; }

        #endregion

        #region Public API

        /// <summary>
        /// The studies are made for this modality (the step's MODALITY_KEY).
        /// </summary>
        public void LimitToModality(decimal aModalityKey)
        {
            mModalityKey = aModalityKey;
            FillStudies();
        }

        /// <summary>
        /// Only one study may be chosen; it replaces the study being changed.
        /// </summary>
        public void SetChangeStudyMode()
        {
            mIsChangeStudyMode = true;
            mEnableMultiStudy = false;
        }

        /// <summary>
        /// Starts from the studies of an existing SPSDetail.
        /// </summary>
        public void SetSPSDetail(SPSDetail aSPSDetail)
        {
            // Clear removes rows outright instead of marking them Deleted, so the old selection is
            // fully replaced; a null detail leaves it empty.
            mOrderSelection.Clear();
            if (aSPSDetail != null)
            {
                foreach (DataRow sps in aSPSDetail.SPS.Rows)
                {
                    if (sps.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    decimal rp = decimal.MinValue;
                    // The parent requested procedure is found by primary key; with no
                    // REQUESTED_PROCEDURE_ID, no parent or no parent RP code, the row keeps
                    // decimal.MinValue and GetSPSDetail resolves the RP code later.
                    DataRow parent = sps.Table.Columns.Contains("REQUESTED_PROCEDURE_ID") && !sps.IsNull("REQUESTED_PROCEDURE_ID")
                        ? aSPSDetail.REQUESTED_PROCEDURE.Rows.Find(sps["REQUESTED_PROCEDURE_ID"]) : null;
                    if (parent != null && !parent.IsNull("RP_CODE_KEY"))
                    {
                        rp = (decimal)parent["RP_CODE_KEY"];
                    }
                    mOrderSelection.Rows.Add(rp, sps["SPS_CODE_KEY"]);
                }
                // Accepting marks the loaded rows Unchanged, so unticking them later marks them
                // Deleted instead of removing them.
                mOrderSelection.AcceptChanges();
            }
            FillStudies();
        }

        /// <summary>
        /// Chooses the study aSPSCode (and remembers aRPCode as its requested procedure).
        /// </summary>
        public void SelectRPAndSPSCode(decimal aRPCode, decimal aSPSCode, decimal aSeries)
        {
            // Both decimal.MinValue and -1 mean no value; a real RP code becomes the default for
            // this study and every later one.
            if (aRPCode != decimal.MinValue && aRPCode != -1)
            {
                mDefaultRP = aRPCode;
            }
            if (aSPSCode == decimal.MinValue || aSPSCode == -1)
            {
                return;
            }
            if (!mEnableMultiStudy)
            {
                mOrderSelection.Clear();
            }
            // A study already chosen is not added twice: selecting SPS code 5 twice leaves one
            // row, though the list is still refilled and SelectionChanged raised.
            if (mOrderSelection.Select("SPS_CODE_KEY = " + aSPSCode).Length == 0)
            {
                mOrderSelection.Rows.Add(mDefaultRP, aSPSCode);
            }
            FillStudies();
            FireSelectionChanged();
        }

        /// <summary>
        /// Reloads the list and chooses the study given as {RP code, SPS code, ...}.
        /// </summary>
        public void Refresh(object[] aSelection, object aSeries)
        {
            LookupTables_Load();
            // Index 0 is the RP code (null means none) and index 1 the SPS code; a shorter array
            // or a null SPS code only refills the list.
            if (aSelection != null && aSelection.Length > 1 && aSelection[1] != null)
            {
                SelectRPAndSPSCode(aSelection[0] == null ? decimal.MinValue : Convert.ToDecimal(aSelection[0]), Convert.ToDecimal(aSelection[1]), decimal.MinValue);
            }
            else
            {
                FillStudies();
            }
        }

        /// <summary>
        /// The chosen studies as new requested procedures and steps (negative temporary keys).
        /// </summary>
        public SPSDetail GetSPSDetail(bool aNewStudies)
        {
            SPSDetail detail = new SPSDetail();
            // Temporary keys count down from -1, so two chosen studies get keys -1 and -2, each
            // step pointing at the requested procedure with the same key.
            decimal nextKey = -1;
            foreach (DataRow selected in mOrderSelection.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows))
            {
                decimal spsCode = (decimal)selected["SPS_CODE_KEY"];
                DataRow rp = detail.REQUESTED_PROCEDURE.NewRow();
                rp["REQUESTED_PROCEDURE_ID"] = nextKey;
                // Resolution order is the row's own RP code, then RPCodeOf; when both give
                // decimal.MinValue, RP_CODE_KEY stays unset.
                decimal rpCode = selected.IsNull("RP_CODE_KEY") ? decimal.MinValue : (decimal)selected["RP_CODE_KEY"];
                if (rpCode == decimal.MinValue)
                {
                    rpCode = RPCodeOf(spsCode);
                }
                if (rpCode != decimal.MinValue)
                {
                    rp["RP_CODE_KEY"] = rpCode;
                }
                detail.REQUESTED_PROCEDURE.Rows.Add(rp);

                DataRow sps = detail.SPS.NewRow();
                sps["SPS_ID"] = nextKey;
                sps["REQUESTED_PROCEDURE_ID"] = nextKey;
                sps["SPS_CODE_KEY"] = spsCode;
                if (mModalityKey != -1)
                {
                    sps["MODALITY_KEY"] = mModalityKey;
                }
                detail.SPS.Rows.Add(sps);
                nextKey--;
            }
            // With aNewStudies the rows stay Added; otherwise they are accepted and come back
            // Unchanged.
            if (!aNewStudies)
            {
                detail.AcceptChanges();
            }
            return detail;
        }

        #endregion

        #region Internals

        private decimal RPCodeOf(decimal aSPSCode)
        {
            // The default RP code wins over the code's own RP code, so once SelectRPAndSPSCode got
            // an RP code every study falls back to it.
            if (mDefaultRP != decimal.MinValue)
            {
                return mDefaultRP;
            }
            // The RP_CODE_KEY column is optional; Rows.Find looks the code up by the table's
            // primary key.
            if (mSpCodes != null && mSpCodes.SPS_CODE.Columns.Contains("RP_CODE_KEY"))
            {
                DataRow code = mSpCodes.SPS_CODE.Rows.Find(aSPSCode);
                if (code != null && !code.IsNull("RP_CODE_KEY"))
                {
                    return (decimal)code["RP_CODE_KEY"];
                }
            }
            return decimal.MinValue;
        }

        private void FillStudies()
        {
            if (mSpCodes == null)
            {
                if (r2Common.Utils.DesignTime.Check)
                {
                    return;
                }
                LookupTables_Load();
            }
            // Setting Checked on new items raises ItemChecked, which mFilling makes the handler
            // ignore.
            mFilling = true;
            lstStudies.BeginUpdate();
            try
            {
                lstStudies.Items.Clear();
                string filter = txtFilter.Text.Trim();
                foreach (SPSCodes.SPS_CODERow code in mSpCodes.SPS_CODE.Rows)
                {
                    // Chosen studies are always listed, even when inactive or filtered out, so
                    // they can still be unticked.
                    bool chosen = mOrderSelection.Select("SPS_CODE_KEY = " + code.SPS_CODE_KEY, string.Empty, DataViewRowState.CurrentRows).Length > 0;
                    // A study counts as active unless ACTIVE is exactly "N"; a null ACTIVE counts
                    // as active.
                    bool active = code.IsNull(mSpCodes.SPS_CODE.ACTIVEColumn) || code[mSpCodes.SPS_CODE.ACTIVEColumn].ToString() != "N";
                    string description = code.IsNull(mSpCodes.SPS_CODE.DESCRIPTIONColumn) ? string.Empty : code.DESCRIPTION;
                    string text = code.IsNull(mSpCodes.SPS_CODE.CODEColumn) ? string.Empty : code.CODE;
                    // The filter is a case-insensitive substring of the code or the description:
                    // filter "chest" keeps a study described as "Chest PA". An empty filter keeps
                    // every active study.
                    if (!chosen && (!active || (filter.Length > 0 && description.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) < 0
                        && text.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) < 0)))
                    {
                        continue;
                    }
                    ListViewItem item = new ListViewItem(new string[] { text, description }) { Tag = code.SPS_CODE_KEY, Checked = chosen };
                    lstStudies.Items.Add(item);
                }
            }
            finally
            {
                // Runs even if filling throws, so mFilling never stays set and later ticks are not
                // silently ignored.
                lstStudies.EndUpdate();
                mFilling = false;
            }
        }

        private void lstStudies_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (mFilling)
            {
                return;
            }
            decimal code = (decimal)e.Item.Tag;
            if (e.Item.Checked)
            {
                // In single-study mode the other items are unticked under mFilling so their events
                // are ignored, then every current selection row is deleted before the new one is
                // added.
                if (!mEnableMultiStudy)
                {
                    mFilling = true;
                    foreach (ListViewItem other in lstStudies.Items)
                    {
                        if (other != e.Item)
                        {
                            other.Checked = false;
                        }
                    }
                    mFilling = false;
                    foreach (DataRow row in mOrderSelection.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows))
                    {
                        row.Delete();
                    }
                }
                // The new row takes the current default RP code, which may be decimal.MinValue.
                mOrderSelection.Rows.Add(mDefaultRP, code);
            }
            else
            {
                // Accepted rows become Deleted and added rows are removed.
                foreach (DataRow row in mOrderSelection.Select("SPS_CODE_KEY = " + code, string.Empty, DataViewRowState.CurrentRows))
                {
                    row.Delete();
                }
            }
            FireSelectionChanged();
        }

        private void FireSelectionChanged()
        {
            // Built with aNewStudies true, so subscribers see the studies as Added rows; the
            // sender is mPickerData, not the control.
            mPickerData.SPSDetail = GetSPSDetail(true);
            if (SelectionChanged != null)
            {
                SelectionChanged(mPickerData, EventArgs.Empty);
            }
        }

        private void InitializeComponent()
        {
            lblFilter = new Label { Text = GUIIntercept.ApplyTranslation("Find study"), AutoSize = true, Location = new Point(6, 9) };
            txtFilter = new TextBox { Name = "txtFilter", Location = new Point(90, 6), Width = 250 };
            lstStudies = new ListView
            {
                Name = "lstStudies",
                View = View.Details,
                CheckBoxes = true,
                FullRowSelect = true,
                HideSelection = false,
                Location = new Point(6, 34),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            lstStudies.Columns.Add(GUIIntercept.ApplyTranslation("Code"), 120);
            lstStudies.Columns.Add(GUIIntercept.ApplyTranslation("Study"), 400);
            lstStudies.ItemChecked += lstStudies_ItemChecked;
            txtFilter.TextChanged += delegate { FillStudies(); };

            Controls.Add(lblFilter);
            Controls.Add(txtFilter);
            Controls.Add(lstStudies);
            Name = "ProcedureCodePickerCtr";
            Size = new Size(600, 400);
            lstStudies.Size = new Size(Width - 12, Height - 40);
        }

        #endregion
    }
}
