/*
 * Handles the film manager screen's buttons, patient ID entry, embedded patient search and grid
 * right-click menu. Button handlers take folder keys from the grid's active or selected rows,
 * where a group-by row stands for a whole folder. They call the data store, then reload the grid
 * with LoadFilmManager in a finally block, so the screen is rebuilt even when the store call
 * throws. Patient search runs as a borderless child form inside pnlMainArea.
 * launchPatientSearchForm hooks its control's PatientSelected and CancelClicked events, and the
 * handlers for those events close and dispose the form and control held in mSearchForm and
 * mSearchControl. Handlers that change grid expansion or selection in code detach the matching
 * grid event first, so those changes don't re-enter them.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.Patient_Search;
using Velneto.LandeTor.UI.Views;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    public partial class FilmManagement : RISForm
    {
        #region button click

        /// <summary>
        /// Relocates folders by collecting the distinct keys of selected group-by rows.
        /// GetFolderNumberAndKeyFromGroupByRow returns the folder number at index 0 and the key at
        /// index 1. Selected detail rows are ignored, and so are groups whose folder number is zero
        /// or less.
        /// </summary>
        private void ubtnRelocate_Click(object sender, EventArgs e)
        {
            Logger.Log(102573); //User Clicked Film Manager Relocate Button.
            
            List<decimal> selectedFolderKeyValues = new List<decimal>();
            foreach (UltraGridRow row in ultraGrid1.Selected.Rows)
            {
                if (row is UltraGridGroupByRow)
                {
                    decimal[] folderNumberandKey = GetFolderNumberAndKeyFromGroupByRow(row as UltraGridGroupByRow);
                    
                    // Example: two selected group rows that both give number 5 and key 17 add 17
                    // only once. A group row giving number 0 adds nothing.
                    if (folderNumberandKey[0] > 0 && !selectedFolderKeyValues.Contains(folderNumberandKey[1]))
                    {
                        selectedFolderKeyValues.Add(folderNumberandKey[1]);
                    }
                }
            }
            
            if (selectedFolderKeyValues.Count > 0)
            {
                // The location dialog starts from the current location of the first collected
                // folder only, but the chosen location is applied to every collected folder.
                RelocateForm form = new RelocateForm(this.PatientFolderDS.PATIENT_FOLDER.FindByPATIENT_FOLDER_KEY(selectedFolderKeyValues[0]).CURRENT_LOCATION_KEY);
                if (form.ShowDialog(Parent) == DialogResult.OK)
                {
                    PatientFolderLocation.PATIENT_FOLDER_LOCATIONRow selectedLocation = form.SelectedLocation;
                    try
                    {
                        // One store call moves all collected folder keys to the chosen location
                        // key.
                        RISDataStore.getInstance().moveFolder(selectedLocation.PATIENT_FOLDER_LOCATION_KEY, selectedFolderKeyValues.ToArray());
                    }
                    finally
                    {
                        // The current selection is copied into an array before the reload so it
                        // can be re-added once the grid is rebuilt.
                        UltraGridRow[] selectedRowArray = new UltraGridRow[ultraGrid1.Selected.Rows.Count];
                        ultraGrid1.Selected.Rows.CopyTo(selectedRowArray, 0);
                        LoadFilmManager(PatientID, true, DefaultableBoolean.True);
                        foreach (UltraGridRow parentRow in ultraGrid1.Rows.All)
                        {
                            if (parentRow.IsGroupByRow)
                            {
                                // After the reload, folders numbered 0 are collapsed and all other
                                // folders are expanded. The collapse and expand events are
                                // detached around each call so these changes in code don't trigger
                                // the grid's own handlers.
                                if (GetFolderNumberAndKeyFromGroupByRow(parentRow as UltraGridGroupByRow)[0] == 0) 
                                {
                                    ultraGrid1.AfterRowCollapsed -= ultraGrid1_AfterRowCollapsed;
                                    parentRow.CollapseAll();
                                    ultraGrid1.AfterRowCollapsed += ultraGrid1_AfterRowCollapsed;
                                }
                                else
                                {
                                    UltraGridGroupByRow groupByRow = (UltraGridGroupByRow)parentRow;
                                    ultraGrid1.AfterRowExpanded -= ultraGrid1_AfterRowExpanded;
                                    groupByRow.ExpandAll();
                                    ultraGrid1.AfterRowExpanded += ultraGrid1_AfterRowExpanded;
                                }
                            }
                        }
                        // Re-adds the rows captured before the reload.
                        ultraGrid1.Selected.Rows.AddRange(selectedRowArray, true, false);
                    }
                }
            }
            else
            {
                // Reached when no selected group-by row has a positive folder number, for example
                // when only detail rows are selected.
                MessageBoxCS.Show("There are no patient folders selected to be relocated.");
            }
        }

        /// <summary>
        /// Reloads the current patient's folders without changing anything.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadFilmManager(PatientID, true, DefaultableBoolean.False);
        }

        /// <summary>
        /// Opens the notes dialog for the folder of the active row. A group-by row gives the folder
        /// key of its first child row and its own description. A detail row gives its own key and
        /// its parent group's description. Nothing happens, and no reload runs, when there is no
        /// active row.
        /// </summary>
        private void ubtnFolderNotes_Click(object sender, EventArgs e)
        {
            if (ultraGrid1.ActiveRow != null)
            {
                try
                {
                    decimal folderKey = 0;
                    String currentDescription = String.Empty;
                    if (ultraGrid1.ActiveRow.IsGroupByRow)
                    {
                        currentDescription = (ultraGrid1.ActiveRow as UltraGridGroupByRow).Description;

                        // The break means only the first child row's PATIENT_FOLDER_KEY is read
                        // for the whole group.
                        foreach (UltraGridRow thisRow in (ultraGrid1.ActiveRow as UltraGridGroupByRow).Rows.All)
                        {
                            folderKey = Decimal.Parse(thisRow.Cells["PATIENT_FOLDER_KEY"].Value.ToString());
                            break;
                        }
                    }
                    else
                    {
                        folderKey = Decimal.Parse(ultraGrid1.ActiveRow.Cells["PATIENT_FOLDER_KEY"].Value.ToString());
                        currentDescription = ultraGrid1.ActiveRow.ParentRow.Description;
                    }

                    PatientFolderDetail.PATIENT_FOLDERRow patientFolderRow = PatientFolderDS.PATIENT_FOLDER.FindByPATIENT_FOLDER_KEY(folderKey);

                    // The dialog is modal, so the reload in the finally block runs only after the
                    // user closes it.
                    FolderNotesForm frmFolderNotes = new FolderNotesForm(PatientID, patientFolderRow.FOLDER_NUMBER, currentDescription);
                    frmFolderNotes.ShowDialog();
                }
                finally
                {
                    LoadFilmManager(this.PatientID, true, DefaultableBoolean.False);
                }
            }
        }

        /// <summary>
        /// Toggles the future-loan flag of the active row's folder and saves it. The folder key is
        /// found the same way as in ubtnFolderNotes_Click. The grid reloads in every case, even
        /// when there is no active row.
        /// </summary>
        private void ubtnFutureLoan_Click(object sender, EventArgs e)
        {
            try
            {
                if (ultraGrid1.ActiveRow != null)
                {

                    decimal folderKey = 0;
                    if (ultraGrid1.ActiveRow.IsGroupByRow)
                    {
                        foreach (UltraGridRow thisRow in (ultraGrid1.ActiveRow as UltraGridGroupByRow).Rows.All)
                        {
                            folderKey = Decimal.Parse(thisRow.Cells["PATIENT_FOLDER_KEY"].Value.ToString());
                            break;
                        }
                    }
                    else
                    {
                        folderKey = Decimal.Parse(ultraGrid1.ActiveRow.Cells["PATIENT_FOLDER_KEY"].Value.ToString());
                    }

                    PatientFolderDetail.PATIENT_FOLDERRow patientFolderRow = PatientFolderDS.PATIENT_FOLDER.FindByPATIENT_FOLDER_KEY(folderKey);
                    //Does not allow for the future loan option to be used on a PACS folder type
                    if (patientFolderRow.FOLDER_NUMBER == 0)
                    {
                        MessageBoxCS.Show("Cannot set Future Loan for PACS folder", "Vue RIS", MessageBoxButtons.OK,
                                                MessageBoxIcon.Hand);
                    }
                    else
                    {
                        // Any case of "Y" becomes "N", and every other value becomes "Y". For
                        // example, "y" becomes "N" and "N" becomes "Y".
                        bool futureLoanblValue = !(patientFolderRow.FUTURE_LOAN.Equals("Y", StringComparison.InvariantCultureIgnoreCase));
                        patientFolderRow.FUTURE_LOAN = futureLoanblValue ? "Y" : "N";
                        // The whole PatientFolderDS is sent to the store. AcceptChanges then marks
                        // only this row as unchanged. If the update throws, AcceptChanges is
                        // skipped and the finally block still reloads.
                        RISDataStore.getInstance().updatePatientFolder(PatientFolderDS);
                        patientFolderRow.AcceptChanges();
                    }
                }
            }
            finally
            {
                LoadFilmManager(PatientID, true, DefaultableBoolean.False);
            }
        }
        #endregion

        #region text box events
        private void txtPatientID_Leave(object sender, EventArgs e)
        {
        }
        #endregion

        #region ultra grid manipulation
        private void ultraGrid1_AfterRowInsert(object sender, RowEventArgs e)
        {

        }

        private void ultraGrid1_CellDataError(object sender, CellDataErrorEventArgs e)
        {

        }

        private void ubtnNew_Click(object sender, EventArgs e)
        {

        }

        private void ultraGrid1_CellChange(object sender, CellEventArgs e)
        {

        }

        private void ultraGrid1_AfterEnterEditMode(object sender, EventArgs e)
        {
            // Entering a cell editor switches the buttons to their row-editing states.
            SetButtonStatesForRowEdit();
        }

        private void ultraGrid1_AfterCellUpdate(object sender, CellEventArgs e)
        {

        }

        /// <summary>
        /// Return checks the typed patient ID and loads it if valid. Escape restores the ID that is
        /// currently loaded and clears any error. Other keys are ignored.
        /// </summary>
        private void txtPatientID_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                //clear the error provider
                if (errorProvider != null)
                {
                    // The old provider's error icon is cleared before a new provider replaces it,
                    // otherwise the stale icon would stay on the text box.
                    errorProvider.Clear();
                }

                //do the field validation
                errorProvider = new ErrorProviderFixed();
                
                // A FindPatientPK result of 0 is treated as "no such patient". Blank text is
                // rejected before any lookup.
                if (txtPatientID.Text == "" || this.FindPatientPK(txtPatientID.Text, -1) == 0)
                {
                    errorProvider.SetError(txtPatientID, INVALID_PATIENT_ID);
                    txtPatientID.Focus();
                }
                else
                {
                    LoadFilmManager(txtPatientID.Text, true, DefaultableBoolean.False);
                }
            }
            else if (e.KeyData == Keys.Escape)
            {
                // Escape reverts the text box to the PatientID property, discarding whatever was
                // typed.
                txtPatientID.Text = PatientID;
                if (errorProvider != null) errorProvider.Clear();
            }
        }
        #endregion

        #region search methods
        private void btnSrcPatientSearch_Click(object sender, EventArgs e)
        {
            Logger.Log(102564);//User Clicked Film Manager Patient Search Button.
            // Hides every grid tooltip before the search panel covers the screen.
            PatClassTip.Hide();
            ModalityTip.Hide();
            ReqProcTip.Hide();
            CineNumberTip.Hide();
            OrderOrgTip.Hide();
            DateTip.Hide();
            ExamNumberTip.Hide();

            // The search form and control are stored in mSearchForm and mSearchControl so the
            // event handlers below can close and dispose them.
            launchPatientSearchForm(out mSearchForm, out mSearchControl,true);
        }

        /// <summary>
        /// Cancels the embedded search: it clears the control, closes and disposes both the control
        /// and the form, and removes the cancel handler.
        /// </summary>
        void searchControl_CancelClicked(object sender, EventArgs e)
        {
            // clear the search/result criteria
            mSearchControl.ClearResults();
            mSearchControl.ClearSearchCriteria();

            // close the window
            if (mSearchForm != null)
            {
                mSearchForm.Close();
                // The control is disposed before its hosting form.
                mSearchControl.Dispose();
                // This is a workaround to take care of the Mono Error on launching the New patient search for the second time.
                mSearchForm.Dispose();
            }
            // remove our event hook, incase we call Visable = true again.
            if (mSearchControl != null)
            {
                // Only the cancel handler is removed here, so a later launch that hooks it again
                // doesn't add a second copy.
                mSearchControl.CancelClicked -= searchControl_CancelClicked;
            }
        }

        /// <summary>
        /// Accepts a search result only if it contains at least one PATIENT row. Otherwise the user
        /// is warned and the search stays open.
        /// </summary>
        void mSearchControl_PatientSelected(object sender, DataSetContainer aContext)
        {
            Logger.Log(102565); //User Selected Patient from Filmmanager Patient Search form.
            if (aContext.patientDetail.PATIENT.Count < 1)
            {
                // The database returned a person that is NOT a patient, tell the user
                MessageBoxCS.Show("This person is not a patient, please select a valid patient.", "Invalid Patient Selection", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // Only the first PATIENT row is used. Its person key sets PersonKey and is used to
                // look up PatientID, which is then loaded into the grid.
                decimal patientPersonKey = aContext.patientDetail.PATIENT[0].PATIENT_PERSON_KEY;
                this.PersonKey = patientPersonKey;
                this.PatientID = FindPatientID(patientPersonKey);

                // clear the search
                mSearchControl.ClearResults();
                mSearchControl.ClearSearchCriteria();
                // close the search window
                if (mSearchForm != null)
                {
                    mSearchForm.Close();
                }
                if (mSearchControl != null)
                {
                    mSearchControl.PatientSelected -= mSearchControl_PatientSelected;
                }
                // The control is disposed only after its PatientSelected handler has been removed.
                mSearchControl.Dispose();
                // This is a workaround to take care of the Mono Error on launching the New patient search for the second time.
                mSearchForm.Dispose();
                LoadFilmManager(this.PatientID, true, DefaultableBoolean.False);
            }

        }

        /// <summary>
        /// Builds the patient search as a form embedded in pnlMainArea. The handlers are hooked to
        /// this form's own methods, and the control and form are handed back through the out
        /// parameters.
        /// </summary>
        public void launchPatientSearchForm(out RISForm searchForm, out BasePatientSearchControl searchControl, bool isSourcePatientSearch)
        {
            searchControl = PatientSearchManager.Instance.getControl();
            searchControl.PatientSelected += mSearchControl_PatientSelected;
            searchControl.CancelClicked += searchControl_CancelClicked;
            searchForm = new RISForm();

            //initialize the screen
            searchForm.Controls.Add(searchControl);
            searchForm.AcceptButton = searchControl.btnSearch;
            searchForm.AutoScaleMode = AutoScaleMode.Inherit;
            searchControl.AutoScaleMode = AutoScaleMode.Inherit;
            searchForm.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            searchControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            searchForm.FormBorderStyle = FormBorderStyle.None;
            // TopLevel must be false before the form is added to the panel, because WinForms does
            // not allow a top-level control to be a child control.
            searchForm.TopLevel = false;
            pnlMainArea.Controls.Add(searchForm);
            searchForm.ShowInTaskbar = false;
            searchForm.ControlBox = false;
            searchControl.CancelButton = true;    
            searchForm.Show();
            // Docking to Fill after Show makes the search cover the whole panel. BringToFront
            // places it above the panel's other controls.
            searchControl.Dock = DockStyle.Fill;
            searchForm.Dock = DockStyle.Fill;
            searchForm.BringToFront();
            // Clears any criteria or results the control still holds so each search starts empty.
            searchControl.ClearSearchCriteria();
            searchControl.ClearResults();
        }

        #endregion

        #region context menu manipulation
        /// <summary>
        /// Right-clicks open the grid's context menu and can first add the multi-select rows to the
        /// selection. The whole handler is skipped while ultraGridIsInEditMode is true.
        /// </summary>
        private void ultraGrid1_MouseClick(object sender, MouseEventArgs e)
        {
            if (ultraGridIsInEditMode)
            {
                //if we are editing, we don't work
            }
            else //not editing, we are fine
            {
                // Get the element from the point of the mouse cilck
                UIElement selectedElement = ultraGrid1.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));

                // Get row based on element stored in selected element
                UltraGridRow clickedRow = (UltraGridRow)selectedElement.GetContext(typeof(UltraGridRow));

                // A click outside any row does nothing unless it is a right-click.
                if(clickedRow == null && e.Button != MouseButtons.Right)
                {
                    return;
                }

                // A right-click on empty grid space shows the menu at once, with New Folder
                // enabled according to NewFoldersAllowed.
                if(clickedRow == null && e.Button == MouseButtons.Right)
                {
                    tsmiNewFolder.Enabled = NewFoldersAllowed;
                    // Cursor.Position is in screen coordinates, so it is converted to grid client
                    // coordinates to place the menu at the pointer.
                    cmstripGB.Show(ultraGrid1, ((UltraGrid)sender).PointToClient(Cursor.Position));
                    return;
                }

                //don't trap right click in edit mode or selecting the row in editing
                if (ultraGridIsInEditMode && (clickedRow.Activation == Activation.NoEdit || clickedRow.IsGroupByRow))
                {
                    //we need to make sure any other row is selected
                    foreach (UltraGridRow row in ultraGrid1.Rows.GetAllNonGroupByRows())
                    {
                        if (row.Activation != Activation.NoEdit)
                        {
                            row.Activate();
                            return;
                        }
                    }
                }

                if (e.Button == MouseButtons.Right && ultraGridIsInEditMode == false)
                {
                    
                   
                        // With no rows in the grid, the menu is shown without touching the
                        // selection.
                        if (ultraGrid1.Rows.Count < 1)
                        {
                            cmstripGB.Show(ultraGrid1, ((UltraGrid)sender).PointToClient(Cursor.Position));
                        }
                        else
                        {
                            ControlKeyPressed = true;
                            if (clickedRow != null)
                            {
                                
                                if (!clickedRow.IsGroupByRow)
                                {
                                    // Right-clicking a detail row adds every row in
                                    // validRowMultiSelectList to the selection. AfterSelectChange
                                    // is detached during the adds so it doesn't fire once per row.
                                    selectedRowFromRightClick = true;
                                    ultraGrid1.AfterSelectChange -= ultraGrid1_AfterSelectChange;
                                    foreach (UltraGridRow thisRow in validRowMultiSelectList)
                                    {
                                        ultraGrid1.Selected.Rows.Add(thisRow);
                                    }
                                    ultraGrid1.AfterSelectChange += ultraGrid1_AfterSelectChange;
                                }
                              
                            }

                            // The selection handler is then run once by hand, with null event
                            // args, so it sees the whole updated selection before the menu opens.
                            ultraGrid1_AfterSelectChange(sender, null);
                            cmstripGB.Show(ultraGrid1, ((UltraGrid)sender).PointToClient(Cursor.Position));
                        }
                    
                }
                else if (e.Button == MouseButtons.Right && ultraGridIsInEditMode)
                {
                    // In edit mode a right-click on another row only moves the active row back to
                    // editModeRow.
                    if (clickedRow != editModeRow)
                    {
                        ultraGrid1.ActiveRow = editModeRow; //Reset the active row
                    }
                }
            }
        }

        #endregion
    }
}
