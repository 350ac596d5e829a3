/*
 * Drives the print and preview side of a document picker dialog: it loads a chosen document into
 * either a Word-based editor or a PDF viewer, prints or saves it, and records each print or save
 * as a document archive row. The form keeps one engine active at a time, and ClearReportingSystem
 * must run before another document is loaded or the form closes. Print and save share the same
 * step: BuildDocumentArchiveRow reads the engine's file from disk, and the result is either
 * uploaded to the datastore or merged into the order dataset, depending on _UploadDocument. Grid
 * selection handlers cache the selected row's org structure, description and language for use when
 * the archive row is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;

using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Peripherals;
using Velneto.LandeTor.r2Common.Peripherals.Printing;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Views;
using DSDetails = Velneto.LandeTor.Datastore.DSDetails;

namespace Velneto.LandeTor.r2Common.Reporting
{
    public partial class DocumentPickerDialog : RISForm
    {
        /// <summary>
        /// Shows an archived document in the viewer. When no bytes are passed, they are fetched by
        /// key from the datastore, and the first DOCUMENT_ARCHIVE row is used. The bytes are always
        /// written to a .doc file under the reporting folder before either engine opens it.
        /// </summary>
        private void loadArchiveDocument(byte[] aArchiveDoc, decimal aDocKey)
        {
            if ( aArchiveDoc == null )
            {
                DataStore lDataStore = RISDataStore.getInstance();
                DocumentArchive lArchive = lDataStore.getDocument( aDocKey );
                aArchiveDoc = lArchive.DOCUMENT_ARCHIVE[0].DOCUMENT;
            }
            // The file name is the key plus an extension, e.g. key 42 gives "...42.doc" under the
            // combined reporting paths, so opening the same key again overwrites the earlier file.
            var path = ReportingSettings.ReportingPath + GUIConfiguration.getInstance().ReportingPath + aDocKey + ".doc";
            File.WriteAllBytes(path, aArchiveDoc);
            // The Word engine is created from the shell's install check, but the branch below
            // decides with the factory's own flags, so both must agree for the Word path to have
            // an engine.
            if ( RISShellView.getInstance().IsWordInstalled )
            {
                viewer.ReportingSystem = WordProxyInf.WordProxyFactory.CreateInstance();
            }
            // if we should use adobe or aspose create pdf document
            if ( !WordProxyInf.WordProxyFactory.UseAdobeInsteadOfWord && WordProxyInf.WordProxyFactory.IsWordInstalled )
            {
                viewer.ReportingSystem.Open( path );
                viewer.Controls.Add( viewer.ReportingSystem.ProvideEditorControl() );
                // The document is unprotected so it can be edited, and Saved is then set to true
                // so that, in the engine's terms, the fresh copy counts as unchanged.
                viewer.ReportingSystem.UnProtect();
                viewer.ReportingSystem.Saved = true;
            }
            else
            {
                // Without Word, the .doc is converted to a PDF next to it, e.g. "...42.pdf", and
                // only that PDF is shown. asposeHelper keeps the opened document, so later saving
                // and printing go through it.
                asposeHelper.OpenExistingDocument(path);
                var newPath = ReportingSettings.ReportingPath +
                  GUIConfiguration.getInstance().ReportingPath + aDocKey + ".pdf";
                asposeHelper.SaveAsPDF( newPath );
                viewer.PDFsystem = Velneto.LandeTor.r2Common.Reporting.PDFViewerFactory.GetPDFViewer();
                viewer.PDFsystem.Open( newPath );
                viewer.Controls.Add( viewer.PDFsystem.GetControl() );
            }
        }

        /// <summary>
        /// Only in upload mode does closing release the engine and drop the _DSC and _DWC
        /// references. Otherwise the form leaves them as they are.
        /// </summary>
        private void f_FormClosing( object sender, FormClosingEventArgs e )
        {
            if ( _UploadDocument )
            {
                if ( viewer.ReportingSystem != null || viewer.PDFsystem != null)
                {
                    ClearReportingSystem();
                    _DSC = null;
                    _DWC = null;
                }
            }
        }

        private void btnCancel_Click( object sender, EventArgs e )
        {
            // In batch printing, the shared printer field is overwritten with a fixed marker
            // string in place of any chosen printer name.
            if ( sBatchPrint )
            {
                sSelectedPrinter = "Cancel_Click";
            }

            StartedPrinting = false;
            Close();
        }

        private void btnPrint_Click( object sender, EventArgs e )
        {
            // In bulk-and-approve mode the button toggles between printing and pausing. Start and
            // Pause both export and switch to Continue, labelled "Pause". Continue only switches
            // back to Pause, labelled "Continue", and exports nothing, so each export happens on a
            // click that resumes.
            if ( mBulkAndApprove )
            {
                switch ( mPauseMode )
                {
                case PrintState.Pause:
                    btnPrint.Text = GUIIntercept.ApplyTranslation( @"Pause" );
                    mPauseMode = PrintState.Continue;
                    deliveryMethod = DeliveryEnum.Print;
                    ExportDocuments();
                    ClearReportingSystem();
                    break;
                case PrintState.Continue:
                    btnPrint.Text = GUIIntercept.ApplyTranslation( @"Continue" );
                    mPauseMode = PrintState.Pause;
                    break;
                case PrintState.Start:
                    mPauseMode = PrintState.Continue;
                    btnPrint.Text = GUIIntercept.ApplyTranslation( @"Pause" );
                    deliveryMethod = DeliveryEnum.Print;
                    ExportDocuments();
                    ClearReportingSystem();
                    break;
                }
            }
            else
            {
                deliveryMethod = DeliveryEnum.Print;
                ExportDocuments();
                ClearReportingSystem();
            }
        }

        /// <summary>
        /// Releases whichever engine is loaded. The Word editor is closed together with its
        /// application object, and the PDF path disposes the aspose helper before it removes and
        /// closes the viewer control. Each reference is set to null, so calling this again does
        /// nothing.
        /// </summary>
        private void ClearReportingSystem()
        {
            if (!WordProxyInf.WordProxyFactory.UseAdobeInsteadOfWord
                && WordProxyInf.WordProxyFactory.IsWordInstalled
                && viewer.ReportingSystem != null
                )
            {
                viewer.ReportingSystem.Close();
                viewer.ReportingSystem.CloseApplicationObject();
                viewer.ReportingSystem = null;
            }
            if (viewer.PDFsystem != null)
            {
                asposeHelper.Dispose();
                viewer.Controls.Remove(viewer.PDFsystem.GetControl());
                viewer.PDFsystem.Close();
                viewer.PDFsystem = null;
            }
        }

        /// <summary>
        /// Archives the current document as printed and then distributes it. In upload mode the
        /// archive is sent straight to the datastore, and a printer already in sSelectedPrinter
        /// means printing at once. In order mode the row is merged into _DSC and distributed only
        /// when sDocKey is 0. After that, the row's first print is counted.
        /// </summary>
        private void sendRowToPrinter( UltraGridRow row )
        {
            if ( _UploadDocument )
            {
                // switch to upload directly, BugFix 209769
                UploadArchiveRowsDirectly( BuildDocumentArchiveRow( true, false ) );
                if ( sSelectedPrinter != "" )
                {
                    PrintPendingDocument( sSelectedPrinter, sNumCopies );
                }
                else
                {
                    if ( sBatchPrint )
                    {
                        // In batch mode the first row fixes the printer and copy count, and later
                        // rows then take the PrintPendingDocument branch above.
                        sSelectedPrinter = cmbPrinters.SelectedItem.ToString();
                        sNumCopies = ( int )nudNumCopies.Value;
                    }
                    DistributePendingDocument();
                }
            }
            else
            {
                AttachArchiveRowsToDSC( BuildDocumentArchiveRow( row, true, false ) );
                if ( sDocKey == 0 )
                {
                    DistributePendingDocument();
                }
            }
            // The count runs only on the row's first print, because Printed is set to true below.
            // Generated documents are counted per document key, e.g. a key seen once already goes
            // from 1 to 2. Archived documents are recorded only when they were created in this
            // dialog.
            if ( row != null && !( bool )row.Cells[Printed].Value )
            {
                if ( row.Cells[DocumentKeyColName].Text.Trim() != "" )
                {
                    if ( printedDocuments.ContainsKey( decimal.Parse( row.Cells[DocumentKeyColName].Text.Trim() ) ) )
                    {
                        int printed = int.Parse( printedDocuments[decimal.Parse( row.Cells[DocumentKeyColName].Text.Trim() )].ToString() );
                        printedDocuments[decimal.Parse( row.Cells[DocumentKeyColName].Text.Trim() )] = ++printed;
                    }
                    else
                    {
                        printedDocuments[decimal.Parse( row.Cells[DocumentKeyColName].Text.Trim() )] = 1;
                    }
                }
                else
                {
                    if ( totalNewArchivedDocuments.Contains( decimal.Parse( row.Cells[DocumentArchiveKeyColName].Text.Trim() ) ) )
                    {
                        printedNewArchivedDocuments.Add( decimal.Parse( row.Cells[DocumentArchiveKeyColName].Text.Trim() ) );
                    }
                }
            }
            if (row != null)
            {
                row.Cells[Printed].Value = true;
                row.Update();
            }
        }

        /// <summary>
        /// Prints the pending document once through whichever engine is active, then clears
        /// _PrintPending so a repeated call does nothing. In order mode the engine is released
        /// afterwards, and a failure while releasing is logged rather than raised.
        /// </summary>
        private void PrintPendingDocument( string SelectedPrinter, int NumCopies )
        {
            if ( _PrintPending )
            {
                if ( RISShellView.getInstance().IsWordInstalled
                    && !WordProxyInf.WordProxyFactory.UseAdobeInsteadOfWord)
                {
                    PrintEngine.Print(viewer.ReportingSystem, SelectedPrinter, NumCopies );
                }
                else
                {
                    PrintEngine.Print(asposeHelper, SelectedPrinter, NumCopies);
                }

                if ( !_UploadDocument )
                {
                    try
                    {
                        ClearReportingSystem();
                    }
                    catch ( Exception e )
                    {
                        Logger.Log( 124865m, "viewer.ReportingSystem.Close exception: " + e );
                    }
                }
                _PrintPending = false;
            }
        }

        /// <summary>
        /// Builds a document archive row, plus a distribution row when printed, from the file of
        /// the active engine. The file is read from disk, so edits must be saved first, as
        /// SaveToDocumentArchive does. The rows come from DSDetails' tables but are copied by value
        /// into a new DocumentArchive, which is returned.
        /// </summary>
        private DocumentArchive BuildDocumentArchiveRow( bool printed, bool addToTotalNewArchivedDocuments )
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                DocumentArchive.DOCUMENT_ARCHIVERow lDocArchiveRow = DSDetails.DocumentArchive.DOCUMENT_ARCHIVE.NewDOCUMENT_ARCHIVERow();
                DocumentArchive.DOC_ARCHIVE_DISTRIBUTIONRow lDocArchiveDistributionRow = DSDetails.DocumentArchive.DOC_ARCHIVE_DISTRIBUTION.NewDOC_ARCHIVE_DISTRIBUTIONRow();

                lDocArchiveRow.CREATOR_PERSON_KEY = UserContext.getInstance().userPersonKey;
                lDocArchiveRow.CREATION_DATE = DateTime.Now;
                if (RISShellView.getInstance().IsWordInstalled
                    && !WordProxyInf.WordProxyFactory.UseAdobeInsteadOfWord)
                {
                    lDocArchiveRow.DOCUMENT = FileHelper.ReadAllBytes(viewer.ReportingSystem.FileName);
                }
                else lDocArchiveRow.DOCUMENT = FileHelper.ReadAllBytes(asposeHelper.FileName);

                // PTS ID 158312 - For manual attaching of the sure path documents from order page
                // and "viewer_open"
                decimal lOrderKey = new Decimal( -1, -1, -1, true, 0 );
                // A negative order key is replaced by orderKeyForManualUploading. Either way the
                // chosen key becomes both the ORDER_KEY and, when no PPS is loaded, the
                // GENERIC_KEY.
                if ( _DSC.orderDetail.ORDERS[0].ORDER_KEY < 0 )
                {
                    lOrderKey = orderKeyForManualUploading;
                }
                else
                {
                    lOrderKey = _DSC.orderDetail.ORDERS[0].ORDER_KEY;
                }
                lDocArchiveRow.ORDER_KEY = lOrderKey;

                if ( _DSC.ppsDetail != null && _DSC.ppsDetail.PPS.Count > 0 )
                {
                    lDocArchiveRow.GENERIC_KEY = _DSC.ppsDetail.PPS[0].PPS_KEY;
                    lDocArchiveRow.GENERIC_KEY_TYPE = @"PPS_KEY";
                }
                else
                {
                    lDocArchiveRow.GENERIC_KEY = lOrderKey;
                    lDocArchiveRow.GENERIC_KEY_TYPE = @"ORDER_KEY";
                }

                // The selection handler stores decimal.MinValue, an empty string and -1 when the
                // grid row has no value, so these three tests leave the columns unset in those
                // cases.
                if ( m_decSelectedOrgStructureKey > 0 )
                {
                    lDocArchiveRow.ORG_STRUCTURE_KEY = m_decSelectedOrgStructureKey;
                }

                if( m_strSelectedDescription != string.Empty )
                {
                    lDocArchiveRow.DOCUMENT_DESCRIPTION = m_strSelectedDescription;
                }

                if( m_decSelectedLanguageKey > 0 )
                {
                    lDocArchiveRow.LANGUAGE_KEY = m_decSelectedLanguageKey;
                }

                if ( printed )
                {
                    // PatientPreference counts as Print or Email according to
                    // preferredDeliveryMethod. Any other method leaves the distribution row empty,
                    // and this overload then does not add it.
                    if ( deliveryMethod == DeliveryEnum.Print
                            ||
                            ( deliveryMethod == DeliveryEnum.PatientPreference
                                && preferredDeliveryMethod == DeliveryEnum.Print
                             )
                        )
                    {
                        lDocArchiveDistributionRow.DOCUMENT_ARCHIVE_KEY = lDocArchiveRow.DOCUMENT_ARCHIVE_KEY;
                        lDocArchiveDistributionRow.PREFERRED_DELIVERY_METHOD_KEY = ( decimal )GUIConfiguration.getInstance().PrintDeliveryMethodKey;
                        // Print delivery also refreshes the shared printer and copy fields from
                        // the controls, so later calls to PrintPendingDocument use the same
                        // values.
                        sSelectedPrinter = cmbPrinters.SelectedItem.ToString();
                        sNumCopies = ( int )nudNumCopies.Value;
                        lDocArchiveDistributionRow.SENT_TO = sSelectedPrinter;
                        lDocArchiveDistributionRow.COPIES = ( decimal )sNumCopies;
                    }
                    else if ( deliveryMethod == DeliveryEnum.Email
                            ||
                            ( deliveryMethod == DeliveryEnum.PatientPreference
                                && preferredDeliveryMethod == DeliveryEnum.Email
                            )
                        )
                    {
                        lDocArchiveDistributionRow.DOCUMENT_ARCHIVE_KEY = lDocArchiveRow.DOCUMENT_ARCHIVE_KEY;
                        lDocArchiveDistributionRow.PREFERRED_DELIVERY_METHOD_KEY = ( decimal )GUIConfiguration.getInstance().EmailDeliveryMethodKey;
                        lDocArchiveDistributionRow.SENT_TO = sPatientEmailAddress;
                        lDocArchiveDistributionRow.COPIES = 1;
                    }
                }

                // In batch printing a known document type is reused. Otherwise it is read from the
                // first selected row of the grid on the active tab and cached in sDocTypeKey for
                // later batch rows.
                if ( sDocTypeKey != 0 && sBatchPrint )
                {
                    lDocArchiveRow.DOCUMENT_TYPE_KEY = sDocTypeKey;
                }
                else
                {
                    UltraGrid currentGrid = ultraTabControl1.SelectedTab.TabPage.Controls[0] as UltraGrid;
                    DataRowView rowView2 = currentGrid.Selected.Rows[0].ListObject as DataRowView;
                    DataRow lDocumentsRow = rowView2.Row;
                    sDocTypeKey = decimal.Parse( lDocumentsRow[DocumentTypeKeyColName].ToString() );
                    lDocArchiveRow.DOCUMENT_TYPE_KEY = sDocTypeKey;
                }

                // The new row is also shown in the stored-documents grid, flagged in its PRINTED
                // column with the printed argument.
                AddArchiveRowToGrid( _FlatStoredDocuments, lDocArchiveRow, "PRINTED", printed, addToTotalNewArchivedDocuments );

                DocumentArchive lDocArchive = new DocumentArchive();
                // Copying ItemArray moves values only, so the returned dataset holds its own rows,
                // apart from DSDetails' tables.
                lDocArchive.DOCUMENT_ARCHIVE.Rows.Add( lDocArchiveRow.ItemArray );
                if ( printed ) lDocArchive.DOC_ARCHIVE_DISTRIBUTION.Rows.Add( lDocArchiveDistributionRow.ItemArray );
                return lDocArchive;
            }
            catch ( Exception e )
            {
                // Failures are logged and rethrown, and the finally block still restores the
                // cursor.
                Logger.Log( 124865m, "BuildDocumentArchiveRow exception: " + e );
                throw;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// This overload takes the document type from the given grid row and reads the file of the
        /// engine that opened the document. Unlike the other overload, it adds the distribution row even when printed is
        /// false.
        /// </summary>
        private DocumentArchive BuildDocumentArchiveRow( UltraGridRow currentRow, bool printed, bool addToTotalNewArchivedDocuments )
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                DocumentArchive.DOCUMENT_ARCHIVERow lDocArchiveRow = DSDetails.DocumentArchive.DOCUMENT_ARCHIVE.NewDOCUMENT_ARCHIVERow();
                DocumentArchive.DOC_ARCHIVE_DISTRIBUTIONRow lDocArchiveDistributionRow = DSDetails.DocumentArchive.DOC_ARCHIVE_DISTRIBUTION.NewDOC_ARCHIVE_DISTRIBUTIONRow();

                lDocArchiveRow.CREATOR_PERSON_KEY = UserContext.getInstance().userPersonKey;
                lDocArchiveRow.CREATION_DATE = DateTime.Now;
                if (RISShellView.getInstance().IsWordInstalled
                    && !WordProxyInf.WordProxyFactory.UseAdobeInsteadOfWord)
                {
                    lDocArchiveRow.DOCUMENT = FileHelper.ReadAllBytes(viewer.ReportingSystem.FileName);
                }
                else lDocArchiveRow.DOCUMENT = FileHelper.ReadAllBytes(asposeHelper.FileName);

                // PTS ID 158312 - For manual attaching of the sure path documents from order page
                // and "viewer_open"
                decimal lOrderKey = new Decimal( -1, -1, -1, true, 0 );
                // As in the other overload, a negative order key switches to the manual-upload
                // key.
                if ( _DSC.orderDetail.ORDERS[0].ORDER_KEY < 0 )
                {
                    lOrderKey = orderKeyForManualUploading;
                }
                else
                {
                    lOrderKey = _DSC.orderDetail.ORDERS[0].ORDER_KEY;
                }
                lDocArchiveRow.ORDER_KEY = lOrderKey;

                // The archive row is linked to the PPS only when a PPS row is loaded.
                if ( _DSC.ppsDetail != null && _DSC.ppsDetail.PPS.Count > 0 )
                {
                    lDocArchiveRow.GENERIC_KEY = _DSC.ppsDetail.PPS[0].PPS_KEY;
                    lDocArchiveRow.GENERIC_KEY_TYPE = @"PPS_KEY";
                }
                else
                {
                    lDocArchiveRow.GENERIC_KEY = lOrderKey;
                    lDocArchiveRow.GENERIC_KEY_TYPE = @"ORDER_KEY";
                }

                if ( m_decSelectedOrgStructureKey > 0 )
                {
                    lDocArchiveRow.ORG_STRUCTURE_KEY = m_decSelectedOrgStructureKey;
                }

                if( m_strSelectedDescription != string.Empty )
                {
                    lDocArchiveRow.DOCUMENT_DESCRIPTION = m_strSelectedDescription;
                }

                if( m_decSelectedLanguageKey > 0 )
                {
                    lDocArchiveRow.LANGUAGE_KEY = m_decSelectedLanguageKey;
                }

                if ( printed )
                {
                    if ( deliveryMethod == DeliveryEnum.Print
                            ||
                            ( deliveryMethod == DeliveryEnum.PatientPreference
                                && preferredDeliveryMethod == DeliveryEnum.Print
                             )
                        )
                    {
                        lDocArchiveDistributionRow.DOCUMENT_ARCHIVE_KEY = lDocArchiveRow.DOCUMENT_ARCHIVE_KEY;
                        lDocArchiveDistributionRow.PREFERRED_DELIVERY_METHOD_KEY = ( decimal )GUIConfiguration.getInstance().PrintDeliveryMethodKey;
                        // Unlike the other overload, only the printer is refreshed from the combo
                        // box here. COPIES takes whatever sNumCopies already holds.
                        sSelectedPrinter = cmbPrinters.SelectedItem.ToString();
                        lDocArchiveDistributionRow.SENT_TO = sSelectedPrinter;
                        lDocArchiveDistributionRow.COPIES = ( decimal )sNumCopies;
                    }
                    else if ( deliveryMethod == DeliveryEnum.Email
                            ||
                            ( deliveryMethod == DeliveryEnum.PatientPreference
                                && preferredDeliveryMethod == DeliveryEnum.Email
                            )
                        )
                    {
                        lDocArchiveDistributionRow.DOCUMENT_ARCHIVE_KEY = lDocArchiveRow.DOCUMENT_ARCHIVE_KEY;
                        lDocArchiveDistributionRow.PREFERRED_DELIVERY_METHOD_KEY = ( decimal )GUIConfiguration.getInstance().EmailDeliveryMethodKey;
                        lDocArchiveDistributionRow.SENT_TO = sPatientEmailAddress;
                        lDocArchiveDistributionRow.COPIES = 1;
                    }
                }
                // The type is taken from the given row's cell text, so the row must have a numeric
                // value in that column unless a batch type is already set.
                if ( sDocTypeKey != 0 && sBatchPrint )
                {
                    lDocArchiveRow.DOCUMENT_TYPE_KEY = sDocTypeKey;
                }
                else
                {
                    sDocTypeKey = decimal.Parse( currentRow.Cells[DocumentTypeKeyColName].Text );
                    lDocArchiveRow.DOCUMENT_TYPE_KEY = sDocTypeKey;
                }

                AddArchiveRowToGrid( _FlatStoredDocuments, lDocArchiveRow, "PRINTED", printed, addToTotalNewArchivedDocuments );

                DocumentArchive lDocArchive = new DocumentArchive();
                lDocArchive.DOCUMENT_ARCHIVE.Rows.Add( lDocArchiveRow.ItemArray );
                // The distribution row is added even when nothing above filled it in.
                lDocArchive.DOC_ARCHIVE_DISTRIBUTION.Rows.Add( lDocArchiveDistributionRow.ItemArray );
                return lDocArchive;
            }
            catch
            {
                // The exception is rethrown unchanged, and the finally block resets the cursor.
                throw;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Merges the built archive and distribution rows into the order dataset held by _DSC,
        /// where they stay until that dataset is saved elsewhere.
        /// </summary>
        private void AttachArchiveRowsToDSC( DocumentArchive dsDocumentArchive )
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                _DSC.orderDetail.DOCUMENT_ARCHIVE.Merge( dsDocumentArchive.DOCUMENT_ARCHIVE );
                _DSC.orderDetail.DOC_ARCHIVE_DISTRIBUTION.Merge( dsDocumentArchive.DOC_ARCHIVE_DISTRIBUTION );
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// PTS 158312 - This method is used to upload the doucments created via patient manifest. It also helps 
        /// in uploading documents for manually attaching of sure path documents from both _comNewOrder and 
        /// _viewer_open.
        /// </summary>
        /// <param name="dsDocument"></param>
        private void UploadArchiveRowsDirectly( DocumentArchive dsDocument )
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                // Sends the archive rows to the datastore at once, rather than merging them into
                // _DSC as AttachArchiveRowsToDSC does.
                DataStore dataStore = RISDataStore.getInstance();
                dataStore.uploadDocument( dsDocument );
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void chkPreview_CheckedChanged( object sender, EventArgs e )
        {
            // Turning preview on also stops document building at print time. When no Word document
            // is loaded, the selection handler is replayed to load one, and in PDF mode
            // ReportingSystem is always null, so this always runs there.
            if ( chkPreview.Checked )
            {
                _BuildDocumentOnPrint = false;
                ShowViewer();
                if ( viewer.ReportingSystem == null || viewer.ReportingSystem.Document == null )
                {
                    ultraGridDocuments_AfterSelectChange( ( ultraTabControl1.SelectedTab.TabPage.Controls[0] as UltraGrid ), null );
                }
            }
            else
            {
                // Turning preview off disables saving and releases the engine along with hiding
                // the panel.
                btn_Save.Enabled = false;
                HideViewer();
                ClearReportingSystem();
            }
        }

        // TTP: 42304 - Translations should come from the same source 
        // i.e. computed column contains value of translated string in the DS, so we should only do this once and 
        //      then be done with it
        string strRadiologist = GUIIntercept.ApplyTranslation( "Radiologist" );

        /// <summary>
        /// Reacts only when the sender is the grid on the active tab. It then detaches itself from
        /// all five grids, so it runs once, and replays the preview handler.
        /// </summary>
        private void grid_AfterRowActivate( object sender, EventArgs e )
        {
            UltraGrid grid = ( UltraGrid )ultraTabControl1.SelectedTab.TabPage.Controls[0];
            if (sender as UltraGrid == grid)
            {
                EventHelper.UnRegisterEvent(ugPrintedDocs, "AfterRowActivate", new EventHandler(grid_AfterRowActivate));
                EventHelper.UnRegisterEvent(ugPSCDocs, "AfterRowActivate", new EventHandler(grid_AfterRowActivate));
                EventHelper.UnRegisterEvent(ugRequestedProcedures, "AfterRowActivate", new EventHandler(grid_AfterRowActivate));
                EventHelper.UnRegisterEvent(ugSeriesDocs, "AfterRowActivate", new EventHandler(grid_AfterRowActivate));
                EventHelper.UnRegisterEvent(ugLetterStreamDocs, "AfterRowActivate", new EventHandler(grid_AfterRowActivate));
                chkPreview_CheckedChanged(chkPreview, null);
            }
        }

        /// <summary>
        /// Maximises the form and moves the splitter to Panel1's minimum size, giving the viewer
        /// panel as much width as it can have.
        /// </summary>
        private void ShowViewer()
        {
            splitContainer1.Panel2Collapsed = false;
            if ( WindowState != FormWindowState.Maximized )
                WindowState = FormWindowState.Maximized;
            splitContainer1.SplitterDistance = splitContainer1.Panel1MinSize;
        }

        private void HideViewer()
        {
            splitContainer1.Panel2Collapsed = true;
            if ( WindowState != FormWindowState.Normal )
                WindowState = FormWindowState.Normal;
        }


        /// <summary>
        /// Also called with a null event argument. Only the grid on the active tab changes the
        /// loaded document and the cached selection, but every sender gets its tab caption updated.
        /// </summary>
        private void ultraGridDocuments_AfterSelectChange( object sender, AfterSelectChangeEventArgs e )
        {
            UltraGrid currentGrid = sender as  UltraGrid;
            if( !_BuildDocumentOnPrint && ! chkPreview.Checked )
                _BuildDocumentOnPrint = true;
            UltraGrid grid = ( ultraTabControl1.SelectedTab.TabPage.Controls[0] as UltraGrid );
            if ( currentGrid == grid )
            {
                // The previous document is released before anything else, so a selection that
                // loads nothing leaves the viewer empty.
                ClearReportingSystem();

                if ( currentGrid.Selected.Rows.Count > 0 )
                {
                    // Set the organization structure and document description fields
                    if ( currentGrid.Selected.Rows[0].Cells.Exists( orgStructureKeyColName ) &&
                        currentGrid.Selected.Rows[0].Cells[orgStructureKeyColName] != null &&
                        currentGrid.Selected.Rows[0].Cells[orgStructureKeyColName].Value != DBNull.Value )
                    {
                        m_decSelectedOrgStructureKey = ( decimal )currentGrid.Selected.Rows[0].Cells[orgStructureKeyColName].Value;
                    }
                    else    // not set
                    {
                        m_decSelectedOrgStructureKey = decimal.MinValue;
                    }

                    if ( currentGrid.Selected.Rows[0].Cells.Exists( DescriptionColName ) &&
                        currentGrid.Selected.Rows[0].Cells[DescriptionColName] != null &&
                        currentGrid.Selected.Rows[0].Cells[DescriptionColName].Value != DBNull.Value )
                    {
                        m_strSelectedDescription = ( String )currentGrid.Selected.Rows[0].Cells[DescriptionColName].Value;
                    }
                    else
                    {
                        m_strSelectedDescription = string.Empty;
                    }

                    if(  currentGrid.Selected.Rows[0].Cells.Exists( DocumentLanguageKeyColName ) &&
                        currentGrid.Selected.Rows[0].Cells[DocumentLanguageKeyColName] != null &&
                        currentGrid.Selected.Rows[0].Cells[DocumentLanguageKeyColName].Value != DBNull.Value )
                    {
                        m_decSelectedLanguageKey = ( decimal )currentGrid.Selected.Rows[0].Cells[DocumentLanguageKeyColName].Value;
                    }
                    else
                    {
                        m_decSelectedLanguageKey = -1;
                    }
                    if ( chkPreview.Checked )
                    {
                        ShowViewer();
                        // A document is loaded only when the active row is one of the selected
                        // rows. Otherwise the viewer stays empty.
                        if ( currentGrid.ActiveRow != null && currentGrid.Selected.Rows.Contains( currentGrid.ActiveRow ) )
                        {
                            LoadDocument( currentGrid );
                        }
                    }
                }
            }
            // The grid's parent must be a tab page control, or this cast makes the next line fail.
            // Any earlier "(...)" suffix is removed before the new count is added, e.g. "Letters
            // (1/5)" becomes "Letters (2/5)" after a second row is selected, or "Letters (0)" when
            // no rows are visible.
            UltraTab tab = ( UltraTab )( currentGrid.Parent as UltraTabPageControl ).Tab;
            string strTabText = tab.Text;

            if ( strTabText.Contains( "(" ) )
                strTabText = strTabText.Remove( strTabText.IndexOf( "(" ) ).Trim();

            if ( currentGrid.Rows.VisibleRowCount == 0 )
                strTabText += " (0)";
            else
                strTabText +=
                    " (" + currentGrid.Selected.Rows.Count + "/" + currentGrid.Rows.VisibleRowCount + ")";

            tab.Text = strTabText;
            // Check to save button
            btn_Save.Enabled = chkPreview.Checked && currentGrid.Selected.Rows.Count > 0;

            if ( chkPreview.Checked ) 
            {
                refresh();
            }
        }
        /// <summary>
        /// Hides the form behind a loading screen and moves the splitter one step out and back,
        /// which makes the panels lay out again. Tag holds a marker string only while this runs.
        /// </summary>
        private void refresh()
        {
            Tag = @"NoBWNoSuspendLayout";
            GuiHelper.HideWithLoadingScreen( this );
            splitContainer1.SplitterDistance++;
            splitContainer1.SplitterDistance--;
            GuiHelper.RemoveLoadingScreen( this );
            Tag = null;
        }

        /// <summary>
        /// Uses the active row when it is selected, otherwise the first selected row, so at least
        /// one row must be selected.
        /// </summary>
        private void LoadDocument( UltraGrid aGrid )
        {
            UltraGridRow row = null;
            if ( aGrid.Selected.Rows.Contains( aGrid.ActiveRow ) )
            {
                row = aGrid.ActiveRow;
            }
            else
            {
                row = aGrid.Selected.Rows[0];
            }
            LoadDocument( row );
        }

        private void LoadDocument( UltraGridRow row )
        {
            // A row with a document key is a generated document: its SPS, requested procedure and
            // series keys are recorded first, then the separate lower-case loadDocument opens it.
            // Rows without that key are archived documents, which are loaded from the row's bytes
            // or fetched by their archive key.
            if ( row.Cells[DocumentKeyColName].Text != "" )
            {
                SelectedSpsID = ( decimal )row.Cells[spsIDColName].Value;
                SelectedRequestedProcedureID = ( decimal )row.Cells[RequestedProcedureIDColName].Value;
                SelectedSeriesKey = ( decimal )row.Cells[seriesKeyColName].Value;
                loadDocument( ( decimal )row.Cells[DocumentKeyColName].Value );
            }
            else
            {
                if ( row.Cells[DocumentColName].Value == DBNull.Value )   // If the document is not saved in the ArchiveDocument, extract it from the datastore
                {
                    loadArchiveDocument( null, ( decimal )row.Cells[DocumentArchiveKeyColName].Value );
                }
                else
                {
                    loadArchiveDocument( ( byte[] )row.Cells[DocumentColName].Value, ( decimal )row.Cells[DocumentArchiveKeyColName].Value );
                }
            }
        }

        #region Handle key events

        private void nudNumCopies_KeyDown( object sender, KeyEventArgs e )
        {
            // Blocks decimal and separator keys so that only whole copy counts can be typed.
            if ( e.KeyData == Keys.Decimal || e.KeyData == Keys.OemPeriod || e.KeyData == Keys.Oemcomma )
                e.SuppressKeyPress = true;
        }

        private void nudNumCopies_Validating( object sender, CancelEventArgs e )
        {
            // Casting to int drops any fraction, e.g. 2.7 becomes 2.
            nudNumCopies.Value = ( int )nudNumCopies.Value;
        }

        #endregion Handle key events

        /// <summary>
        /// Widens the printer drop-down to fit the item with the most characters, the first one on
        /// ties, measured in the combo box font and padded by 10 pixels. An empty list gives a
        /// width of 10.
        /// </summary>
        private void cmbPrinters_DropDown( object sender, EventArgs e )
        {
            Graphics g = this.CreateGraphics();
            int nLongestString = 0;
            int nDropDownWidth = 0;
            foreach ( string strItem in cmbPrinters.Items )
            {
                if ( strItem.Length > nLongestString )
                {
                    nDropDownWidth = ( int )g.MeasureString( strItem, cmbPrinters.Font ).Width;
                    nLongestString = strItem.Length;
                }
            }
            cmbPrinters.DropDownWidth = nDropDownWidth + 10;
            g.Dispose();
            g = null;
        }

        private void DocumentPickerDialog_Load( object sender, EventArgs e )
        {
            // In bulk-and-approve mode the dialog is marked as printing as soon as it loads.
            if( BulkAndApprove )
            {
                StartedPrinting = true;
            }
        }

        private void button1_Click( object sender, EventArgs e )
        {
            // Saves only when an engine has a document loaded. If one is still loaded after the
            // save, the selection handler runs again and reloads it, and the dialog then closes
            // with OK in every case.
            if( viewer != null && ( viewer.ReportingSystem != null && viewer.ReportingSystem.Document != null || viewer.PDFsystem != null ) )
            {
                SaveToDocumentArchive();
                if (viewer != null &&
                    (viewer.ReportingSystem != null && viewer.ReportingSystem.Document != null || viewer.PDFsystem != null))
                {
                    ultraGridDocuments_AfterSelectChange((ultraTabControl1.SelectedTab.TabPage.Controls[0] as UltraGrid), null);
                }
            }

            DialogResult = DialogResult.OK;
            StartedPrinting = false;
            Close();
        }

        /// <summary>
        /// Saves the viewer's document to disk before archiving, because BuildDocumentArchiveRow
        /// reads the bytes from the engine's file. The row is built as not printed and added to the
        /// new-archive list, then uploaded or merged into _DSC, as _UploadDocument decides.
        /// </summary>
        private void SaveToDocumentArchive()
        {
            // Save document in document archive
            if ( RISShellView.getInstance().IsWordInstalled
                && !WordProxyInf.WordProxyFactory.UseAdobeInsteadOfWord)
            {
                if ( viewer != null && viewer.ReportingSystem != null && viewer.ReportingSystem.Document != null )
                {
                    viewer.ReportingSystem.FinalizeReport();
                    viewer.ReportingSystem.Save();
                    if ( _UploadDocument )
                    {
                        UploadArchiveRowsDirectly(BuildDocumentArchiveRow(false, true));
                    }
                    else
                    {
                        AttachArchiveRowsToDSC(BuildDocumentArchiveRow( false, true ) );
                    }
                }
            }
            else
            {
                if ( viewer != null && viewer.PDFsystem != null && asposeHelper.Document != null )
                {
                    // In PDF mode the aspose document is written back as .doc to its own file
                    // name, so the archived bytes are Word format in both modes.
                    asposeHelper.SaveAsDoc( asposeHelper.FileName );
                    if ( _UploadDocument )
                    {
                        UploadArchiveRowsDirectly(BuildDocumentArchiveRow(false, true));
                    }
                    else
                    {
                        AttachArchiveRowsToDSC(BuildDocumentArchiveRow( false, true ) );
                    }
                }
            }
        }
    }
}
