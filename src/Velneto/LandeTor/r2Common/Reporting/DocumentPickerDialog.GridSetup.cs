/*
 * Builds and configures the document grids of the picker dialog. PrepareTables creates one empty
 * table schema and clones it into five per-source tables. PopulateStoredDocuments fills the stored
 * table from the data store, so PrepareTables must run first or it passes a null table. Once the
 * grids are bound, HideUnwantedColumns and SetTooltip walk each visible tab's grid by column name,
 * so their bands must carry the columns from that schema. SelectDistinct and fieldsAreEqual form a
 * separate helper that reduces a table to its unique combinations of chosen fields.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;

#endregion

namespace Velneto.LandeTor.r2Common.Reporting
{
    public partial class DocumentPickerDialog : RISForm
    {
        /// <summary>
        /// Hides key, payload and bookkeeping columns on each grid whose tab is visible; grids on
        /// hidden tabs are left alone. Tabs map to grids as 0 series, 1 PSC, 2 requested
        /// procedures, 3 letter stream and 4 printed. Unlike SetTooltip, it indexes columns without
        /// checking Exists first, so it relies on each grid's band already having every named
        /// column.
        /// </summary>
        private void HideUnwantedColumns()
        {
            // Tab 1 is the PSC grid; its study, type, description, printed and language columns
            // stay visible while the keys, raw document bytes and internal IDs are hidden.
            if (ultraTabControl1.Tabs[1].Visible)
            {
                ugPSCDocs.DisplayLayout.Bands[0].Columns[DocumentKeyColName].Hidden = true;
                ugPSCDocs.DisplayLayout.Bands[0].Columns[DocumentArchiveKeyColName].Hidden = true;
                ugPSCDocs.DisplayLayout.Bands[0].Columns[DocumentColName].Hidden = true;
                ugPSCDocs.DisplayLayout.Bands[0].Columns[PrintedDateColName].Hidden = true;
                ugPSCDocs.DisplayLayout.Bands[0].Columns[DocumentTypeKeyColName].Hidden = true;
                ugPSCDocs.DisplayLayout.Bands[0].Columns[DocumentLanguageKeyColName].Hidden = true;

                ugPSCDocs.DisplayLayout.Bands[0].Columns[spsIDColName].Hidden = true;
                ugPSCDocs.DisplayLayout.Bands[0].Columns[RequestedProcedureIDColName].Hidden = true;
                ugPSCDocs.DisplayLayout.Bands[0].Columns[seriesKeyColName].Hidden = true;

                ugPSCDocs.DisplayLayout.Bands[0].Columns[orgStructureKeyColName].Hidden = true;
                ugPSCDocs.DisplayLayout.Bands[0].Columns[DocumentDescriptionColName].Hidden = true;
                ugPSCDocs.DisplayLayout.Bands[0].Columns[HideTypeColName].Hidden = true;
            }

            // The series grid hides the same set of columns as the PSC grid.
            if (ultraTabControl1.Tabs[0].Visible)
            {
                ugSeriesDocs.DisplayLayout.Bands[0].Columns[DocumentKeyColName].Hidden = true;
                ugSeriesDocs.DisplayLayout.Bands[0].Columns[DocumentArchiveKeyColName].Hidden = true;
                ugSeriesDocs.DisplayLayout.Bands[0].Columns[DocumentColName].Hidden = true;
                ugSeriesDocs.DisplayLayout.Bands[0].Columns[PrintedDateColName].Hidden = true;
                ugSeriesDocs.DisplayLayout.Bands[0].Columns[DocumentTypeKeyColName].Hidden = true;
                ugSeriesDocs.DisplayLayout.Bands[0].Columns[DocumentLanguageKeyColName].Hidden = true;
                ugSeriesDocs.DisplayLayout.Bands[0].Columns[spsIDColName].Hidden = true;
                ugSeriesDocs.DisplayLayout.Bands[0].Columns[RequestedProcedureIDColName].Hidden = true;
                ugSeriesDocs.DisplayLayout.Bands[0].Columns[seriesKeyColName].Hidden = true;
                ugSeriesDocs.DisplayLayout.Bands[0].Columns[orgStructureKeyColName].Hidden = true;
                ugSeriesDocs.DisplayLayout.Bands[0].Columns[DocumentDescriptionColName].Hidden = true;
                ugSeriesDocs.DisplayLayout.Bands[0].Columns[HideTypeColName].Hidden = true;
            }

            // The printed grid differs from the others: it hides DocumentStudy but keeps
            // PrintedDateColName and DocumentDescriptionColName visible.
            if (ultraTabControl1.Tabs[4].Visible)
            {
                ugPrintedDocs.DisplayLayout.Bands[0].Columns[DocumentKeyColName].Hidden = true;
                ugPrintedDocs.DisplayLayout.Bands[0].Columns[DocumentArchiveKeyColName].Hidden = true;
                ugPrintedDocs.DisplayLayout.Bands[0].Columns[DocumentColName].Hidden = true;
                ugPrintedDocs.DisplayLayout.Bands[0].Columns[DocumentStudy].Hidden = true;
                ugPrintedDocs.DisplayLayout.Bands[0].Columns[DocumentTypeKeyColName].Hidden = true;
                ugPrintedDocs.DisplayLayout.Bands[0].Columns[DocumentLanguageKeyColName].Hidden = true;
                ugPrintedDocs.DisplayLayout.Bands[0].Columns[orgStructureKeyColName].Hidden = true;
                ugPrintedDocs.DisplayLayout.Bands[0].Columns[spsIDColName].Hidden = true;
                ugPrintedDocs.DisplayLayout.Bands[0].Columns[RequestedProcedureIDColName].Hidden = true;
                ugPrintedDocs.DisplayLayout.Bands[0].Columns[seriesKeyColName].Hidden = true;
                ugPrintedDocs.DisplayLayout.Bands[0].Columns[HideTypeColName].Hidden = true;
            }

            // The requested procedures grid hides the same set of columns as the PSC and series
            // grids.
            if (ultraTabControl1.Tabs[2].Visible)
            {
                ugRequestedProcedures.DisplayLayout.Bands[0].Columns[DocumentKeyColName].Hidden = true;
                ugRequestedProcedures.DisplayLayout.Bands[0].Columns[DocumentArchiveKeyColName].Hidden = true;
                ugRequestedProcedures.DisplayLayout.Bands[0].Columns[DocumentColName].Hidden = true;
                ugRequestedProcedures.DisplayLayout.Bands[0].Columns[PrintedDateColName].Hidden = true;
                ugRequestedProcedures.DisplayLayout.Bands[0].Columns[DocumentTypeKeyColName].Hidden = true;
                ugRequestedProcedures.DisplayLayout.Bands[0].Columns[DocumentLanguageKeyColName].Hidden = true;
                ugRequestedProcedures.DisplayLayout.Bands[0].Columns[spsIDColName].Hidden = true;
                ugRequestedProcedures.DisplayLayout.Bands[0].Columns[RequestedProcedureIDColName].Hidden = true;
                ugRequestedProcedures.DisplayLayout.Bands[0].Columns[seriesKeyColName].Hidden = true;
                ugRequestedProcedures.DisplayLayout.Bands[0].Columns[orgStructureKeyColName].Hidden = true;
                ugRequestedProcedures.DisplayLayout.Bands[0].Columns[DocumentDescriptionColName].Hidden = true;
                ugRequestedProcedures.DisplayLayout.Bands[0].Columns[HideTypeColName].Hidden = true;
            }

            // The letter stream grid hides the full PSC set and DocumentStudy as well.
            if (ultraTabControl1.Tabs[3].Visible)
            {
                ugLetterStreamDocs.DisplayLayout.Bands[0].Columns[DocumentStudy].Hidden = true;
                ugLetterStreamDocs.DisplayLayout.Bands[0].Columns[DocumentKeyColName].Hidden = true;
                ugLetterStreamDocs.DisplayLayout.Bands[0].Columns[DocumentArchiveKeyColName].Hidden = true;
                ugLetterStreamDocs.DisplayLayout.Bands[0].Columns[DocumentColName].Hidden = true;
                ugLetterStreamDocs.DisplayLayout.Bands[0].Columns[PrintedDateColName].Hidden = true;
                ugLetterStreamDocs.DisplayLayout.Bands[0].Columns[DocumentTypeKeyColName].Hidden = true;
                ugLetterStreamDocs.DisplayLayout.Bands[0].Columns[DocumentLanguageKeyColName].Hidden = true;
                ugLetterStreamDocs.DisplayLayout.Bands[0].Columns[spsIDColName].Hidden = true;
                ugLetterStreamDocs.DisplayLayout.Bands[0].Columns[RequestedProcedureIDColName].Hidden = true;
                ugLetterStreamDocs.DisplayLayout.Bands[0].Columns[seriesKeyColName].Hidden = true;
                ugLetterStreamDocs.DisplayLayout.Bands[0].Columns[orgStructureKeyColName].Hidden = true;
                ugLetterStreamDocs.DisplayLayout.Bands[0].Columns[DocumentDescriptionColName].Hidden = true;
                ugLetterStreamDocs.DisplayLayout.Bands[0].Columns[HideTypeColName].Hidden = true;
            }
        }

        /// <summary>
        /// For each visible tab's grid, sets the Printed column's header tooltip and gives each
        /// row's organisation-structure cell a tooltip holding its location path. Each check uses
        /// Exists, so a grid missing these columns is skipped rather than indexed. The row pass
        /// should run after the grid is filled, because rows added later get no tooltip.
        /// </summary>
        private void SetTooltip()
        {
            if (ultraTabControl1.Tabs[1].Visible)
            {
                // Header tooltip is set once per column, not per row.
                if (ugPSCDocs.DisplayLayout.Bands[0].Columns.Exists(Printed))
                {
                    ugPSCDocs.DisplayLayout.Bands[0].Columns[Printed].Header.ToolTipText = PrintedTooltip;
                }

                // Both the key and the display column must exist, since the key is read and the
                // tooltip is written on the other cell.
                if (ugPSCDocs.DisplayLayout.Bands[0].Columns.Exists(orgStructureKeyColName) &&
                    ugPSCDocs.DisplayLayout.Bands[0].Columns.Exists(orgStructureColName))
                {
                    foreach (UltraGridRow row in ugPSCDocs.Rows)
                    {
                        // Null, DBNull and non-positive keys are skipped and leave the cell's
                        // tooltip unchanged. The decimal cast matches the decimal type given to
                        // this column in PrepareTables.
                        if ((row.Cells[orgStructureKeyColName].Value != null) &&
                            (row.Cells[orgStructureKeyColName].Value != DBNull.Value) &&
                            ((decimal)row.Cells[orgStructureKeyColName].Value > 0))
                        {
                            // The path is built with "/" as the separator and its first character
                            // is dropped, so a returned string such as "/X/Y" becomes "X/Y".
                            row.Cells[orgStructureColName].ToolTipText =
                                OrganizationStructureHelper.GetDescriptionLocationString(
                                    (decimal)row.Cells[orgStructureKeyColName].Value, "/").Remove(0, 1);
                        }
                    }
                }
            }

            if (ultraTabControl1.Tabs[0].Visible)
            {
                if (ugSeriesDocs.DisplayLayout.Bands[0].Columns.Exists(Printed))
                {
                    ugSeriesDocs.DisplayLayout.Bands[0].Columns[Printed].Header.ToolTipText = PrintedTooltip;
                }

                if (ugSeriesDocs.DisplayLayout.Bands[0].Columns.Exists(orgStructureKeyColName) &&
                    ugSeriesDocs.DisplayLayout.Bands[0].Columns.Exists(orgStructureColName))
                {
                    foreach (UltraGridRow row in ugSeriesDocs.Rows)
                    {
                        if ((row.Cells[orgStructureKeyColName].Value != null) &&
                            (row.Cells[orgStructureKeyColName].Value != DBNull.Value) &&
                            ((decimal)row.Cells[orgStructureKeyColName].Value > 0))
                        {
                            row.Cells[orgStructureColName].ToolTipText =
                                OrganizationStructureHelper.GetDescriptionLocationString(
                                    (decimal)row.Cells[orgStructureKeyColName].Value, "/").Remove(0, 1);
                        }
                    }
                }
            }

            if (ultraTabControl1.Tabs[4].Visible)
            {
                if (ugPrintedDocs.DisplayLayout.Bands[0].Columns.Exists(Printed))
                {
                    ugPrintedDocs.DisplayLayout.Bands[0].Columns[Printed].Header.ToolTipText = PrintedTooltip;
                }

                if (ugPrintedDocs.DisplayLayout.Bands[0].Columns.Exists(orgStructureKeyColName) &&
                    ugPrintedDocs.DisplayLayout.Bands[0].Columns.Exists(orgStructureColName))
                {
                    foreach (UltraGridRow row in ugPrintedDocs.Rows)
                    {
                        if ((row.Cells[orgStructureKeyColName].Value != null) &&
                            (row.Cells[orgStructureKeyColName].Value != DBNull.Value) &&
                            ((decimal)row.Cells[orgStructureKeyColName].Value > 0))
                        {
                            row.Cells[orgStructureColName].ToolTipText =
                                OrganizationStructureHelper.GetDescriptionLocationString(
                                    (decimal)row.Cells[orgStructureKeyColName].Value, "/").Remove(0, 1);
                        }
                    }
                }
            }

            if (ultraTabControl1.Tabs[2].Visible)
            {
                if (ugRequestedProcedures.DisplayLayout.Bands[0].Columns.Exists(Printed))
                {
                    ugRequestedProcedures.DisplayLayout.Bands[0].Columns[Printed].Header.ToolTipText = PrintedTooltip;
                }

                if (ugRequestedProcedures.DisplayLayout.Bands[0].Columns.Exists(orgStructureKeyColName) &&
                    ugRequestedProcedures.DisplayLayout.Bands[0].Columns.Exists(orgStructureColName))
                {
                    foreach (UltraGridRow row in ugRequestedProcedures.Rows)
                    {
                        if ((row.Cells[orgStructureKeyColName].Value != null) &&
                            (row.Cells[orgStructureKeyColName].Value != DBNull.Value) &&
                            ((decimal)row.Cells[orgStructureKeyColName].Value > 0))
                        {
                            row.Cells[orgStructureColName].ToolTipText =
                                OrganizationStructureHelper.GetDescriptionLocationString(
                                    (decimal)row.Cells[orgStructureKeyColName].Value, "/").Remove(0, 1);
                        }
                    }
                }
            }

            if (ultraTabControl1.Tabs[3].Visible)
            {
                if (ugLetterStreamDocs.DisplayLayout.Bands[0].Columns.Exists(Printed))
                {
                    ugLetterStreamDocs.DisplayLayout.Bands[0].Columns[Printed].Header.ToolTipText = PrintedTooltip;
                }

                if (ugLetterStreamDocs.DisplayLayout.Bands[0].Columns.Exists(orgStructureKeyColName) &&
                    ugLetterStreamDocs.DisplayLayout.Bands[0].Columns.Exists(orgStructureColName))
                {
                    foreach (UltraGridRow row in ugLetterStreamDocs.Rows)
                    {
                        if ((row.Cells[orgStructureKeyColName].Value != null) &&
                            (row.Cells[orgStructureKeyColName].Value != DBNull.Value) &&
                            ((decimal)row.Cells[orgStructureKeyColName].Value > 0))
                        {
                            row.Cells[orgStructureColName].ToolTipText =
                                OrganizationStructureHelper.GetDescriptionLocationString(
                                    (decimal)row.Cells[orgStructureKeyColName].Value, "/").Remove(0, 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Defines the shared column layout for all five document tables. Any column added here
        /// appears in every table and may need hiding in HideUnwantedColumns.
        /// </summary>
        private void PrepareTables()
        {
            // Creating a new table replaces any earlier PSC table, so calling this again discards
            // loaded rows.
            _FlatPSCDocuments = new DataTable("Flat Table");
            _FlatPSCDocuments.Columns.Add(DocumentStudy, typeof(string));
            _FlatPSCDocuments.Columns.Add(DocumentTypeColName, typeof(string));
            _FlatPSCDocuments.Columns.Add(DocumentTypeKeyColName, typeof(string));
            _FlatPSCDocuments.Columns.Add(DocumentKeyColName, typeof(decimal));
            _FlatPSCDocuments.Columns.Add(DocumentArchiveKeyColName, typeof(decimal));
            _FlatPSCDocuments.Columns.Add(DescriptionColName, typeof(string));
            _FlatPSCDocuments.Columns.Add(DocumentDescriptionColName, typeof(string));
            _FlatPSCDocuments.Columns.Add(PrintedDateColName, typeof(DateTime));
            _FlatPSCDocuments.Columns.Add(Printed, typeof(bool));
            _FlatPSCDocuments.Columns.Add(orgStructureKeyColName, typeof(decimal));
            _FlatPSCDocuments.Columns.Add(orgStructureColName, typeof(string));
            _FlatPSCDocuments.Columns.Add(DocumentColName, typeof(byte[]));
            _FlatPSCDocuments.Columns.Add(DocumentLanguageKeyColName, typeof(decimal));
            _FlatPSCDocuments.Columns.Add(DocumentLanguageColName, typeof(string));

            // These ID columns link a row back to its procedure step, requested procedure or
            // series and are hidden in the grids.
            _FlatPSCDocuments.Columns.Add(spsIDColName, typeof(decimal));
            _FlatPSCDocuments.Columns.Add(RequestedProcedureIDColName, typeof(decimal));
            _FlatPSCDocuments.Columns.Add(seriesKeyColName, typeof(decimal));
            _FlatPSCDocuments.Columns.Add(HideTypeColName, typeof(string));

            // Clone copies the columns and their types but no rows, so the four other tables start
            // empty with the same schema as the PSC table.
            _FlatSeriesDocuments = _FlatPSCDocuments.Clone();
            _FlatStoredDocuments = _FlatPSCDocuments.Clone();
            _FlatRPCodeDocuments = _FlatPSCDocuments.Clone();
            _FlatLetterStreamDocuments = _FlatPSCDocuments.Clone();
        }

        /// <summary>
        /// Returns a new table holding one row for each distinct combination of the given fields,
        /// with only those columns. It works by sorting on all fields, which puts equal
        /// combinations next to each other, and then keeping a row only when it differs from the
        /// last kept one. For example, with rows (A,1), (B,2), (A,1), sorting gives (A,1), (A,1),
        /// (B,2) and the output is (A,1), (B,2).
        /// </summary>
        private static DataTable SelectDistinct(DataTable aSourceTable, params string[] aFieldNames)
        {
            // An empty field list is rejected with the same exception as a null one.
            if (aFieldNames == null || aFieldNames.Length == 0)
            {
                throw new ArgumentNullException("FieldNames");
            }

            object[] aLastValues = new object[aFieldNames.Length];
            DataTable aFlatTable = new DataTable("Flat Table");

            foreach (string aField in aFieldNames)
            {
                // Each output column takes the data type of the source column with the same name.
                aFlatTable.Columns.Add(aField, aSourceTable.Columns[aField].DataType);
            }

            // An empty filter selects every row, and the comma-joined field names form the sort
            // order.
            DataRow[] rows = aSourceTable.Select("", string.Join(", ", aFieldNames));

            foreach (DataRow dataRow in rows)
            {
                // aLastValues starts all null, so the first sorted row is always kept. A DBNull
                // cell is stored as DBNull.Value rather than null, so repeated DBNull values
                // compare equal and collapse into one row.
                if (!fieldsAreEqual(aLastValues, dataRow, aFieldNames))
                {
                    DataRow dr = aFlatTable.NewRow();
                    foreach (string aField in aFieldNames)
                    {
                        dr[aField] = dataRow[aField];
                    }

                    aFlatTable.Rows.Add(dr);

                    // The remembered values are updated only when a row is kept; duplicates are
                    // compared against the last kept row, not merely the previous row.
                    for (int i = 0; i < aFieldNames.Length; i++)
                    {
                        aLastValues[i] = dataRow[aFieldNames[i]];
                    }
                }
            }

            return aFlatTable;
        }

        /// <summary>
        /// Returns true only when every named field of the current row equals the remembered value
        /// at the same position. It stops at the first mismatch. A null remembered value counts as
        /// a mismatch, which marks the start of the scan.
        /// </summary>
        private static bool fieldsAreEqual(object[] aPreviousRowValues, DataRow aCurrentRow, string[] aFieldNames)
        {
            bool aRetVal = true;
            for (int i = 0; i < aFieldNames.Length; i++)
            {
                // Equals compares the boxed values, so for example decimal 1.0 and 1.00 count as
                // equal.
                if (aPreviousRowValues[i] == null || !aPreviousRowValues[i].Equals(aCurrentRow[aFieldNames[i]]))
                {
                    aRetVal = false;
                    break;
                }
            }

            return aRetVal;
        }

        /// <summary>
        /// Loads archived documents for the first order of _DSC and adds each one to
        /// _FlatStoredDocuments, labelled with the translated text for "STORED". The table must
        /// have been created by PrepareTables.
        /// </summary>
        private void PopulateStoredDocuments()
        {
            // A fresh dataset on each call means earlier fetched rows are not carried over into
            // this load.
            _DocumentArchiveDS = new DocumentArchive();
            // With no type filter nothing is fetched, and the loop below runs over an empty table.
            if (_DocumentTypeFilter != null)
            {
                // The filter is a comma-separated list of document type keys, and empty entries
                // are dropped, so "3,,5" gives the keys 3 and 5.
                foreach (string currentDocTypeKey in _DocumentTypeFilter.Split(new[] { "," },
                         StringSplitOptions.RemoveEmptyEntries))
                {
                    // One service call per type key, each merged into the same dataset. The lookup
                    // reads ORDERS[0], so the order detail must hold at least one order.
                    // Decimal.Parse throws on a key that is not numeric, which stops the load
                    // part-way.
                    _DocumentArchiveDS.Merge(
                        ((ServiceWse)RISDataStore.getInstance()).getDocumentList(_DSC.orderDetail.ORDERS[0].ORDER_KEY,
                            Decimal.Parse(currentDocTypeKey)));
                }
            }

            // Every merged row, across all requested types, goes into the stored table with both
            // flags passed as false.
            foreach (DocumentArchive.DOCUMENT_ARCHIVERow row in _DocumentArchiveDS.DOCUMENT_ARCHIVE.Rows)
            {
                AddArchiveRowToGrid(_FlatStoredDocuments, row, GUIIntercept.ApplyTranslation("STORED"), false, false);
            }
        }
    }
}
