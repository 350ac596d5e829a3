/*
 * Sets up the film management grid's first band when the grid raises InitializeLayout. Each key
 * column gets a drop-down value list built from a lookup dataset fetched through the RISDataStore
 * singleton. The list shows a readable text while the cell keeps the numeric key. For four of the
 * lookups, a placeholder row with key 0 and blank-looking text is added when the table has none,
 * so a key of 0 shows as an empty entry rather than an unmatched number. After the value lists,
 * the method sets captions, column order, a width and band-wide options, and turns off in-grid
 * editing. Selection changes only refresh the button states.
 */
using System;
using System.Data;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;

namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    public partial class FilmManagement : RISForm
    {
        /// <summary>
        /// Each lookup block follows the same order: load the dataset, optionally add the key-0
        /// row, wrap the table in a DataView sorted by a column and limited to CurrentRows, bind a
        /// BindableValueList to that view, then attach the list to a grid column with a caption and
        /// DropDownList style. The grid column key is found by indexing GridDriverDS.Columns with
        /// the PatientFolderDS column name and reading back its ColumnName. If GridDriverDS has no
        /// such column, the indexer yields null and reading ColumnName throws before the layout is
        /// finished.
        /// </summary>
        private void ultraGrid1_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // A fresh Modality dataset is handed to loadLookupTable. Everything read below comes
            // from that instance, so rows added here affect only this local copy.
            Modality theModalityTable = new Modality();
            RISDataStore.getInstance().loadLookupTable(theModalityTable);
            bool exists = false;
            // The scan stops at the first match. With an empty table no row matches, exists stays
            // false and the placeholder is added, so the list never ends up empty.
            foreach (Modality.MODALITYRow r in theModalityTable.MODALITY)
            {
                // The decimal key is compared through its string form: 0M prints as "0" and
                // matches, while a zero carrying a scale, such as 0.00M, prints as "0.00" and
                // would not count as present.
                if (r.MODALITY_KEY.ToString() == "0")
                { exists = true; break; }
            }
            if (!exists)
            {
                // The placeholder is built with NewMODALITYRow so it has the typed table's schema.
                // Each field is filled before Rows.Add, and the row joins the table in the Added
                // state.
                Modality.MODALITYRow r = theModalityTable.MODALITY.NewMODALITYRow();
                r.MODALITY_KEY = 0M;
                r.CODE = " ";
                r.DESCRIPTION = " ";
                r.MODALITY_TYPE_KEY = 1;
                r.DIGITAL = "N";
                r.ALLOW_SCHEDULING = "Y";
                r.ACTIVE = "Y";
                r.ORG_STRUCTURE_KEY = 1;
                // LAST_UPDATED takes the local clock time of this machine.
                r.LAST_UPDATED = DateTime.Now;
                r.EXCLUDE_FROM_SEARCH = "N";
                // An Added row is still a current row, so the DataViewRowState.CurrentRows views
                // built below include this placeholder.
                theModalityTable.MODALITY.Rows.Add(r);
            }
            BindableValueList theModalityValueList = new BindableValueList();

            // Copy brings schema and rows, including the placeholder, into a separate table. The
            // extra "combined" column is therefore added only to the copy, and
            // theModalityTable.MODALITY keeps its original columns.
            DataTable combinedTable = theModalityTable.MODALITY.Copy();
            DataColumn column = new DataColumn("combined", typeof(System.String));
            combinedTable.Columns.Add(column);
            // The fully qualified name selects the WebReference OrganizationStructure type. Its
            // table is read by name as "org_structure", unlike the typed ORG_STRUCTURE table used
            // for the loan organization list further down.
            Velneto.LandeTor.Datastore.WebReference.OrganizationStructure org = new Velneto.LandeTor.Datastore.WebReference.OrganizationStructure();
            RISDataStore.getInstance().loadLookupTable(org);

            // Every row of the copy gets its display text here, before the view is built on the
            // table.
            foreach (DataRow r in combinedTable.Rows)
            {
                r.BeginEdit();
                // The filter text is built by concatenation; an org_structure_key of 3 gives the
                // expression "org_structure_key=3", which Select matches against the org_structure
                // rows.
                DataRow[] rr = org.Tables["org_structure"].Select("org_structure_key=" + r["org_structure_key"].ToString());
                // A description is appended only when exactly one organization matches. With zero
                // or several matches the text falls back to the code alone. For example, code "CT"
                // with a single match described as "Main" gives "CT - Main". The placeholder, with
                // code " " and org key 1, gives "  - " followed by organization 1's description
                // when that organization exists.
                if (rr.Length == 1)
                {
                    r["combined"] = r["code"].ToString() + " - " + rr[0]["description"].ToString();
                }
                else
                {
                    r["combined"] = r["code"].ToString();
                }
                r.EndEdit();
                // AcceptChanges marks each row Unchanged, including the copied placeholder that
                // was in the Added state. Unchanged rows are still current rows, so the view keeps
                // showing all of them.
                r.AcceptChanges();
            }

            // The view is sorted by CODE rather than by the combined text. Because the combined
            // text starts with the code, the visible order still follows the displayed prefix.
            DataView theModalityDataView = new DataView(combinedTable, "",
                theModalityTable.MODALITY.CODEColumn.ColumnName,
                DataViewRowState.CurrentRows);
            theModalityValueList.DataSource = theModalityDataView;
            theModalityValueList.DisplayMember = "combined";
            // ValueMember is the key column, so a cell holding a MODALITY_KEY shows the matching
            // combined text from this list.
            theModalityValueList.ValueMember = theModalityTable.MODALITY.MODALITY_KEYColumn.ColumnName;

            // The list uses the form's BindingContext, so its currency over the view is managed
            // together with the form's other bindings.
            theModalityValueList.BindingContext = BindingContext;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.PPS.MODALITY_KEYColumn.ColumnName].ColumnName].ValueList = theModalityValueList;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.PPS.MODALITY_KEYColumn.ColumnName].ColumnName].Header.Caption = MODALITY;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.PPS.MODALITY_KEYColumn.ColumnName].ColumnName].Style = ColumnStyle.DropDownList;

            // exam status
            Status examStatusDS = new Status();
            // The new Status instance serves only to supply DataSetName. The variable is then
            // replaced by whatever getLookupTable returns for that name, and the cast throws
            // InvalidCastException if that object is not a Status. No key-0 row is added for
            // statuses.
            examStatusDS = (Status)RISDataStore.getInstance().getLookupTable(examStatusDS.DataSetName);
            BindableValueList theStatusValueList = new BindableValueList();
            // Statuses are sorted and displayed by DESCRIPTION, with STATUS_KEY as the stored
            // value.
            DataView theStatusDataView = new DataView(examStatusDS.STATUS, "",
                examStatusDS.STATUS.DESCRIPTIONColumn.ColumnName,
                System.Data.DataViewRowState.CurrentRows);
            theStatusValueList.DataSource = theStatusDataView;
            theStatusValueList.DisplayMember = examStatusDS.STATUS.DESCRIPTIONColumn.ColumnName;
            theStatusValueList.ValueMember = examStatusDS.STATUS.STATUS_KEYColumn.ColumnName;
            theStatusValueList.BindingContext = BindingContext;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.PPS.STATUS_KEYColumn.ColumnName].ColumnName].ValueList = theStatusValueList;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.PPS.STATUS_KEYColumn.ColumnName].ColumnName].Header.Caption = EXAM_STATUS;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.PPS.STATUS_KEYColumn.ColumnName].ColumnName].Style = ColumnStyle.DropDownList;
            // ORDERING_ORGANIZATION
            Velneto.LandeTor.Datastore.WebReference.OrderingOrganization orderingOrganizationDS = new Velneto.LandeTor.Datastore.WebReference.OrderingOrganization();
            RISDataStore.getInstance().loadLookupTable(orderingOrganizationDS);
            // The shared flag is reset before each new scan. Without this reset, a true left over
            // from the modality check would skip the ordering organization placeholder.
            exists = false;
            foreach (Velneto.LandeTor.Datastore.WebReference.OrderingOrganization.ORDERING_ORGANIZATIONRow r in orderingOrganizationDS.ORDERING_ORGANIZATION)
            {
                if (r.ORDERING_ORGANIZATION_KEY.ToString() == "0")
                { exists = true; break; }
            }
            if (!exists)
            {
                Velneto.LandeTor.Datastore.WebReference.OrderingOrganization.ORDERING_ORGANIZATIONRow r = orderingOrganizationDS.ORDERING_ORGANIZATION.NewORDERING_ORGANIZATIONRow();
                // Same key-0 placeholder pattern as for modality. Here NAME is the field the list
                // displays, so it gets the blank text.
                r.ORDERING_ORGANIZATION_KEY = 0M;
                r.CODE = " ";
                r.NAME = " ";
                r.ACTIVE = "Y";
                r.CODING_SCHEME = " ";
                r.LAST_UPDATED = DateTime.Now;
                orderingOrganizationDS.ORDERING_ORGANIZATION.Rows.Add(r);
            }
            BindableValueList orderingOrganizationValueList = new BindableValueList();
            DataView orderingOrganizationDataView = new DataView(orderingOrganizationDS.ORDERING_ORGANIZATION, "",
                orderingOrganizationDS.ORDERING_ORGANIZATION.NAMEColumn.ColumnName,
                System.Data.DataViewRowState.CurrentRows);
            orderingOrganizationValueList.DataSource = orderingOrganizationDataView;
            orderingOrganizationValueList.DisplayMember = orderingOrganizationDS.ORDERING_ORGANIZATION.NAMEColumn.ColumnName;
            orderingOrganizationValueList.ValueMember = orderingOrganizationDS.ORDERING_ORGANIZATION.ORDERING_ORGANIZATION_KEYColumn.ColumnName;
            orderingOrganizationValueList.BindingContext = BindingContext;
            // This list goes on the archived film's ORDER_ORGANIZATION_KEY column, shown by NAME
            // and stored as ORDERING_ORGANIZATION_KEY.
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.ARCHIVED_FILM.ORDER_ORGANIZATION_KEYColumn.ColumnName].ColumnName].ValueList = orderingOrganizationValueList;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.ARCHIVED_FILM.ORDER_ORGANIZATION_KEYColumn.ColumnName].ColumnName].Header.Caption = ORDERING_ORGANIZATION;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.ARCHIVED_FILM.ORDER_ORGANIZATION_KEYColumn.ColumnName].ColumnName].Style = ColumnStyle.DropDownList;

            // Requested Procedures
            RPCodes theRpCodesDS = new RPCodes();
            RISDataStore.getInstance().loadLookupTable(theRpCodesDS);
            // Requested procedure codes follow the same check for a key-0 row.
            exists = false;
            foreach (RPCodes.RP_CODERow r in theRpCodesDS.RP_CODE)
            {
                if (r.RP_CODE_KEY.ToString() == "0")
                { exists = true; break; }
            }
            if (!exists)
            {
                RPCodes.RP_CODERow r = theRpCodesDS.RP_CODE.NewRP_CODERow();
                // The placeholder's DESCRIPTION is a single space; that is the text the drop-down
                // displays for key 0.
                r.RP_CODE_KEY = 0M;
                r.CODE = " ";
                r.DESCRIPTION = " ";
                r.VIEW_ONLY = "N";
                r.ACTIVE = "Y";
                r.CODING_SCHEME_KEY = 2;
                r.LAST_UPDATED = DateTime.Now;
                theRpCodesDS.RP_CODE.Rows.Add(r);
            }
            BindableValueList theRpCodeValueList = new BindableValueList();
            DataView rpCodesDataView = new DataView(theRpCodesDS.RP_CODE, "",
                theRpCodesDS.RP_CODE.DESCRIPTIONColumn.ColumnName,
                System.Data.DataViewRowState.CurrentRows);
            theRpCodeValueList.DataSource = rpCodesDataView;
            theRpCodeValueList.DisplayMember = theRpCodesDS.RP_CODE.DESCRIPTIONColumn.ColumnName;
            theRpCodeValueList.ValueMember = theRpCodesDS.RP_CODE.RP_CODE_KEYColumn.ColumnName;
            theRpCodeValueList.BindingContext = BindingContext;
            // Requested procedure codes are attached to the archived film's RP_CODE_KEY column,
            // sorted and shown by description.
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].ColumnName].ValueList = theRpCodeValueList;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].ColumnName].Header.Caption = REQ_PROC;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].ColumnName].Style = ColumnStyle.DropDownList;

            // PATIENT_CLASS
            PatientClass theobject = new PatientClass();
            RISDataStore.getInstance().loadLookupTable(theobject);
            // The patient class lookup repeats the key-0 check on PATIENT_CLASS_KEY.
            exists = false;
            foreach (PatientClass.PATIENT_CLASSRow r in theobject.PATIENT_CLASS)
            {
                if (r.PATIENT_CLASS_KEY.ToString() == "0")
                { exists = true; break; }
            }
            if (!exists)
            {
                PatientClass.PATIENT_CLASSRow r = theobject.PATIENT_CLASS.NewPATIENT_CLASSRow();
                r.PATIENT_CLASS_KEY = 0M;
                r.CODE = " ";
                r.DESCRIPTION = " ";
                r.SCHEDULE_SCHEME_KEY = 1;
                r.ACTIVE = "Y";
                r.LAST_UPDATED = DateTime.Now;
                theobject.PATIENT_CLASS.Rows.Add(r);
            }
            BindableValueList thePatientClassValueList = new BindableValueList();
            DataView thePatientClassDataView = new DataView(theobject.PATIENT_CLASS, "",
                theobject.PATIENT_CLASS.DESCRIPTIONColumn.ColumnName,
                System.Data.DataViewRowState.CurrentRows);
            thePatientClassValueList.DataSource = thePatientClassDataView;
            thePatientClassValueList.DisplayMember = theobject.PATIENT_CLASS.DESCRIPTIONColumn.ColumnName;
            thePatientClassValueList.ValueMember = theobject.PATIENT_CLASS.PATIENT_CLASS_KEYColumn.ColumnName;
            thePatientClassValueList.BindingContext = BindingContext;
            // The patient class value list is attached to the archived film's PATIENT_CLASS_KEY
            // column.
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName].ColumnName].ValueList = thePatientClassValueList;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName].ColumnName].Header.Caption = PATIENT_CLASS;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName].ColumnName].Style = ColumnStyle.DropDownList;

            // PPS CODES
            SPSCodes theSpsCodesDS = new SPSCodes();
            RISDataStore.getInstance().loadLookupTable(theSpsCodesDS);
            // SPS codes use the same key-0 check; their list is attached to the PPS_CODE_KEY
            // column further down.
            exists = false;
            foreach (SPSCodes.SPS_CODERow r in theSpsCodesDS.SPS_CODE)
            {
                if (r.SPS_CODE_KEY.ToString() == "0")
                { exists = true; break; }
            }
            if (!exists)
            {
                SPSCodes.SPS_CODERow r = theSpsCodesDS.SPS_CODE.NewSPS_CODERow();
                r.SPS_CODE_KEY = 0M;
                // Unlike the other placeholders, CODE is not a single space. The list displays
                // DESCRIPTION, which is blank, so this code text never shows in the drop-down.
                r.CODE = "~~~tmp~~~tmp~~~";
                r.DESCRIPTION = " ";
                r.ACTIVE = "Y";
                r.CODING_SCHEME_KEY = 9002;
                r.LAST_UPDATED = DateTime.Now;
                theSpsCodesDS.SPS_CODE.Rows.Add(r);
            }
            BindableValueList thePPScodesValueList = new BindableValueList();
            DataView thePPScodesDataView = new DataView(theSpsCodesDS.SPS_CODE, "",
                theSpsCodesDS.SPS_CODE.DESCRIPTIONColumn.ColumnName,
                System.Data.DataViewRowState.CurrentRows);
            thePPScodesValueList.DataSource = thePPScodesDataView;
            thePPScodesValueList.DisplayMember = theSpsCodesDS.SPS_CODE.DESCRIPTIONColumn.ColumnName;
            thePPScodesValueList.ValueMember = theSpsCodesDS.SPS_CODE.SPS_CODE_KEYColumn.ColumnName;
            thePPScodesValueList.BindingContext = BindingContext;
            // The SPS_CODE_KEY values serve as the value list for the PPS_CODE_KEY column, matched
            // by number.
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.PPS.PPS_CODE_KEYColumn.ColumnName].ColumnName].ValueList = thePPScodesValueList;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.PPS.PPS_CODE_KEYColumn.ColumnName].ColumnName].Header.Caption = PPS_CODE;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.PPS.PPS_CODE_KEYColumn.ColumnName].ColumnName].Style = ColumnStyle.DropDownList;

            // Column visibility follows the user preference flag: the column is hidden when showing is not wanted.
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.PPS.PPS_CODE_KEYColumn.ColumnName].ColumnName].Hidden =
                !UserPreferenceContainer.getInstance().FilmManagementShowProcedures;

            // Loan status
            LoanedFilmStatus loanedFilmStatusDS = new LoanedFilmStatus();
            // Loan statuses come from getLookupTable by dataset name, like exam statuses, and no
            // key-0 row is added.
            loanedFilmStatusDS = (LoanedFilmStatus)RISDataStore.getInstance().getLookupTable(loanedFilmStatusDS.DataSetName);
            BindableValueList loanedFilmStatusValueList = new BindableValueList();
            DataView loanStatusDataView = new DataView(loanedFilmStatusDS.LOANED_FILM_STATUS, "",
                loanedFilmStatusDS.LOANED_FILM_STATUS.DESCRIPTIONColumn.ColumnName,
                System.Data.DataViewRowState.CurrentRows);
            loanedFilmStatusValueList.DataSource = loanStatusDataView;
            loanedFilmStatusValueList.DisplayMember = loanedFilmStatusDS.LOANED_FILM_STATUS.DESCRIPTIONColumn.ColumnName;
            loanedFilmStatusValueList.ValueMember = loanedFilmStatusDS.LOANED_FILM_STATUS.LOANED_FILM_STATUS_KEYColumn.ColumnName;
            loanedFilmStatusValueList.BindingContext = BindingContext;
            // The loan status list is attached to the LOAN table's LOAN_STATUS_KEY column, shown
            // by description.
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.LOAN.LOAN_STATUS_KEYColumn.ColumnName].ColumnName].ValueList = loanedFilmStatusValueList;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.LOAN.LOAN_STATUS_KEYColumn.ColumnName].ColumnName].Header.Caption = LOAN_STATUS_KEY;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.LOAN.LOAN_STATUS_KEYColumn.ColumnName].ColumnName].Style = ColumnStyle.DropDownList;

            // Loan to organization
            OrganizationStructure organizationValue = new OrganizationStructure();
            // The organization lookup is also fetched by dataset name and cast to the unqualified
            // OrganizationStructure type.
            organizationValue = (OrganizationStructure)RISDataStore.getInstance().getLookupTable(organizationValue.DataSetName);

            BindableValueList organizationValueList = new BindableValueList();
            // Organizations are sorted and displayed by DESCRIPTION.
            DataView organizationDataView = new DataView(organizationValue.ORG_STRUCTURE, "", organizationValue.ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName, System.Data.DataViewRowState.CurrentRows);
            organizationValueList.DataSource = organizationDataView;
            organizationValueList.DisplayMember = organizationValue.ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName;
            organizationValueList.BindingContext = BindingContext;

            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.LOAN.LOAN_TO_ORGANIZATION_KEYColumn.ColumnName].ColumnName].ValueList = organizationValueList;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.LOAN.LOAN_TO_ORGANIZATION_KEYColumn.ColumnName].ColumnName].Header.Caption = LOAN_TO_ORGANIZATION_KEY;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.LOAN.LOAN_TO_ORGANIZATION_KEYColumn.ColumnName].ColumnName].Style = ColumnStyle.DropDownList;

            // Loan to resource
            PersonResource personResourceValue = new PersonResource();
            // Person resources are fetched by dataset name and cast to PersonResource.
            personResourceValue = (PersonResource)RISDataStore.getInstance().getLookupTable(personResourceValue.DataSetName);

            BindableValueList personResourceValueList = new BindableValueList();
            // The RESOURCE_ID table serves both as the sort column and as the displayed text.
            DataView personResourceDataView = new DataView(personResourceValue.RESOURCE_ID, "", personResourceValue.RESOURCE_ID.RESOURCE_IDColumn.ColumnName, System.Data.DataViewRowState.CurrentRows);
            personResourceValueList.DataSource = personResourceDataView;
            personResourceValueList.DisplayMember = personResourceValue.RESOURCE_ID.RESOURCE_IDColumn.ColumnName;
            personResourceValueList.BindingContext = BindingContext;

            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.LOAN.LOAN_TO_RESOURCE_ID_KEYColumn.ColumnName].ColumnName].ValueList = personResourceValueList;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.LOAN.LOAN_TO_RESOURCE_ID_KEYColumn.ColumnName].ColumnName].Header.Caption = LOAN_TO_ORGANIZATION_KEY;
            e.Layout.Bands[0].Columns[GridDriverDS.Columns[PatientFolderDS.LOAN.LOAN_TO_RESOURCE_ID_KEYColumn.ColumnName].ColumnName].Style = ColumnStyle.DropDownList;

            // These captions index the grid columns by the PatientFolderDS names directly, without
            // going through GridDriverDS.
            e.Layout.Bands[0].Columns[PatientFolderDS.PPS.DESCRIPTIONColumn.ColumnName].Header.Caption = DESCRIPTION;
            e.Layout.Bands[0].Columns[PatientFolderDS.PPS.START_DATETIMEColumn.ColumnName].Header.Caption = EXAM_DATE;
            e.Layout.Bands[0].Columns[PatientFolderDS.PPS.PACS_SPS_IDColumn.ColumnName].Header.Caption = PACS_SPS_ID;
            e.Layout.Bands[0].Columns[PatientFolderDS.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Header.Caption = FOLDER_NUMBER;
            e.Layout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].Header.Caption = EXAM_NUMBER;
            e.Layout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.CINE_NUMBERColumn.ColumnName].Header.Caption = CINE_NUMBER;

            // The loan captions run after the value-list blocks. Where both paths reach the same
            // grid column, the caption set here is the one that stays.
            e.Layout.Bands[0].Columns[PatientFolderDS.LOAN.LOAN_BY_PERSON_KEYColumn.ColumnName].Header.Caption = LOAN_BY_PERSON_KEY;
            e.Layout.Bands[0].Columns[PatientFolderDS.LOAN.LOAN_DATEColumn.ColumnName].Header.Caption = LOAN_DATE;
            e.Layout.Bands[0].Columns[PatientFolderDS.LOAN.LOAN_STATUS_KEYColumn.ColumnName].Header.Caption = LOAN_STATUS_KEY;
            e.Layout.Bands[0].Columns[PatientFolderDS.LOAN.LOAN_TO_ORGANIZATION_KEYColumn.ColumnName].Header.Caption = LOAN_TO_ORGANIZATION_KEY;
            e.Layout.Bands[0].Columns[PatientFolderDS.LOAN.EXPECTED_RETURN_DATEColumn.ColumnName].Header.Caption = EXPECTED_RETURN_DATE;
            e.Layout.Bands[0].Columns[PatientFolderDS.LOAN.COMMENTSColumn.ColumnName].Header.Caption = LOAN_COMMENTS;
            e.Layout.Bands[0].Columns[PatientFolderDS.LOAN.LOAN_TO_RESOURCE_ID_KEYColumn.ColumnName].Header.Caption = LOAN_TO_RESOURCE_ID_KEY;

            // FILM_TYPE is a column key string, not a typed column name. Its header is left empty,
            // and it is placed first below.
            e.Layout.Bands[0].Columns[FILM_TYPE].Header.Caption = String.Empty;

            // VisiblePosition values run from 0 to 11 in the listed order. Columns not listed
            // here, such as the loan columns, keep the positions the grid gives them.
            e.Layout.Bands[0].Columns[FILM_TYPE].Header.VisiblePosition = 0;
            e.Layout.Bands[0].Columns[PatientFolderDS.PPS.START_DATETIMEColumn.ColumnName].Header.VisiblePosition = 1;
            e.Layout.Bands[0].Columns[PatientFolderDS.PPS.DESCRIPTIONColumn.ColumnName].Header.VisiblePosition = 2;
            e.Layout.Bands[0].Columns[PatientFolderDS.PPS.PPS_CODE_KEYColumn.ColumnName].Header.VisiblePosition = 3;
            e.Layout.Bands[0].Columns[PatientFolderDS.PPS.STATUS_KEYColumn.ColumnName].Header.VisiblePosition = 4;
            e.Layout.Bands[0].Columns[PatientFolderDS.PPS.PACS_SPS_IDColumn.ColumnName].Header.VisiblePosition = 5;
            e.Layout.Bands[0].Columns[PatientFolderDS.PPS.MODALITY_KEYColumn.ColumnName].Header.VisiblePosition = 6;
            e.Layout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].Header.VisiblePosition = 7;
            e.Layout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].Header.VisiblePosition = 8;
            e.Layout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName].Header.VisiblePosition = 9;
            e.Layout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.ORDER_ORGANIZATION_KEYColumn.ColumnName].Header.VisiblePosition = 10;
            e.Layout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.CINE_NUMBERColumn.ColumnName].Header.VisiblePosition = 11;

            // Only the PACS_SPS_ID column gets an explicit width, in pixels; the other widths come
            // from the grid.
            e.Layout.Bands[0].Columns[PatientFolderDS.PPS.PACS_SPS_IDColumn.ColumnName].Width = 160;

            // HeaderPlacement is set on the layout's Override, so it applies to every band unless
            // a band sets its own.
            e.Layout.Override.HeaderPlacement = HeaderPlacement.FixedOnTop;
            // ExtendLastColumn widens the last visible column to fill any space left in the grid.
            e.Layout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;

            // With AllowUpdate off, the DropDownList styles and value lists still translate keys
            // into display text, but users cannot pick new values in the cells.
            e.Layout.Override.AllowUpdate = DefaultableBoolean.False; //gonna handle all updating externally.
        }

        /// <summary>
        /// Runs after each change of selection, so the button states always follow the current
        /// selection.
        /// </summary>
        private void ultraGrid1_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            SetButtonStatesForRowEdit();
        }

    }
}
