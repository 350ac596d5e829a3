/*
 * Shows a Link Manager window: a patient summary on top, a paged grid of link candidates with a
 * "Linked" checkbox column, Save and Cancel buttons, and an optional patient history pane below.
 * The owner supplies rows through InitGrid and DataSource, sets DataPrimaryKeyColumn and
 * ShowmColumns, and listens to GridCellChecked, SaveClicked and AfterGridRefreshed; Save only
 * raises SaveClicked and stores nothing itself. Checkbox states are kept in dctLinkedCol, keyed by
 * each row's primary-key text, so they can be put back onto the grid after its rows are replaced.
 * Size comes from user preferences in the constructor, location in Load, and both are written back
 * on closing.
 */
using System;
using System.Collections.Generic;
using Velneto.LandeTor.Lib.util;
using System.Windows.Forms;
using System.Drawing;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.Base;
using Infragistics.Win;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using System.Linq;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

namespace Velneto.LandeTor.UI.Main_Components.LinkStudies
{
    /// <summary>
    /// Renders a window for linking studies.
    /// </summary>
    public class LinkForm : ContextAwareForm
    {
        #region Members

        private decimal dPatientKey = -1;
        /// <summary>
        /// Copied from CurrentContext in Load, so they stay -1 until the form loads.
        /// CheckLinkedToCurrent treats a decLinkedID of 0 or -1 as no link group, and
        /// MarkCurrentStudy compares decPrimaryKeyValue with each row's key cell.
        /// </summary>
        private decimal decLinkedID = -1;
        private decimal decPrimaryKeyValue = -1;

        /// <summary>
        /// Name of the column whose cell text identifies a candidate; dctLinkedCol keys and every
        /// row lookup use it, so the owner must set it before calling the lookup methods.
        /// </summary>
        private string strDataPrimaryKeyColumn = string.Empty;

        /// <summary>
        /// Defines a set of data to be used for grid candidates.
        /// </summary>
        GridDataContainer dsCandidatesData = new GridDataContainer();

        /// <summary>
        /// Defines a Kay/Value pair of shown columns and their width.
        /// </summary>
        Dictionary<string, int> dctShownColumns = new Dictionary<string, int>();

        /// <summary>
        /// Displays the summary of the current patient.
        /// </summary>
        private PatientSummary psPatientData = new PatientSummary();
        /// <summary>
        /// Linked state per candidate, keyed by primary-key text. UpdateLinkedColState copies grid
        /// checkboxes into it and UpdateLinkedCol copies it back onto the grid when DataSource is
        /// replaced.
        /// </summary>
        private Dictionary<string, bool> dctLinkedCol = new Dictionary<string, bool>();
        /// <summary>
        /// When false, Load collapses the history pane and FormClosing puts the saved height back
        /// so the shrunken height is not stored.
        /// </summary>
        private bool bLoadPatientHistory = true;
        /// <summary>
        /// Used only inside CellChecked to find and reselect the row and restore the scroll after
        /// subscribers run; reset to empty and 0 at the end of each call.
        /// </summary>
        private string strActiveRowPrimaryKeyValue = string.Empty;
        private int nScrollLocation = 0;

        /// <summary>
        /// Built in the constructor rather than in InitializeComponent and placed in the lower
        /// panel of sptStudyData, sharing that panel with the no-results indicator.
        /// </summary>
        private Base.PagedUltraGrid ugLinkCandidates;
        private PatientHistory.PatientHistory phPatientHistoryWL;
        private System.Windows.Forms.SplitContainer sptAll;
        private System.Windows.Forms.SplitContainer sptButtons;
        private System.Windows.Forms.SplitContainer sptStudyData;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        public System.Windows.Forms.Panel pnl_NoResultsIndicator;
        private System.Windows.Forms.Label lbl_NoResultsIndicator;
        private System.Windows.Forms.Panel pblButtonsInner;
        private Infragistics.Win.Misc.UltraGroupBox ugbPatientSummary;

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Events

        /// <summary>
        /// Fires after the cell is checked/ unchecked
        /// </summary>
        public event ClickCellEventHandler GridCellChecked;

        /// <summary>
        /// Fires when save is clicked.
        /// </summary>
        public event EventHandler SaveClicked;

        /// <summary>
        /// Fires after grid has been refreshed
        /// </summary>
        public event EventHandler AfterGridRefreshed;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the primary key column of grid data
        /// </summary>
        public string DataPrimaryKeyColumn
        {
            get { return strDataPrimaryKeyColumn; }
            set { strDataPrimaryKeyColumn = value; }
        }

        /// <summary>
        /// Gets or sets a set of data to be used for grid candidates.
        /// </summary>
        public GridDataContainer DataSource
        {
            get { return dsCandidatesData; }
            set
            {
                // Grid gets the new rows first, then UpdateLinkedCol writes the stored checkbox
                // states onto any rows whose key is already known; rows with unknown keys keep
                // whatever the grid gives them.
                dsCandidatesData = value;
                ugLinkCandidates.GridDataSource = dsCandidatesData;
                UpdateLinkedCol();
            }
        }

        /// <summary>
        /// Gets or sets a list of columns to show in the grid.
        /// </summary>
        public Dictionary<string, int> ShowmColumns
        {
            // FormatColumns shows only columns whose key is in this dictionary, plus "Linked",
            // which it always shows.
            get { return dctShownColumns; }
            set { dctShownColumns = value; }
        }

        /// <summary>
        /// Gets the linked state of each candidate by its primary key value.
        /// </summary>
        public Dictionary<string, bool> LinkedColumnValues
        {
            // Returns the form's own dictionary, so changes made by a caller affect
            // IsMarkedAsLinked and later grid updates directly.
            get { return dctLinkedCol; }
        }

        /// <summary>
        /// Gets or sets if the form should load it's patient history data.
        /// </summary>
        public bool LoadPatientHistory
        {
            get { return bLoadPatientHistory; }
            set { bLoadPatientHistory = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public LinkForm()
            : base(true)
        {
            // Must run first: sptStudyData and ugbPatientSummary are created here and are used
            // just below.
            InitializeComponent();
            allowPatientIdentification = false;

            ugLinkCandidates = new PagedUltraGrid();
            ugLinkCandidates.Dock = DockStyle.Fill;
            sptStudyData.Panel2.Controls.Add(ugLinkCandidates);
            ugLinkCandidates.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;

            // Handlers are attached by event name through EventHelper; the same grid events drive
            // checkbox handling, refresh notification and column formatting.
            EventHelper.RegisterEvent(ugLinkCandidates, "ClickCell", new ClickCellEventHandler(this.ugLinkCandidates_ClickCell));
            EventHelper.RegisterEvent(ugLinkCandidates, "KeyUp", new KeyEventHandler(this.ugLinkCandidates_KeyUp));
            EventHelper.RegisterEvent(ugLinkCandidates, "AfterGridRefreshed", new EventHandler(this.ugLinkCandidates_AfterGridRefreshed));
            EventHelper.RegisterEvent(ugLinkCandidates, "AfterViewChanged", new EventHandler(this.ugLinkCandidates_AfterViewChanged));

            this.ugbPatientSummary.Controls.Add(this.psPatientData);
            this.psPatientData.Dock = DockStyle.Fill;

            // Only size is restored here; location is restored in Load, after a check that the
            // whole window fits on a screen.
            Height = UserPreferenceContainer.getInstance().LinkFormHeight;
            Width = UserPreferenceContainer.getInstance().LinkFormWidth;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Form load actions.
        /// </summary>
        /// <param name="sender">Object calling this</param>
        /// <param name="e">The type of event called</param>
        private void LinkForm_Load(object sender, System.EventArgs e)
        {
            Logger.Log(125511, "LinkForm_Load started");
            // Context values are read at load time, so anything set on CurrentContext after Load
            // is not seen by these fields.
            this.dPatientKey = this.CurrentContext.PatientPK;
            decLinkedID = this.CurrentContext.LinkedID;
            decPrimaryKeyValue = this.CurrentContext.SiteWorklistKey;
            ugbPatientSummary.Text = this.CurrentContext.PatientFullName;

            // The "Linked" column is added to band 0 only if missing, so a second load or a view
            // that already has it does not create a duplicate. It is a boolean checkbox placed at
            // visible position 1.
            if (!this.ugLinkCandidates.DisplayLayout.Bands[0].Columns.Exists("Linked"))
            {
                UltraGridColumn col = this.ugLinkCandidates.DisplayLayout.Bands[0].Columns.Add("Linked", "Linked");
                col.DataType = typeof(bool);
                col.CellActivation = Activation.AllowEdit;
                col.Header.VisiblePosition = 1;
                col.MaxWidth = 50;
                col.Style = ColumnStyle.CheckBox;
            }

            this.psPatientData.LoadContext(CurrentContext);
            this.psPatientData.Visible = true;
            this.psPatientData.Show();

            Logger.Log(125511, "LinkForm_Load load patient history");
            this.phPatientHistoryWL.ApplyPHContextOnMain = false;
            this.phPatientHistoryWL.baseWorkListControl.Controller.NavBarTag = "PatientMode";
            this.phPatientHistoryWL.ParentRISForm = this;
            this.phPatientHistoryWL.WorklistName = "PatientHistory";
            this.phPatientHistoryWL.baseWorkListControl.ShowContextMenu = false;

            // Shrinks the window to the bottom of the grid-and-buttons area and collapses the
            // history pane, leaving only the upper part visible.
            if (!bLoadPatientHistory)
            {
                this.Size = new Size(this.Width, this.sptButtons.Bottom);
                this.sptAll.SuspendLayout();
                sptAll.Panel2Collapsed = true;
                this.sptAll.ResumeLayout();
            }

            // Translates the captions of the window and the grid.
            this.Text = GUIIntercept.ApplyTranslation(this.Text);
            this.ugLinkCandidates.Text = GUIIntercept.ApplyTranslation(this.ugLinkCandidates.Text);

            if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                Logger.Log(125511, "LinkForm_Load handle right to left");
                this.psPatientData.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                this.ugbPatientSummary.Appearance.TextHAlign = Infragistics.Win.HAlign.Right;
                this.ugbPatientSummary.CaptionAlignment = Infragistics.Win.Misc.GroupBoxCaptionAlignment.Far;
            }

            // Saved location is used only if the form's full rectangle lies inside one screen's
            // working area; otherwise the window keeps its default position.
            if (FormIsInMonitorBounds(UserPreferenceContainer.getInstance().LinkFormLocationX, UserPreferenceContainer.getInstance().LinkFormLocationY, Width, Height))
            {
                Point location = new Point(UserPreferenceContainer.getInstance().LinkFormLocationX, UserPreferenceContainer.getInstance().LinkFormLocationY);
                Location = location;
            }

            // Gives the grid an initial selection, which CellChecked uses to remember and restore
            // the row after a check.
            if (this.ugLinkCandidates.Rows.Count > 0)
            {
                ugLinkCandidates.Rows[0].Selected = true;
            }

            ugLinkCandidates.Select();
            Logger.Log(125511, "LinkForm_Load ended");
        }
        /// <summary>
        /// Occurs when the row check is checked.
        /// </summary>
        /// <param name="sender">Object calling this</param>
        /// <param name="e">The type of event called</param>
        private void ugLinkCandidates_ClickCell(object sender, ClickCellEventArgs e)
        {
            // Acts only on the "Linked" column, and ignores header elements, the filter row and
            // rows set to NoEdit by DisableEnableRows.
            if (e.Cell.Column.Key == "Linked" && !IsHeader(e.Cell.GetUIElement()) && !e.Cell.Row.IsFilterRow && !(e.Cell.Row.Activation == Activation.NoEdit))
            {
                Logger.Log(125511, "ugLinkCandidates_ClickCell started, Linked column clicked");
                CellChecked(e);
            }
        }

        /// <summary>
        /// Occurs when a key is pressed.
        /// </summary>
        /// <param name="sender">Object calling this</param>
        /// <param name="e">The type of event called</param>
        private void ugLinkCandidates_KeyUp(object sender, KeyEventArgs e)
        {
            // No active row means there is nothing to toggle, and the code below reads its cells.
            if (ugLinkCandidates.ActiveRow == null)
            {
                return;
            }

            // Space is turned into a synthetic click on the active row's "Linked" cell, so
            // keyboard and mouse go through the same filter in ugLinkCandidates_ClickCell.
            if (!IsHeader(ugLinkCandidates.ActiveRow.GetUIElement()) && !ugLinkCandidates.ActiveRow.IsFilterRow && e.KeyCode == Keys.Space)
            {
                Logger.Log(125511, "ugLinkCandidates_KeyUp started, space key pressed");
                if (!(ugLinkCandidates.ActiveRow.Activation == Activation.NoEdit))
                {
                    this.ugLinkCandidates_ClickCell(ugLinkCandidates, new ClickCellEventArgs(ugLinkCandidates.ActiveRow.Cells["Linked"]));
                }
            }
        }

        /// <summary>
        /// Occurs when the form is cancelled.
        /// </summary>
        /// <param name="sender">Object calling this</param>
        /// <param name="e">The type of event called</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Logger.Log(125511, "btnCancel_Click started, form close");
            // Hidden first, then closed; closing still runs LinkForm_FormClosing, which saves size
            // and location.
            Hide();
            Close();
        }

        /// <summary>
        /// Occurs when the form is saved.
        /// </summary>
        /// <param name="sender">Object calling this</param>
        /// <param name="e">The type of event called</param>
        private void btnSave_Click(object sender, EventArgs e)
        {
            Logger.Log(125511, "btnSave_Click started");
            SaveButton(e);
            Logger.Log(125511, "btnSave_Click ended, form closed");
        }

        /// <summary>
        /// Occurs when the form is close to unload the form.
        /// </summary>
        /// <param name="sender">Object calling this</param>
        /// <param name="e">The type of event called</param>
        private void LinkForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Logger.Log(125511, "LinkForm_FormClosing started, saving size and location to user preferences");

            // Example: with a saved height of 700 and the history pane collapsed to a shorter
            // window, the height is set back to 700 before it is written, so the next opening with
            // history shown is full size.
            if (!bLoadPatientHistory)
            {
                this.Size = new Size(this.Width, UserPreferenceContainer.getInstance().LinkFormHeight);
            }

            // Written on every close, whether the form was saved or cancelled.
            UserPreferenceContainer.getInstance().LinkFormHeight = this.Height;
            UserPreferenceContainer.getInstance().LinkFormWidth = this.Width;
            UserPreferenceContainer.getInstance().LinkFormLocationX = this.Location.X;
            UserPreferenceContainer.getInstance().LinkFormLocationY = this.Location.Y;
        }

        /// <summary>
        /// Occurs after grid is refreshed.
        /// </summary>
        /// <param name="sender">Object calling this</param>
        /// <param name="e">The type of event called</param>
        private void ugLinkCandidates_AfterGridRefreshed(object sender, EventArgs e)
        {
            // Forwards the grid's refresh to the form's own AfterGridRefreshed event so the owner
            // can reapply checks or row states to the new rows.
            GridAfterRefresh(e);
        }

        /// <summary>
        /// Occurs when a view is changed.
        /// </summary>
        /// <param name="sender">Object calling this</param>
        /// <param name="e">The type of event called</param>
        private void ugLinkCandidates_AfterViewChanged(object sender, EventArgs e)
        {
            // Runs on every view change, because a newly applied view can bring its own column
            // visibility and captions.
            FormatColumns();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Occurs after an item is checked.
        /// </summary>
        /// <param name="e">The cell checked</param>
        protected virtual void CellChecked(ClickCellEventArgs e)
        {
            Logger.Log(125511, "CellChecked raised");
            // Without a subscriber nothing happens, not even the reselection below.
            if (GridCellChecked != null)
            {
                // The first selected row's key and the scroll position are captured before
                // subscribers run, since a subscriber may change or reload the rows.
                if (this.ugLinkCandidates.Selected.Rows.Count > 0)
                {
                    strActiveRowPrimaryKeyValue = this.ugLinkCandidates.Selected.Rows[0].Cells[this.strDataPrimaryKeyColumn].Value.ToString();
                    nScrollLocation = this.ugLinkCandidates.ActiveRowScrollRegion.ScrollPosition;
                }
                
                GridCellChecked(this, e);

                // Finds the row with the remembered key, makes it the only selected and active
                // row, and stops at the first match.
                foreach (UltraGridRow row in ugLinkCandidates.Rows)
                {
                    if (row.Cells[this.strDataPrimaryKeyColumn].Value.ToString().Equals(this.strActiveRowPrimaryKeyValue))
                    {
                        this.ugLinkCandidates.Selected.Rows.Clear();
                        this.ugLinkCandidates.ActiveRow = row;
                        this.ugLinkCandidates.Selected.Rows.Add(row);
                        break;
                    }
                }

                // If no row was selected, nScrollLocation is still 0 from the last reset, so the
                // grid scrolls to the top.
                this.ugLinkCandidates.ActiveRowScrollRegion.ScrollPosition = nScrollLocation;
                nScrollLocation = 0;
                strActiveRowPrimaryKeyValue = string.Empty;
            }
        }

        /// <summary>
        /// Occurs after the save button is clicked.
        /// </summary>
        /// <param name="e">The source of the event</param>
        protected virtual void SaveButton(EventArgs e)
        {
            Logger.Log(125511, "SaveButton raised");
            // Raised only when subscribed; the form stays open because the handler never closes
            // it.
            if (SaveClicked != null)
            {
                SaveClicked(this, e);
            }
        }

        /// <summary>
        /// Occurs after the grid has been refreshed.
        /// </summary>
        /// <param name="e">The source of the event</param>
        protected virtual void GridAfterRefresh(EventArgs e)
        {
            Logger.Log(125511, "SaveButton raised");
            if (AfterGridRefreshed != null)
            {
                AfterGridRefreshed(this, e);
            }
        }

        /// <summary>
        /// Presets the state of the link check row
        /// </summary>
        public void CheckUncheckLink(bool bNewValue, string strPrimaryKeyValue)
        {
            // Sets the first row whose key text matches, then syncs every row into dctLinkedCol.
            // With no match, neither the grid nor the dictionary changes.
            Logger.Log(125511, "CheckUncheckLink started");
            foreach (UltraGridRow row in this.ugLinkCandidates.Rows)
            {
                if (row.Cells.Exists(strDataPrimaryKeyColumn) && row.Cells[strDataPrimaryKeyColumn].Value.ToString() == strPrimaryKeyValue)
                {
                    row.Cells["Linked"].Value = bNewValue;
                    UpdateLinkedColState();
                    break;
                }
            }
            Logger.Log(125511, "CheckUncheckLink ended");
        }

        /// <summary>
        /// Disables/ Enable a particular row in the grid.
        /// </summary>
        /// <param name="strDisabledColumnName">The column to base the disabled/ enabled cells on</param>
        public void DisableEnableRows(string strDisabledColumnName)
        {
            Logger.Log(125511, "DisableEnableRows started");
            foreach (UltraGridRow row in this.ugLinkCandidates.Rows)
            {
                if (row.Cells.Exists(strDisabledColumnName) && row.Cells[strDisabledColumnName].Column.DataType == typeof(bool))
                {
                    // True in the given column makes the row NoEdit, which the click and space
                    // handlers both ignore. False makes it editable. Rows lacking the column, or
                    // where it is not boolean, keep their activation.
                    if ((bool)row.Cells[strDisabledColumnName].Value)
                    {
                        row.Activation = Activation.NoEdit;
                    }
                    else
                    {
                        row.Activation = Activation.AllowEdit;
                    }
                }
            }
            Logger.Log(125511, "DisableEnableRows ended");
        }

        /// <summary>
        /// Checks and marks any studies that are linked to current.
        /// </summary>
        /// <param name="strLinkedIdColumnName">The column name for the patient linked that candidate is part of</param>
        /// <returns>The list of linked effective candidates</returns>
        public List<string> CheckLinkedToCurrent(string strLinkedIdColumnName)
        {
            // Returns keys of candidates that are checked after both passes below. If either the
            // linked-id column or the key column is missing from band 0, it changes nothing and
            // returns an empty list.
            Logger.Log(125511, "CheckLinkedToCurrent started");
            List<string> strReturn = new List<string>();

            if (ugLinkCandidates.DisplayLayout.Bands[0].Columns.Exists(strLinkedIdColumnName) && ugLinkCandidates.DisplayLayout.Bands[0].Columns.Exists(strDataPrimaryKeyColumn))
            {
                // First pass: a row is checked when its linked-id cell text equals decLinkedID's
                // text, for example 42 matching "42". Rows already in dctLinkedCol are skipped, so
                // a candidate the user unchecked keeps its state.
                if (this.decLinkedID != 0 && this.decLinkedID != -1)
                {
                    foreach (UltraGridRow row in this.ugLinkCandidates.Rows)
                    {
                        if (row.Cells[strLinkedIdColumnName].Value.ToString() == this.decLinkedID.ToString())
                        {
                            if(!dctLinkedCol.ContainsKey(row.Cells[strDataPrimaryKeyColumn].Value.ToString()))
                            {
                                row.Cells["Linked"].Value = true;
                                strReturn.Add(row.Cells[strDataPrimaryKeyColumn].Value.ToString());
                            }
                        }
                    }
                }

                // Second pass: rows stored as true are checked again and added to the result once
                // each; rows stored as false are left alone.
                if (dctLinkedCol.Count > 0)
                {
                    foreach (UltraGridRow row in ugLinkCandidates.Rows)
                    {
                        if (dctLinkedCol.ContainsKey(row.Cells[strDataPrimaryKeyColumn].Value.ToString()))
                        {
                            if (dctLinkedCol[row.Cells[strDataPrimaryKeyColumn].Value.ToString()])
                            {
                                row.Cells["Linked"].Value = true;
                                if (!strReturn.Contains(row.Cells[strDataPrimaryKeyColumn].Value.ToString()))
                                {
                                    strReturn.Add(row.Cells[strDataPrimaryKeyColumn].Value.ToString());
                                }
                            }
                        }
                    }
                }
                // Records every row's final checkbox state, including rows seen for the first
                // time.
                UpdateLinkedColState();
            }
            Logger.Log(125511, "CheckLinkedToCurrent ended");
            return strReturn;
        }

        /// <summary>
        /// Checks to see is a row has been marked as link.
        /// </summary>
        /// <param name="strPrimaryKeyValue">The candidate to check</param>
        /// <returns>True if the candidate is marked as a link</returns>
        public bool IsMarkedAsLinked(string strPrimaryKeyValue)
        {
            // An unknown key counts as not linked.
            bool bReturn = false;
            if (dctLinkedCol.ContainsKey(strPrimaryKeyValue))
            {
                bReturn = dctLinkedCol[strPrimaryKeyValue];
            }
            return bReturn;
        }

        /// <summary>
        /// If no rows are shown, then show message
        /// </summary>
        public void ShowNoRows()
        {
            // Placed only when it becomes visible, so later grid resizes do not move a panel
            // already showing.
            if (!this.pnl_NoResultsIndicator.Visible)
            {
                Point location = GetGridCenterPoint(this.pnl_NoResultsIndicator);
                this.pnl_NoResultsIndicator.Location = location;
                this.pnl_NoResultsIndicator.Visible = true;
            }
        }

        /// <summary>
        /// If rows are shown, then hide message.
        /// </summary>
        public void HideNoRows()
        {
            if (this.pnl_NoResultsIndicator.Visible)
            {
                this.pnl_NoResultsIndicator.Visible = false;
            }
        }

        /// <summary>
        /// Change the enabled state of the save button
        /// </summary>
        /// <param name="bEnabled">New enabled state</param>
        public void DisableEnableSaveButton(bool bEnabled)
        {
            this.btnSave.Enabled = bEnabled;
        }

        /// <summary>
        /// Highlights the current row.
        /// </summary>
        public void MarkCurrentStudy()
        {
            // Value.Equals on a boxed value matches only when the cell holds a decimal equal to
            // decPrimaryKeyValue; the first match is colored and pinned as a fixed row.
            foreach (UltraGridRow row in ugLinkCandidates.Rows)
            {
                if (row.Cells[strDataPrimaryKeyColumn].Value.Equals(this.decPrimaryKeyValue))
                {
                    row.Appearance.BackColor = Color.Black;
                    row.Appearance.ForeColor = Color.LightGreen;
                    // Prevents adding the same row to FixedRows twice when the method is called
                    // again.
                    if(!ugLinkCandidates.Rows.FixedRows.Contains(row))
                    {
                        ugLinkCandidates.Rows.FixedRows.Add(row);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Gives the grid the function it calls to fetch data, typed to take lists of filters and
        /// sorts and return a GridDataContainer, then activates the "LinkManager" views.
        /// </summary>
        public void InitGrid(System.Func<List<PagedFilter>, List<PagedSort>, GridDataContainer> fncDataRefreshMethod)
        {
            this.ugLinkCandidates.InitializeGrid(fncDataRefreshMethod, new List<ColumnDisplayFormat>(), new List<String>() { "SITE_WORKLIST" });
            this.ugLinkCandidates.ActivateMyViews("LinkManager");
        }

        /// <summary>
        /// Attempts to show the no result indicator in the center of the grid.
        /// </summary>
        /// <param name="ctrl">Control ot center</param>
        /// <returns>Coordinates</returns>
        private Point GetGridCenterPoint(Control ctrl)
        {
            // Centers the control within the grid using integer division. Example: grid width 1193
            // and panel width 449 give x = 596 - 224 = 372.
            return new Point(((ugLinkCandidates.Size.Width / 2) - (ctrl.Size.Width / 2)), ((ugLinkCandidates.Height / 2) - (ctrl.Size.Height / 2)));
        }

        /// <summary>
        /// Is the current cell the header cell.
        /// </summary>
        /// <param name="aElement">The element to check against.</param>
        /// <returns>True if the cell is a header control</returns>
        private bool IsHeader(UIElement aElement)
        {
            // A null element counts as not a header; otherwise only a direct HeaderUIElement
            // parent counts.
            bool bREs = false;
            if (aElement != null)
            {
                bREs = (aElement.Parent is HeaderUIElement);
            }
            return bREs;
        }

        /// <summary>
        /// Format the columns in the grid
        /// </summary>
        private void FormatColumns()
        {
            Logger.Log(125511, "FormatColumns started");

            // Provides the grid column translation capabilities.
            foreach (UltraGridColumn ugcBlah in ugLinkCandidates.DisplayLayout.Bands[0].Columns)     // Iterate the grid's column collection.
            {
                // Captions are translated from the column key, so a caption set elsewhere is
                // replaced on each view change.
                ugcBlah.Header.Caption = GUIIntercept.ApplyTranslation(ugcBlah.Key);

                // Columns not named in dctShownColumns are hidden; shown columns get a minimum
                // width of 70 pixels.
                if (!dctShownColumns.Keys.Contains(ugcBlah.Key))
                {
                    ugLinkCandidates.DisplayLayout.Bands[0].Columns[ugcBlah.Key].Hidden = true;
                }
                else
                {
                    ugLinkCandidates.DisplayLayout.Bands[0].Columns[ugcBlah.Key].Hidden = false;
                    ugLinkCandidates.DisplayLayout.Bands[0].Columns[ugcBlah.Key].MinWidth = 70;
                }

                // Runs after the visibility check, so "Linked" stays visible at position 1 even
                // when dctShownColumns does not list it.
                if (ugcBlah.Key == "Linked")
                {
                    ugcBlah.Hidden = false;
                    ugcBlah.Header.VisiblePosition = 1;
                }
            }

            Logger.Log(125511, "FormatColumns ended");
        }

        /// <summary>
        /// Updates the state of hte Linked column in the grid to the linkedColState
        /// </summary>
        private void UpdateLinkedColState()
        {
            Logger.Log(125511, "UpdateLinkedColState started");

            // Copies every row's checkbox into dctLinkedCol, updating known keys and adding new
            // ones; rows without the key column are skipped.
            foreach (UltraGridRow row in ugLinkCandidates.Rows)
            {
                if (row.Cells.Exists(strDataPrimaryKeyColumn) && dctLinkedCol.ContainsKey(row.Cells[strDataPrimaryKeyColumn].Value.ToString()))
                {
                    dctLinkedCol[row.Cells[strDataPrimaryKeyColumn].Value.ToString()] = (bool)row.Cells["Linked"].Value;
                }
                else if (row.Cells.Exists(strDataPrimaryKeyColumn) && !dctLinkedCol.ContainsKey(row.Cells[strDataPrimaryKeyColumn].Value.ToString()))
                {
                    dctLinkedCol.Add(row.Cells[strDataPrimaryKeyColumn].Value.ToString(), (bool)row.Cells["Linked"].Value);
                }

            }
            Logger.Log(125511, "UpdateLinkedColState started");
        }

        /// <summary>
        /// Updates the grid's display of the linked check column by the state in linkedCol
        /// </summary>
        private void UpdateLinkedCol()
        {
            // Reverse of UpdateLinkedColState: only rows with a stored key get their checkbox set;
            // other rows keep their current value.
            foreach (UltraGridRow row in ugLinkCandidates.Rows)
            {
                if (row.Cells.Exists(strDataPrimaryKeyColumn) && dctLinkedCol.ContainsKey(row.Cells[strDataPrimaryKeyColumn].Value.ToString()))
                {
                    row.Cells["Linked"].Value = dctLinkedCol[row.Cells[strDataPrimaryKeyColumn].Value.ToString()];
                }
            }
        }

        /// <summary>
        /// Checks if the recorded Form location resides within either monitor's bounds
        /// </summary>
        /// <returns>(bool) The passed in coordinates is within the monitor's bounds.</returns>
        private bool FormIsInMonitorBounds(int nLeft, int nTop, int nWidth, int nHeight)
        {
            bool bReturnSuccess = false;
            Screen[] srnMonitors = Screen.AllScreens;
            // The rectangle covers the whole window, not only its top-left corner.
            Rectangle rctLocWSize = new Rectangle(nLeft, nTop, nWidth, nHeight);

            foreach (Screen srnMonitor in srnMonitors)
            {
                // Contains needs the full rectangle inside one working area. Example: with a
                // 1920-wide screen at 0,0, a form 1213 wide at x 1800 reaches 3013 and fails, even
                // if a second monitor covers the overflow.
                if (srnMonitor.WorkingArea.Contains(rctLocWSize))
                {
                    bReturnSuccess = true;
                    break;
                }
            }
            return bReturnSuccess;
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here; child controls are
            // handled by the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.phPatientHistoryWL = new Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistory();
            this.sptAll = new System.Windows.Forms.SplitContainer();
            this.sptButtons = new System.Windows.Forms.SplitContainer();
            this.sptStudyData = new System.Windows.Forms.SplitContainer();
            this.ugbPatientSummary = new Infragistics.Win.Misc.UltraGroupBox();
            this.pnl_NoResultsIndicator = new System.Windows.Forms.Panel();
            this.lbl_NoResultsIndicator = new System.Windows.Forms.Label();
            this.pblButtonsInner = new System.Windows.Forms.Panel();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.sptAll.Panel1.SuspendLayout();
            this.sptAll.Panel2.SuspendLayout();
            this.sptAll.SuspendLayout();
            this.sptButtons.Panel1.SuspendLayout();
            this.sptButtons.Panel2.SuspendLayout();
            this.sptButtons.SuspendLayout();
            this.sptStudyData.Panel1.SuspendLayout();
            this.sptStudyData.Panel2.SuspendLayout();
            this.sptStudyData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbPatientSummary)).BeginInit();
            this.pnl_NoResultsIndicator.SuspendLayout();
            this.pblButtonsInner.SuspendLayout();
            this.SuspendLayout();
            // 
            // phPatientHistoryWL
            // 
            this.phPatientHistoryWL.AllowHistoryViewer = false;
            this.phPatientHistoryWL.ApplyPHContextOnMain = true;
            this.phPatientHistoryWL.blnShowSplitterButtons = true;
            this.phPatientHistoryWL.Caption = "";
            this.phPatientHistoryWL.Dock = System.Windows.Forms.DockStyle.Fill;
            this.phPatientHistoryWL.Location = new System.Drawing.Point(0, 0);
            this.phPatientHistoryWL.Name = "phPatientHistoryWL";
            this.phPatientHistoryWL.ParentRISForm = null;
            this.phPatientHistoryWL.RetrieveOrderedProcedureItems = true;
            this.phPatientHistoryWL.Size = new System.Drawing.Size(1193, 255);
            this.phPatientHistoryWL.TabIndex = 0;
            this.phPatientHistoryWL.WorklistName = "";
            // 
            // sptAll
            // 
            this.sptAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sptAll.IsSplitterFixed = true;
            this.sptAll.Location = new System.Drawing.Point(10, 10);
            this.sptAll.Name = "sptAll";
            this.sptAll.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.sptAll.Panel1.Controls.Add(this.sptButtons);
            this.sptAll.Panel2.Controls.Add(this.phPatientHistoryWL);
            this.sptAll.Size = new System.Drawing.Size(1193, 617);
            this.sptAll.SplitterDistance = 361;
            this.sptAll.SplitterWidth = 1;
            this.sptAll.TabIndex = 1;
            // 
            // sptButtons
            // 
            this.sptButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sptButtons.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.sptButtons.IsSplitterFixed = true;
            this.sptButtons.Location = new System.Drawing.Point(0, 0);
            this.sptButtons.Name = "sptButtons";
            this.sptButtons.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.sptButtons.Panel1.Controls.Add(this.sptStudyData);
            this.sptButtons.Panel2.Controls.Add(this.pblButtonsInner);
            this.sptButtons.Size = new System.Drawing.Size(1193, 361);
            this.sptButtons.SplitterDistance = 326;
            this.sptButtons.TabIndex = 0;
            // 
            // sptStudyData
            // 
            this.sptStudyData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sptStudyData.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.sptStudyData.IsSplitterFixed = true;
            this.sptStudyData.Location = new System.Drawing.Point(0, 0);
            this.sptStudyData.Name = "sptStudyData";
            this.sptStudyData.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.sptStudyData.Panel1.Controls.Add(this.ugbPatientSummary);
            this.sptStudyData.Panel2.Controls.Add(this.pnl_NoResultsIndicator);
            this.sptStudyData.Size = new System.Drawing.Size(1193, 326);
            this.sptStudyData.SplitterDistance = 79;
            this.sptStudyData.TabIndex = 1;
            // 
            // ugbPatientSummary
            // 
            this.ugbPatientSummary.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.Header;
            this.ugbPatientSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugbPatientSummary.Location = new System.Drawing.Point(0, 0);
            this.ugbPatientSummary.Name = "ugbPatientSummary";
            this.ugbPatientSummary.Size = new System.Drawing.Size(1193, 79);
            this.ugbPatientSummary.TabIndex = 20;
            // 
            // pnl_NoResultsIndicator
            // 
            this.pnl_NoResultsIndicator.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnl_NoResultsIndicator.Controls.Add(this.lbl_NoResultsIndicator);
            this.pnl_NoResultsIndicator.Location = new System.Drawing.Point(234, 100);
            this.pnl_NoResultsIndicator.Name = "pnl_NoResultsIndicator";
            this.pnl_NoResultsIndicator.Size = new System.Drawing.Size(449, 39);
            this.pnl_NoResultsIndicator.TabIndex = 37;
            this.pnl_NoResultsIndicator.Visible = false;
            // 
            // lbl_NoResultsIndicator
            // 
            this.lbl_NoResultsIndicator.AccessibleName = "JustTranslate";
            this.lbl_NoResultsIndicator.BackColor = System.Drawing.Color.Transparent;
            this.lbl_NoResultsIndicator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_NoResultsIndicator.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_NoResultsIndicator.Location = new System.Drawing.Point(0, 0);
            this.lbl_NoResultsIndicator.Name = "lbl_NoResultsIndicator";
            this.lbl_NoResultsIndicator.Size = new System.Drawing.Size(447, 37);
            this.lbl_NoResultsIndicator.TabIndex = 33;
            this.lbl_NoResultsIndicator.Text = "There are no link candidates for this study";
            this.lbl_NoResultsIndicator.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pblButtonsInner
            // 
            this.pblButtonsInner.Controls.Add(this.btnSave);
            this.pblButtonsInner.Controls.Add(this.btnCancel);
            this.pblButtonsInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pblButtonsInner.Location = new System.Drawing.Point(0, 0);
            this.pblButtonsInner.Name = "pblButtonsInner";
            this.pblButtonsInner.Size = new System.Drawing.Size(1193, 31);
            this.pblButtonsInner.TabIndex = 0;
            // 
            // btnSave
            // 
            this.btnSave.AccessibleName = "UI.Patient.History.Actions.SaveLinkManager";
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(1034, 6);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "JustTranslate";
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(1115, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // LinkForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1213, 637);
            this.Controls.Add(this.sptAll);
            this.Name = "LinkForm";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Text = "Link Manager";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LinkForm_FormClosing);
            this.Load += new System.EventHandler(this.LinkForm_Load);
            this.sptAll.Panel1.ResumeLayout(false);
            this.sptAll.Panel2.ResumeLayout(false);
            this.sptAll.ResumeLayout(false);
            this.sptButtons.Panel1.ResumeLayout(false);
            this.sptButtons.Panel2.ResumeLayout(false);
            this.sptButtons.ResumeLayout(false);
            this.sptStudyData.Panel1.ResumeLayout(false);
            this.sptStudyData.Panel2.ResumeLayout(false);
            this.sptStudyData.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugbPatientSummary)).EndInit();
            this.pnl_NoResultsIndicator.ResumeLayout(false);
            this.pblButtonsInner.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
