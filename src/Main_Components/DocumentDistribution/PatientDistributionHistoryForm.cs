/*
 * Shows a patient's document distribution history in a paged grid, with three radio buttons to
 * pick the document type and a checkbox to show all of the patient's distributions. The form does
 * not load data itself: when the type or the checkbox changes to a new value it raises
 * RefreshMethodRequired, and the grid fetches rows through the RefreshMethod delegate. The fields
 * mSelectedDistributionHistoryType and mShowAllPatientHistory mirror the radio buttons and
 * checkbox, and handlers compare them with the controls so a refresh is requested only on a real
 * change. Control handlers are registered at the end of the constructor and unregistered in
 * FormClosing, which then raises FormIsClosed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Lib.util;
using Infragistics.Win.UltraWinGrid;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution
{
    public partial class PatientDistributionHistoryForm : RISForm
    {
        /// <summary>
        /// Created in the constructor and docked into the upper splitter panel; the paging
        /// properties below delegate to it.
        /// </summary>
        PagedUltraGrid mPagedGrid;
        /// <summary>
        /// Holds one of the codes "DR", "PL" or "OR" that match the three radio buttons.
        /// </summary>
        string mSelectedDistributionHistoryType = string.Empty;
        /// <summary>
        /// Lets cbxShowAll_CheckedChanged tell whether the checkbox value actually differs from the
        /// last known state.
        /// </summary>
        bool mShowAllPatientHistory;
        RISContext mContext;

        /// <summary>
        /// Raised only when the user changes the distribution type or show-all flag to a new value;
        /// subscribers read DistributionHistoryType and ShowAllPatientHistory to decide what to
        /// reload.
        /// </summary>
        public event EventHandler RefreshMethodRequired;
        public event EventHandler GridPageChanged;
        /// <summary>
        /// Raised from FormClosing after every control handler has been unregistered.
        /// </summary>
        public event EventHandler FormIsClosed;

        #region Public Properties

        public Int32 PageNumber
        {
            get { return mPagedGrid.PageNumber; }
        }

        public bool ShowAllPatientHistory
        {
            get { return mShowAllPatientHistory; }
            // The field is set before Checked, so the CheckedChanged handler finds them equal and
            // raises no RefreshMethodRequired for a programmatic change.
            set
            {
                mShowAllPatientHistory = value;
                cbxShowAll.Checked = value;
            }
        }

        public Func<List<PagedFilter>, List<PagedSort>, GridDataContainer> RefreshMethod
        {
            get { return mPagedGrid.RefreshMethod; }
            set { mPagedGrid.RefreshMethod = value; }
        }

        public PagedDataContainer PagedDataSource
        {
            // The cast throws InvalidCastException if the grid's source is not a
            // PagedDataContainer.
            get { return (PagedDataContainer)mPagedGrid.GridDataSource; }
            set { mPagedGrid.GridDataSource = value; }
        }

        public List<String> PrimaryColumn
        {
            get { return mPagedGrid.FirstBandPrimaryKeyColumnNames; }
            set { mPagedGrid.FirstBandPrimaryKeyColumnNames = value; }
        }

        public string DistributionHistoryType
        {
            get { return mSelectedDistributionHistoryType; }
            // Same ordering as ShowAllPatientHistory: the handler sees the previous value already
            // equal to the saved one, so no refresh is raised.
            set
            {
                mSelectedDistributionHistoryType = value;
                SetDistributionTypeRadioButton(value);
            }
        }

        public RISContext Context
        {
            get { return mContext; }
        }

        #endregion

        #region Constructors and Destructors

        public PatientDistributionHistoryForm(RISContext context, string patientName, string historyDistributionType, bool showAllPatientDistributedDocuments)
        {
            InitializeComponent();
            mPagedGrid = new PagedUltraGrid();
            mPagedGrid.DisplayDateAndTime = true;

            // Panel2 is fixed and holds the output box, so resizing the form grows the grid.
            spltGrid.Panel1.Controls.Add(mPagedGrid);

            mPagedGrid.Dock = DockStyle.Fill;
            mPagedGrid.SelectTypeRow = SelectType.Extended;
            mPagedGrid.FitStyle = AutoFitStyle.ExtendLastColumn;

            this.BackColor = ColourManager.getInstance().BackColour;
            stbStatusBar.BackColor = ColourManager.getInstance().BackColour;

            if (UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                RightToLeft = RightToLeft.Yes;
                RightToLeftLayout = true;
            }

            // For a patient named Smith the title becomes the translated caption, then ": Smith".
            Text = string.Format("{0}: {1}", GUIIntercept.ApplyTranslation(Text), patientName);

            rdbDiagnosticReports.Text = GUIIntercept.ApplyTranslation(rdbDiagnosticReports.Text);
            rdbPatientLetters.Text = GUIIntercept.ApplyTranslation(rdbPatientLetters.Text);
            rdbOrderRequisitions.Text = GUIIntercept.ApplyTranslation(rdbOrderRequisitions.Text);
            cbxShowAll.Text = GUIIntercept.ApplyTranslation(cbxShowAll.Text);
            btnClose.Text = GUIIntercept.ApplyTranslation(btnClose.Text);
            grbOutput.Text = GUIIntercept.ApplyTranslation(grbOutput.Text);

            // The checkbox and radio button are set before the handlers are registered, so no
            // refresh or output clearing fires during construction.
            cbxShowAll.Checked = showAllPatientDistributedDocuments;
            mShowAllPatientHistory = showAllPatientDistributedDocuments;
            SetDistributionTypeRadioButton(historyDistributionType);

            EventHelper.RegisterEvent(mPagedGrid, "AfterSelectChange", new PagedUltraGrid.PagedUltraGridAfterSelectChangeEventHandler(mPagedGrid_AfterSelectChange));

            EventHelper.RegisterEvent(mPagedGrid, "PageChanged", new EventHandler(mPagedGrid_PageChanged));
            EventHelper.RegisterEvent(mPagedGrid, "AfterGridRefreshed", new EventHandler(mPagedGrid_AfterGridRefreshed));
            EventHelper.RegisterEvent(cbxShowAll, "CheckedChanged", new EventHandler(cbxShowAll_CheckedChanged));
            EventHelper.RegisterEvent(rdbDiagnosticReports, "CheckedChanged", new EventHandler(rdbDistributionType_CheckedChanged));
            EventHelper.RegisterEvent(rdbOrderRequisitions, "CheckedChanged", new EventHandler(rdbDistributionType_CheckedChanged));
            EventHelper.RegisterEvent(rdbPatientLetters, "CheckedChanged", new EventHandler(rdbDistributionType_CheckedChanged));
            // Assigned explicitly because the radio change above happened before its handler
            // existed, so nothing else updated the field.
            mSelectedDistributionHistoryType = historyDistributionType;

            mContext = context;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Passes the data delegate, column formats and first-band key columns straight to the
        /// grid.
        /// </summary>
        public void InitGrid(Func<List<PagedFilter>, List<PagedSort>, GridDataContainer> fncDataRefreshMethod,
                             List<ColumnDisplayFormat> arrColumnsFormat, List<String> lstFirstBandPrimaryKeyColumnName)
        {
            mPagedGrid.InitializeGrid(fncDataRefreshMethod, arrColumnsFormat, lstFirstBandPrimaryKeyColumnName);
        }

        #endregion

        #region Internal methods and event handlers

        private void mPagedGrid_PageChanged(object sender, System.EventArgs e)
        {
            HandleGridPageChange(e);
        }

        private void mPagedGrid_AfterSelectChange(object sender, PagedUltraGridAfterSelectChangeEventArgs e)
        {
            SetOutput();
            SetStatusBar();
        }

        /// <summary>
        /// Shows the Output cell of the first selected row; with no selection, no Output column or
        /// a null value, the previous text stays.
        /// </summary>
        private void SetOutput()
        {
            if (mPagedGrid.Selected.Rows.Count > 0 && mPagedGrid.Selected.Rows[0].Cells.Exists("Output") && mPagedGrid.Selected.Rows[0].Cells["Output"].Value != null)
            {
                txtOutput.Text = mPagedGrid.Selected.Rows[0].Cells["Output"].Value.ToString();
            }
        }

        private void SetStatusBar()
        {
            // Refresh repaints the strip immediately rather than waiting for the next paint cycle.
            toolStripStatusLabel.Text = mPagedGrid.GetRowCountForStatusBar();
            stbStatusBar.Refresh();
        }

        private void mPagedGrid_AfterGridRefreshed(object sender, System.EventArgs e)
        {
            SetStatusBar();
        }

        /// <summary>
        /// Switching buttons raises CheckedChanged on both the unchecked and the checked button;
        /// only the checked one acts, so one switch gives one refresh. Example: DR to PL ignores
        /// the DR event, then sees previous "DR", saved "PL", and raises the refresh.
        /// </summary>
        private void rdbDistributionType_CheckedChanged(object sender, System.EventArgs e)
        {
            var currentRadioButton = (RadioButton)sender;
            if (currentRadioButton.Checked)
            {
                string previousSelectedDistributionHistoryType = mSelectedDistributionHistoryType;
                SaveSelectedDistributionHistoryType();
                if (previousSelectedDistributionHistoryType != mSelectedDistributionHistoryType)
                {
                    HandleRefreshMethodRequired(e);
                }
                // The output came from a row of the old list, so it is cleared whether or not a
                // refresh was raised.
                txtOutput.Text = "";
            }
        }

        private void cbxShowAll_CheckedChanged(object sender, System.EventArgs e)
        {
            // Equal values mean the change came from the ShowAllPatientHistory setter, which
            // already updated the field.
            if (mShowAllPatientHistory != cbxShowAll.Checked)
            {
                mShowAllPatientHistory = cbxShowAll.Checked;
                HandleRefreshMethodRequired(e);
            }
            // Cleared on every checkbox change because the grid is expected to reload.
            txtOutput.Text = "";
        }

        #endregion

        #region Event Invocators

        private void HandleGridPageChange(EventArgs e)
        {
            if (GridPageChanged != null) GridPageChanged(this, e);
        }

        private void HandleRefreshMethodRequired(EventArgs e)
        {
            if (RefreshMethodRequired != null) RefreshMethodRequired(this, e);
        }

        /// <summary>
        /// If no radio button is checked the field keeps its previous value.
        /// </summary>
        private void SaveSelectedDistributionHistoryType()
        {
            if (rdbDiagnosticReports.Checked)
            {
                mSelectedDistributionHistoryType = "DR";
            }
            else if (rdbPatientLetters.Checked)
            {
                mSelectedDistributionHistoryType = "PL";
            }
            else if (rdbOrderRequisitions.Checked)
            {
                mSelectedDistributionHistoryType = "OR";
            }
        }

        #endregion

        /// <summary>
        /// Handlers are removed before FormIsClosed is raised, so subscribers reacting to closure
        /// cannot trigger grid or control handlers on this form.
        /// </summary>
        private void PatientDistributionHistoryForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            EventHelper.UnRegisterEvent(mPagedGrid, "AfterSelectChange", new PagedUltraGrid.PagedUltraGridAfterSelectChangeEventHandler(mPagedGrid_AfterSelectChange));

            EventHelper.UnRegisterEvent(mPagedGrid, "PageChanged", new EventHandler(mPagedGrid_PageChanged));
            EventHelper.UnRegisterEvent(mPagedGrid, "AfterGridRefreshed", new EventHandler(mPagedGrid_AfterGridRefreshed));
            EventHelper.UnRegisterEvent(cbxShowAll, "CheckedChanged", new EventHandler(cbxShowAll_CheckedChanged));
            EventHelper.UnRegisterEvent(rdbDiagnosticReports, "CheckedChanged", new EventHandler(rdbDistributionType_CheckedChanged));
            EventHelper.UnRegisterEvent(rdbOrderRequisitions, "CheckedChanged", new EventHandler(rdbDistributionType_CheckedChanged));
            EventHelper.UnRegisterEvent(rdbPatientLetters, "CheckedChanged", new EventHandler(rdbDistributionType_CheckedChanged));
            // The FormClosingEventArgs is passed through as the event args.
            if (FormIsClosed != null) FormIsClosed(this, e);
        }

        /// <summary>
        /// A null or unknown code matches no case and leaves the radio buttons as they are.
        /// </summary>
        private void SetDistributionTypeRadioButton(string historyDistributionType)
        {
            switch (historyDistributionType)
            {
                case "DR":
                    rdbDiagnosticReports.Checked = true;
                    break;
                case "PL":
                    rdbPatientLetters.Checked = true;
                    break;
                case "OR":
                    rdbOrderRequisitions.Checked = true;
                    break;
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, which runs the unregistering above.
            Close();
        }
    }
}
