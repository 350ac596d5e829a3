/*
 * Event handlers for the film management grid. The group-by handler builds each group row's
 * caption from its child rows and from the folder location, folder type, loan and person lookup
 * tables. The other handlers track modifier keys, header clicks and edit mode. While
 * `ultraGridIsInEditMode` is set, group rows cannot be expanded or collapsed, the edited row stays
 * active, and visited columns are marked in `validationList`. Activating the form reloads the grid
 * for `PatientID`.
 */
using log4net;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Interfaces;
using Microsoft.Practices.CompositeUI.EventBroker;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.Base;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTabControl;
using System.Xml.Linq;

namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    public partial class FilmManagement : RISForm
    {
        private void ultraGrid1_InitializeGroupByRow(object sender, InitializeGroupByRowEventArgs e)
        {
            // Reloads the location lookup into the shared `locationsTable` field every time a
            // group row is initialized. The location and folder type searches below read from it.
            locationsTable = new PatientFolderLocation();
            RISDataStore.getInstance().loadLookupTable(locationsTable);

            LoanedFilmStatus LoaningFolderStatusTable = new LoanedFilmStatus();
            LoaningFolderStatusTable = (LoanedFilmStatus)RISDataStore.getInstance().getLookupTable(LoaningFolderStatusTable.DataSetName);

            // The first pass over all child rows sets two group-wide flags and counts orders. A
            // folder number of 0 marks the group as a digital folder. A TAG containing "PPS" marks
            // it as having digital orders.
            bool patientHasDigitalFolder = false;
            bool haveDigitalOrders = false;
            int NumberOrders = 0;
            decimal exam = 0;

            foreach (UltraGridRow grRow in e.Row.Rows.All)
            {
              if (Decimal.Parse(grRow.Cells[PatientFolderDS.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value.ToString()) == 0)
              {
                patientHasDigitalFolder = true; 
              }

              if (grRow.Cells["TAG"].Value.ToString().Contains("PPS"))
              {
                haveDigitalOrders = true;
              }

              // A child row counts as one order if its archived examination number parses as a
              // decimal, or failing that, if its PACS SPS ID does. A row with neither is not
              // counted.
              if (decimal.TryParse(grRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].Value.ToString(), out exam))
                NumberOrders++;
              else if (decimal.TryParse(grRow.Cells[PatientFolderDS.PPS.PACS_SPS_IDColumn.ColumnName].Value.ToString(), out exam))
                NumberOrders++;
            }

            // Exactly one order uses the ITEM wording. Every other count, including 0, uses ITEMS.
            String sNumberOfEntries = NumberOrders.ToString() + " " + ((NumberOrders == 1) ? this.ITEM : this.ITEMS);
            if (patientHasDigitalFolder)
            {
              //Session is a Digital Folder, display as such
              e.Row.Description = PACS + " " + DIGITAL_PATIENT_FOLDER +
                                  " : " +
                                  sNumberOfEntries;

              //disable any child rows
              ultraGrid1.AfterRowCollapsed -= ultraGrid1_AfterRowCollapsed;
              e.Row.CollapseAll();
              ultraGrid1.AfterRowCollapsed += ultraGrid1_AfterRowCollapsed;
            }
            else 
            {
              // These hold the values that go into the caption. A blank folder type stays 0, and
              // that skips the type lookup. A blank create date stays at `new DateTime()`, which
              // is `DateTime.MinValue`.
              decimal CurrentLocationDeciValue = 0;
              decimal HomeLocationDeciValue = 0;
              string folderNumber = "";
              decimal FolderTypeDeciValue = 0;
              DateTime FolderCreateDateDateTime = new DateTime();
              decimal LoanStatusDeciValue = 0;
              DateTime LoanDateTime = new DateTime();

              decimal loanToRessourceID = decimal.Zero;

              UltraGridRow progressRow = null;
              if (haveDigitalOrders && e.Row.Rows.Count > 0)
              {
                progressRow = e.Row.Rows[0];
              }

              bool hasFutureLoan = false;

              // Only the first child row is read, because the loop ends with an unconditional
              // break. A group's folder, location, loan and future-loan values all come from that
              // row.
              foreach (UltraGridRow row in e.Row.Rows.All)
              {
                HomeLocationDeciValue = decimal.Parse(row.Cells[PatientFolderDS.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.ColumnName].Value.ToString());
                CurrentLocationDeciValue = decimal.Parse(row.Cells[PatientFolderDS.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn.ColumnName].Value.ToString());
                folderNumber = row.Cells[PatientFolderDS.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value.ToString();
                if (row.Cells[PatientFolderDS.PATIENT_FOLDER.FOLDER_TYPE_KEYColumn.ColumnName].Value.ToString().Trim() != "")
                {
                  FolderTypeDeciValue = decimal.Parse(row.Cells[PatientFolderDS.PATIENT_FOLDER.FOLDER_TYPE_KEYColumn.ColumnName].Value.ToString());
                }
                if (row.Cells[PatientFolderDS.PATIENT_FOLDER.FOLDER_CREATE_DATEColumn.ColumnName].Value.ToString().Trim() != "")
                {
                  FolderCreateDateDateTime = DateTime.Parse(row.Cells[PatientFolderDS.PATIENT_FOLDER.FOLDER_CREATE_DATEColumn.ColumnName].Value.ToString());
                }

                // Looks through the LOAN rows whose status equals the configured on-loan key and
                // takes the first one for this folder's key. The status, borrower key and loan
                // date come from that row.
                foreach(PatientFolderDetail.LOANRow loanRow in ((System.Data.DataTable)PatientFolderDS.LOAN).Select(PatientFolderDS.LOAN.LOAN_STATUS_KEYColumn.ColumnName + " = " + GUIConfiguration.getInstance().FilmLoanOnLoan))
                {
                  if (loanRow.PATIENT_FOLDER_KEY == decimal.Parse(row.Cells[PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value.ToString()))
                  {
                    if (!loanRow.IsLOAN_STATUS_KEYNull())
                    {
                      LoanStatusDeciValue = loanRow.LOAN_STATUS_KEY;
                    }

                    if (!loanRow.IsLOAN_TO_RESOURCE_ID_KEYNull())
                    {
                      loanToRessourceID = loanRow.LOAN_TO_RESOURCE_ID_KEY;
                    }

                    LoanDateTime = loanRow.LOAN_DATE;
                    break;
                  }
                }
                // A case-insensitive "Y" in FUTURE_LOAN sets the flag that selects the future-loan
                // icon.
                if (row.Cells[PatientFolderDS.PATIENT_FOLDER.FUTURE_LOANColumn.ColumnName].Value.ToString().Equals("Y", StringComparison.InvariantCultureIgnoreCase))
                {
                  hasFutureLoan = true;
                }
                break;
              }
              String currentLocation = "";
              String homeLocation = "";
              String folderTypeDesc = "";
              String loanType = "";
              String futureLoanType = "";
              // Scans the locations once for both the current and the home location. It stops as
              // soon as both captions are filled. If either key is not found, that caption stays
              // empty.
              foreach (PatientFolderLocation.PATIENT_FOLDER_LOCATIONRow locationRow in ((System.Data.DataTable)locationsTable.PATIENT_FOLDER_LOCATION).Rows)
              {
                if (currentLocation != "" && homeLocation != "")
                  break;
                
				if (decimal.Parse(locationRow.PATIENT_FOLDER_LOCATION_KEY.ToString()) == CurrentLocationDeciValue)
                {
                  //the location name matches what we have associated with teh row, so use the description
                  currentLocation = this.CURRENT_LOCATION + " : " + locationRow.DESCRIPTION.ToString();
                }
                if (decimal.Parse(locationRow.PATIENT_FOLDER_LOCATION_KEY.ToString()) == HomeLocationDeciValue)
                {
                  //the location name matches what we have associated with teh row, so use the description
                  homeLocation = this.HOME_LOCATION + " : " + locationRow.DESCRIPTION.ToString();
                }
              }
              if (FolderTypeDeciValue != 0)
              {
                foreach (PatientFolderLocation.PATIENT_FOLDER_TYPERow folderTypeRow in ((System.Data.DataTable)locationsTable.PATIENT_FOLDER_TYPE).Rows)
                {
                  if (folderTypeRow.PATIENT_FOLDER_TYPE_KEY == FolderTypeDeciValue)
                  {
                    folderTypeDesc = folderTypeRow.DESCRIPTION;
                    break;
                  }
                }
              }

              StringBuilder sb = new StringBuilder();
              // The loan details are appended only when the folder is on loan. The date part is
              // skipped while `LoanDateTime` still holds its `MinValue` default.
              if (LoanStatusDeciValue == GUIConfiguration.getInstance().FilmLoanOnLoan)
              {
                if (LoanDateTime != DateTime.MinValue)
                {
                  sb.Append(",   Loan Date: ");
                  sb.Append(LoanDateTime.ToShortDateString());
                }

                if (loanToRessourceID != decimal.Zero)
                {
                  // Resolves the borrower in two steps: the resource ID row gives a person key,
                  // and the person row gives the name. The result reads ",   Loaned to: First
                  // Last, ResourceId".
                  PersonResource personResourceDS = new PersonResource();
                  personResourceDS = (PersonResource)RISDataStore.getInstance().getLookupTable(personResourceDS.DataSetName);

                  PersonResource.RESOURCE_IDRow resourceIDDataRow = personResourceDS.RESOURCE_ID.FindByRESOURCE_ID_KEY(loanToRessourceID);
                  PersonResource.PERSONRow personDataRow = personResourceDS.PERSON.FindByPERSON_KEY(resourceIDDataRow.PERSON_KEY);

                  sb.Append(",   Loaned to: ");
                  sb.Append(personDataRow.FIRST_NAME);
                  sb.Append(" ");
                  sb.Append(personDataRow.LAST_NAME);
                  sb.Append(", ");
                  sb.Append(resourceIDDataRow.RESOURCE_ID);


                }
              }

			        // Setting the image to null when there is no future loan clears an icon left
			        // from an earlier initialization of this group row.
			        e.Row.Appearance.Image = hasFutureLoan ? Velneto.LandeTor.UI.Properties.Resources.FutureLoan : null;

              // Placeholder 0 (the newline) is passed but not used in the format. For example,
              // folder 123 with two counted orders gives "Folder 123   (2 " plus ITEMS, followed
              // by the type, home location, current location, create date and any loan text.
              e.Row.Description = String.Format("Folder {1}   ({2})   Type: {3},   {4},   {5},   Created:{6}{7}",
                                                 System.Environment.NewLine,
                                                 folderNumber,
                                                 sNumberOfEntries,
                                                 folderTypeDesc,
                                                 homeLocation,
                                                 currentLocation,
                                                 FolderCreateDateDateTime.ToShortDateString(),
                                                 sb.ToString());

              //set bold font
              e.Row.Appearance.FontData.Bold = DefaultableBoolean.True;
            }

        }

        /// <summary>
        /// Clears the modifier flags when the key is released. The last case handles Shift released
        /// while Control is still held, which arrives as ShiftKey combined with Control, and clears
        /// both flags.
        /// </summary>
        private void ultraGrid1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.ShiftKey)
            {
                ShiftKeyPress = false;
            }
            else if (e.KeyData == Keys.ControlKey)
            {
                ControlKeyPressed = false;
            }
            else if (e.KeyData == (Keys.ShiftKey | Keys.Control))
            {
                ControlKeyPressed = false;
                ShiftKeyPress = false;
            }
        }
                     
        private void ultraGrid1_AfterCellActivate(object sender, EventArgs e)
        {
          // Takes the first selected row. If no rows are selected, it falls back to the row of the
          // first selected cell.
          UltraGridRow TempSelectedRow = null;

          if (ultraGrid1.Selected.Rows.Count > 0)
          {
            TempSelectedRow = ultraGrid1.Selected.Rows[0];
          }
          else if (ultraGrid1.Selected.Cells.Count > 0)
          {
            TempSelectedRow = ultraGrid1.Selected.Cells[0].Row;
          }

          // In edit mode the row being edited always wins. The validation entry whose caption
          // matches the active column is marked as touched, and only the first match is marked.
          if (ultraGridIsInEditMode)
          {
            TempSelectedRow = editModeRow;

            UltraGridCell cell = ultraGrid1.ActiveCell;

            foreach(ValidationList listItem in validationList)
            {
              if(cell.Column.Header.Caption == listItem.ColumnCaption)
              {
                listItem.Touched = DefaultableBoolean.True;
                break;
              }
            }
          }
          
          // Leaves the edited row as it is. Any other row that was found becomes the active row,
          // so activation follows the selection.
          if (TempSelectedRow == editModeRow)
          {

          }
          else if (TempSelectedRow != null)
          {
            ultraGrid1.ActiveRow = TempSelectedRow;
          }
        }

        private void ultraGrid1_AfterCellListCloseUp(object sender, CellEventArgs e)
        {
          // A cell text of a single space means the dropdown was closed without a real choice, so
          // validation is run again. Otherwise, the tooltip for that column is hidden, matched by
          // its header caption.
          if (e.Cell.Text == " ")
          {
            int rowsValidated = DoCellValidation(false);
          }
          else
          {
            if (e.Cell.Column.Header.Caption == this.PATIENT_CLASS)
            {
                PatClassTip.Hide();
            }
            else if (e.Cell.Column.Header.Caption == this.MODALITY)
            {
                ModalityTip.Hide();
            }
            else if (e.Cell.Column.Header.Caption == this.REQ_PROC)
            {
                ReqProcTip.Hide();
            }
            else if (e.Cell.Column.Header.Caption == this.CINE_NUMBER)
            {
                CineNumberTip.Hide();
            }
            else if (e.Cell.Column.Header.Caption == this.ORDERING_ORGANIZATION)
            {
                OrderOrgTip.Hide();
            }
            else if (e.Cell.Column.Header.Caption == this.EXAM_DATE)
            {
                DateTip.Hide();
            }
          }
        }

        private void ultraGrid1_BeforeRowCollapsed(object sender, CancelableRowEventArgs e)
        {
          // Collapsing is blocked while editing, so the row being edited stays visible.
          if (ultraGridIsInEditMode)
          {
            e.Cancel = true;
          }
        }

        private void ultraGrid1_BeforeRowExpanded(object sender, CancelableRowEventArgs e)
        {
          // Expanding is blocked for the same reason as collapsing while in edit mode.
          if (ultraGridIsInEditMode)
          {
            e.Cancel = true;
          }
        }

        private void selectColumnsToolStripMenuItem_Click(object sender, EventArgs e)
        {
          // The chooser is shown modeless. Its `FormClosed` handler resizes the columns once the
          // user has finished choosing.
          GridColumnChooser gridColChooser = new GridColumnChooser(ultraGrid1);
          gridColChooser.FormClosed += new FormClosedEventHandler(frmColumns_FormClosed);
          gridColChooser.Show();
        }

        private void frmColumns_FormClosed(object sender, FormClosedEventArgs e)
        {
          // Auto-sizes the columns from the visible rows only, so that newly shown columns fit
          // their contents.
          ultraGrid1.DisplayLayout.PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows, true);
        }

        private void ultraGrid1_MouseDown(object sender, MouseEventArgs e)
        {
            // Hit-tests the click point. An element whose parent is a header counts as a header
            // click, and the result is kept in `bIsHeaderSelected` for other handlers.
            UIElement objUI = ultraGrid1.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
            if (objUI.Parent is HeaderUIElement)
            {
                bIsHeaderSelected = true;
            }
            else
            {
                bIsHeaderSelected = false; 
            }

            if (e.Button == MouseButtons.Right)
            {
                if (bIsHeaderSelected == true)
                {
                    // Opens the column chooser menu at the cursor, converted to the grid's client
                    // coordinates.
                    cmsColumnChooser.Show((Control)ultraGrid1, ((Control)sender).PointToClient(Cursor.Position));
                }
                else if (ultraGridIsInEditMode == false)
                {
                    // A right-click on an unselected row makes that row the only selected and
                    // active row. Right-clicking a row already in the selection keeps a multi-row
                    // selection intact. This does nothing while in edit mode.
                    UltraGridRow row = objUI.GetContext(typeof(UltraGridRow)) as UltraGridRow;
                    if (row != null && !ultraGrid1.Selected.Rows.Contains(row))
                    {
                        ultraGrid1.Selected.Rows.Clear();
                        ultraGrid1.Selected.Rows.Add(row);
                        ultraGrid1.ActiveRow = row;
                    }
                }
            }
        }

        private void FilmManagement_Activated(object sender, EventArgs e)
        {
          // Reloads the film data for the current patient each time the form becomes active, so
          // changes made in other windows appear.
          this.LoadFilmManager(this.PatientID, true, DefaultableBoolean.False);
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer components only on an explicit dispose. The base form then
            // releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
