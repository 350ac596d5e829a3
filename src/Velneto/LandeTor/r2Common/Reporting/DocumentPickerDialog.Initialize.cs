/*
 * Sets up the document picker from a DataSetContainer. It checks the requested document type
 * against the order, BIRADS and letter stream data, loads lookup tables, and works out the
 * patient's email address and delivery preference. It then fills the document tables, binds them
 * to the grids and shows only the tabs that have rows. Last, it applies the default row selection,
 * the organisation and hidden-status filters, the tab translations and the printer list. When a
 * check fails, the dialog clears StartedPrinting and closes early, and some of those exits also
 * leave a marker string in sSelectedPrinter.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;

using Velneto.LandeTor.r2Common.ControlIntercept;

using Velneto.LandeTor.Datastore;

using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;

using Velneto.LandeTor.r2Common.Controls;

using Velneto.LandeTor.Datastore.WebReference;

using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

using Velneto.LandeTor.UI.Main_Components.Base;

namespace Velneto.LandeTor.r2Common.Reporting
{
    public partial class DocumentPickerDialog : RISForm
    {
        /// <summary>
        /// Returns the BIRADS key for the current data, or -1 when none is found. Validate relies
        /// on -1 meaning "not specified". The MammographyFlowInUse setting decides the source:
        /// "US_MM" reads PPS rows and "MF_US_MM" reads the first FINAL_ASSESMENT row. Any other
        /// flow value always yields -1.
        /// </summary>
        private decimal getBiradLevelKey(DataSetContainer dsc)
        {
            if (Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().MammographyFlowInUse == "US_MM")
            {
                // With no PPS rows there is nothing to read, so control falls through to the -1 at
                // the end.
                if (dsc.ppsDetail != null && dsc.ppsDetail.PPS.Rows.Count > 0)
                {
                    // The PPS row that matches the current context's PPS key comes first. If that
                    // row is missing or its key is null, the first PPS row is used instead.
                    if (CurrentContext != null)
                    {
                        PPSDetail.PPSRow row = dsc.ppsDetail.PPS.FindByPPS_KEY(CurrentContext.PPSKEY);
                        if (row != null && !row.IsBIRADS_KEYNull())
                            return row.BIRADS_KEY;
                    }

                    if (!dsc.ppsDetail.PPS[0].IsBIRADS_KEYNull())
                        return decimal.Parse(dsc.ppsDetail.PPS[0].BIRADS_KEY.ToString());
                }
            }
            else if (Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().MammographyFlowInUse == "MF_US_MM")
            {
                // Only the first final-assessment row is read. A null key there also falls through
                // to -1.
                if (dsc.findingDetail != null && dsc.findingDetail.FINAL_ASSESMENT.Rows.Count > 0)
                {
                    if (!dsc.findingDetail.FINAL_ASSESMENT[0].IsBIRADS_KEYNull())
                        return dsc.findingDetail.FINAL_ASSESMENT[0].BIRADS_KEY;
                }
            }
            
            return -1;
        }

        /// <summary>
        /// Runs the whole setup for one DataSetContainer and stores it in _DSC for the other
        /// methods. A validation failure or a missing email address ends the method early with the
        /// form closed. The later steps (tab visibility, selection, filters, printers) run only
        /// when at least one document table has rows.
        /// </summary>
        private void InitializeDocumentPickerDialog(DataSetContainer dsc)
        {
            _DSC = dsc;
            // The language key is read from the first PERSON row, and only when that row carries a
            // non-null key.
            if (_DSC.patientDetail != null && !_DSC.patientDetail.PERSON[0].IsLANGUAGE_KEYNull())
                sPersonLanguageKey = _DSC.patientDetail.PERSON[0].LANGUAGE_KEY;

            string OutputMessage = string.Empty;

            // Validate returns false for a blocking error and true for a warning or for no problem
            // at all. Only a non-empty message tells these apart from a clean pass.
            bool isWarning = Validate(_DocumentTypeFilter, dsc, out OutputMessage);
            if (!string.IsNullOrEmpty(OutputMessage))
            {
                if (isWarning)
                {
                    // A warning lets the user carry on. Answering No cancels the dialog in the
                    // same way as the blocking error below.
                    DialogResult dialogResult = MessageBoxCS.Show(OutputMessage + " Do you want to proceed?", "Vue RIS", MessageBoxButtons.YesNo);
                    if (dialogResult == DialogResult.No)
                    {
                        // The marker string in sSelectedPrinter and the cleared StartedPrinting
                        // flag record the cancel before the form closes.
                        sSelectedPrinter = "Cancel_Click";
                        StartedPrinting = false;
                        Close();
                        return;
                    }
                }
                else
                {
                    DialogResult result =  MessageBoxCS.Show(OutputMessage, "Vue RIS", MessageBoxButtons.OK);
                    sSelectedPrinter = "Cancel_Click";
                    StartedPrinting = false;
                    Close();
                    return;
                }
            }

            // Each existing lookup field supplies only its DataSetName. The field is then replaced
            // by the shared lookup table that the data store returns under that name.
            _DocumentTypesDS = (DocumentType)Velneto.LandeTor.Datastore.RISDataStore.getInstance().getLookupTable(_DocumentTypesDS.DataSetName);
            _DeliveryMethodDS = (DeliveryMethod)Velneto.LandeTor.Datastore.RISDataStore.getInstance().getLookupTable(_DeliveryMethodDS.DataSetName);
            _SPSCodesDS = (SPSCodes)Velneto.LandeTor.Datastore.RISDataStore.getInstance().getLookupTable(_SPSCodesDS.DataSetName);
            _StudySeriesDS = (StudySeries)Velneto.LandeTor.Datastore.RISDataStore.getInstance().getLookupTable(_StudySeriesDS.DataSetName);
            _RPCodesSD = (RPCodes)Velneto.LandeTor.Datastore.RISDataStore.getInstance().getLookupTable(_RPCodesSD.DataSetName);
            _LanguageDS = (Language)Velneto.LandeTor.Datastore.RISDataStore.getInstance().getLookupTable(_LanguageDS.DataSetName);

            // Outside batch printing the address is cleared, so the condition below is true and
            // the address is always reloaded from the person row. In batch printing, a non-empty
            // address for a single patient is kept as it is.
            if (!sBatchPrint) sPatientEmailAddress = "";
            // The else branches bind to the inner if, so the order is: primary address, then
            // secondary address, then an empty string.
            if (sPatientEmailAddress == "" || !sSinglePatient)
            if (!_DSC.patientDetail.PATIENT[0].PERSONRow.IsPRIMARY_EMAIL_ADDRESSNull())
                sPatientEmailAddress = _DSC.patientDetail.PATIENT[0].PERSONRow.PRIMARY_EMAIL_ADDRESS;
            else if (!_DSC.patientDetail.PATIENT[0].PERSONRow.IsSECONDARY_EMAIL_ADDRESSNull())
                sPatientEmailAddress = _DSC.patientDetail.PATIENT[0].PERSONRow.SECONDARY_EMAIL_ADDRESS;
            else 
                sPatientEmailAddress = "";

            if (sSinglePatient)
            {
                txtEmailAddress.Text = sPatientEmailAddress;
                txtEmailAddress.Enabled = true;

                // The handler is called directly because assigning Text raises TextChanged only
                // when the value changes. Calling it makes the handler run even when the box
                // already held this address.
                txtEmailAddress_TextChanged(this, new EventArgs());
            }
            else
            {
                txtEmailAddress.Enabled = false;
                txtEmailAddress.Text = "";
            }

            // Email delivery, whether chosen directly or through a patient preference of email,
            // needs an address. Without one the dialog closes with the "Cannot Send Email" marker.
            if ((deliveryMethod == DeliveryEnum.Email)  || ((deliveryMethod == DeliveryEnum.PatientPreference) && (preferredDeliveryMethod == DeliveryEnum.Email)))
            {
                if (sPatientEmailAddress == "")
                {
                    sSelectedPrinter = "Cannot Send Email";
                    StartedPrinting = false;
                    Close();
                    return;
                }
            }


            // A stored preference key is looked up in the delivery-method table so its description
            // can go on the button. If the key matches neither the configured print key nor the
            // configured email key, preferredDeliveryMethod stays as it was.
            if (!_DSC.patientDetail.PATIENT[0].PERSONRow.IsPREFERRED_DELIVERY_METHOD_KEYNull())
            {

                DeliveryMethod.DELIVERY_METHODRow row =  _DeliveryMethodDS.DELIVERY_METHOD.FindByDELIVERY_METHOD_KEY(_DSC.patientDetail.PATIENT[0].PERSONRow.PREFERRED_DELIVERY_METHOD_KEY);
                if (row != null)
                {
                    btnPatientPreference.Text = "Patient pref(" + row.DESCRIPTION + ")";

                    if (_DSC.patientDetail.PATIENT[0].PERSONRow.PREFERRED_DELIVERY_METHOD_KEY == ((SystemConfiguration)GUIConfiguration.getInstance()).PrintDeliveryMethodKey)
                    {
                        //Print
                        preferredDeliveryMethod = DeliveryEnum.Print;
                    }
                    else if (_DSC.patientDetail.PATIENT[0].PERSONRow.PREFERRED_DELIVERY_METHOD_KEY == ((SystemConfiguration)GUIConfiguration.getInstance()).EmailDeliveryMethodKey)
                    {
                        // Email
                        preferredDeliveryMethod = DeliveryEnum.Email;
                    }
                }
            }
            else
            {
                // Print only
                btnPatientPreference.Text = "Patient pref(Print)";
                // A patient with no stored preference is treated as preferring print.
                preferredDeliveryMethod = DeliveryEnum.Print;
            }
            // With several patients no single preference applies, so the button gets a generic
            // label.
            if (!sSinglePatient) btnPatientPreference.Text = "Patient preference";

            // The flat tables are bound to the grids only after the prepare step and both populate
            // steps have run.
            PrepareTables();

            PopulateApplicableDocuments();
            PopulateStoredDocuments();

            ugSeriesDocs.DataSource = _FlatSeriesDocuments;
            ugRequestedProcedures.DataSource = _FlatRPCodeDocuments;
            ugPSCDocs.DataSource = _FlatPSCDocuments;
            ugPrintedDocs.DataSource = _FlatStoredDocuments;
            ugLetterStreamDocs.DataSource = _FlatLetterStreamDocuments;

            //Try and Hide tabs that don't contain any information
            if (_FlatSeriesDocuments.Rows.Count == 0)
            {
                // Tab 0 holds series documents, as the translation block at the end shows. When it
                // is empty it is hidden and tab 1 is selected in its place.
                ultraTabControl1.Tabs[0].Visible = false;
                ultraTabControl1.Tabs[1].Selected = true;
            }


            //Hide tabs that don't have any and select the first one that does
            if (_FlatRPCodeDocuments.Rows.Count > 0)
            {
                // Tab 2 (requested procedures) and tab 1 (procedure step codes) are shown or
                // hidden from their own row counts.
                ultraTabControl1.Tabs[2].Visible = true;
            }
            else
                ultraTabControl1.Tabs[2].Visible = false;

            if (_FlatPSCDocuments.Rows.Count > 0)
            {
                ultraTabControl1.Tabs[1].Visible = true;
            }
            else
                ultraTabControl1.Tabs[1].Visible = false;
            
            if (_FlatLetterStreamDocuments.Rows.Count > 0)
            {
                // The letter stream tab is only ever made visible here. When it has no rows its
                // visibility is left as it was.
                ultraTabControl1.Tabs[3].Visible = true;
            }

            // if there are no tabs to display, then throw up an error message and then leave
            if (_FlatPSCDocuments.Rows.Count == 0 && _FlatSeriesDocuments.Rows.Count == 0 && _FlatRPCodeDocuments.Rows.Count == 0 && _FlatLetterStreamDocuments.Rows.Count == 0)
            {
                // && binds tighter than ||, so the dialog closes with no message in two cases. The
                // first is a lay letter outside batch printing. The second is a plain letter when
                // either no upload is requested or automatic prep-letter printing is on.
                if (_DocumentTypeFilter == GUIConfiguration.getInstance().DocumentTypeLayLetter && !sBatchPrint || _DocumentTypeFilter == GUIConfiguration.getInstance().DocumentTypeLetter && (_UploadDocument == false || automaticPrepLettersPrinting == true))
                {
                    StartedPrinting = false;
                    Close();
                }
                else
                {
                    // Under the "MF_US_MM" flow, the five reminder and certified letter types get
                    // a message about the requested document type. Every other case gets the
                    // message about the current requested procedure.
                    bool bNextLetterTypeInNotSameAsSelectedLetterType = false;
                    if (GUIConfiguration.getInstance().MammographyFlowInUse == "MF_US_MM"
                        && (_DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_1ST_REMINDER_LETTER").ToString()
                        || _DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_2ND_REMINDER_LETTER").ToString()
                        || _DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_3RD_REMINDER_LETTER").ToString()
                        || _DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_1ST_CERTIFIED_LETTER").ToString()
                        || _DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_2ND_CERTIFIED_LETTER").ToString()))
                        bNextLetterTypeInNotSameAsSelectedLetterType = true;

                    if (bNextLetterTypeInNotSameAsSelectedLetterType)
                    {
                        MessageBoxCS.Show("No documents associated with the requested document type",
                               "Vue RIS", MessageBoxButtons.OK);

                        StartedPrinting = false;
                        Close();
                        
                    }
                    else
                    {
                        MessageBoxCS.Show("No documents associated with the current requested procedure", 
                            "Vue RIS", MessageBoxButtons.OK);
                        
                        StartedPrinting = false;
                        Close();
                    }
                }
            }
            else // make sure one printer is selected
            {
                // if the document type rule is say to use walkaway letter then
                // when tab opens select the first row only by default.
                // else use the property prop which controls whether to select or not
                if (sBatchPrint || _DocumentTypeFilter == GUIConfiguration.getInstance().DocumentTypeLayLetter) // active row will be same as first selected in this scenario
                {
                    // In batch printing and for lay letters, the first row of each tab's grid is
                    // selected. The grid is taken as the first control on each tab page, and this
                    // includes the stored-documents tab.
                    foreach (UltraTab tab in ultraTabControl1.Tabs)
                    {
                        if (((tab.TabPage.Controls[0] as UltraGrid).Rows.Count) > 0)
                            (tab.TabPage.Controls[0] as UltraGrid).Selected.Rows.Add((tab.TabPage.Controls[0] as UltraGrid).Rows[0]);
                    }
                }
                else
                {
                    // With the select-all setting on, every row in every grid is selected except
                    // in the stored-documents grid. That grid is cleared and has no active row.
                    if (GUIConfiguration.getInstance().PrintLettersFormSelectAllLettersDefault)
                    {
                        foreach (UltraTab tab in ultraTabControl1.Tabs)
                        {
                            UltraGrid currentGrid = tab.TabPage.Controls[0] as UltraGrid;
                            if (ReferenceEquals(currentGrid, ugPrintedDocs) == true)
                            {
                                currentGrid.Selected.Rows.Clear();
                                currentGrid.ActiveRow = null;
                            }
                            else
                            {
                                currentGrid.Selected.Rows.AddRange(currentGrid.Rows.ToArray());
                            }
                        }
                    }
                    else
                    {
                        // With the select-all setting off, nothing starts selected in any tab.
                        foreach (UltraTab tab in ultraTabControl1.Tabs)
                        {
                            var grid = tab.TabPage.Controls[0] as UltraGrid;
                            grid.Selected.Rows.Clear();
                            grid.ActiveRow = null;
                        }
                    }
                }

                // select first visible tab
                foreach (UltraTab tab in ultraTabControl1.Tabs)
                {
                    // The Stored tab is skipped, so the first visible tab that is not Stored gets
                    // the focus.
                    if (tab.Visible && !tab.Text.StartsWith(GUIIntercept.ApplyTranslation("Stored")))
                    {
                        tab.Selected = true;
                        break;
                    }
                }

                // The duplicate-hiding option only makes sense with more than one scheduled step
                // or more than one ordered procedure item.
                if (_DSC.spsDetail != null && _DSC.spsDetail.SPS.Count > 1 ||
                    (_DSC.orderDetail != null && _DSC.orderDetail.ORDERED_PROCEDURE_ITEM.Count > 1))
                {
                    cbHideDuplicate.Enabled = true;
                }
                else
                {
                    cbHideDuplicate.Enabled = false;
                }
                // The new instance only supplies the DataSetName for the shared modality lookup
                // table, which replaces it on the next line.
                _ModalityDS = new Modality();
                _ModalityDS = (Modality)Velneto.LandeTor.Datastore.RISDataStore.getInstance().getLookupTable(_ModalityDS.DataSetName);
                // -1 means no modality organisation was found, and it disables the
                // show-all-organisations option below.
                decimal ModalityOrgStructureKey = -1;
                //Get modality org structure
                if(_DSC.ppsDetail != null && _DSC.ppsDetail.PPS.Count > 0)
                {
                    // When PPS rows exist, the first row's modality decides the organisation.
                    ModalityOrgStructureKey = _ModalityDS.MODALITY.FindByMODALITY_KEY(_DSC.ppsDetail.PPS[0].MODALITY_KEY).ORG_STRUCTURE_KEY;
                }
                else if (_DSC.spsDetail != null && _DSC.spsDetail.SPS.Count > 0)
                {
                    for (int i = 0; i <= _DSC.spsDetail.SPS.Count - 1; i++)
                    {
                        // Deleted rows are skipped because a deleted DataRow throws when its
                        // current values are read. The first SPS row that is not deleted gives the
                        // modality.
                        if (_DSC.spsDetail.SPS[i].RowState == DataRowState.Deleted)
                        {
                            continue;
                        } 
                        else
                        {
                            ModalityOrgStructureKey = _ModalityDS.MODALITY.FindByMODALITY_KEY(_DSC.spsDetail.SPS[i].MODALITY_KEY).ORG_STRUCTURE_KEY;
                            break;
                        }
                    }
                }
                if (ModalityOrgStructureKey > 0)
                {
                    //Get available org structures for modality so we can disable the 'Show All...' checkbox if no other structures exist
                    String strOrgIdentifier = OrganizationStructureHelper.GetOrgHeirarchyFromSon(ModalityOrgStructureKey);
                    // The field is overwritten with its formatted result. Its placeholders are
                    // filled once with the column name and the organisation hierarchy built from
                    // the modality's organisation key.
                    m_strOrgStructureRowFilter = string.Format(m_strOrgStructureRowFilter, orgStructureKeyColName, strOrgIdentifier);

                    // The default-view counts are recorded before the filter is applied, so a
                    // change in any of them shows that documents for other organisations exist.
                    // For example, 5 series rows before and 3 after means the option is enabled.
                    int PSCRowCount = _FlatSeriesDocuments.DefaultView.Count;
                    int SLRowCount = _FlatPSCDocuments.DefaultView.Count;
                    int RPRowCount = _FlatRPCodeDocuments.DefaultView.Count;
                    int LSRowCount = _FlatLetterStreamDocuments.DefaultView.Count;
                    int STRowCount = _FlatStoredDocuments.DefaultView.Count;

                    // The handler is called directly with a null sender so the organisation filter
                    // is applied without the user touching the checkbox.
                    cbShowAllOrgs_CheckedChanged(null, EventArgs.Empty); //Triggers defaultview filter

                    //Enable/Disable the Show all orgs checkbox depending on whether any documents exist for other orgs
                    if (PSCRowCount == _FlatSeriesDocuments.DefaultView.Count && SLRowCount == _FlatPSCDocuments.DefaultView.Count && RPRowCount == _FlatRPCodeDocuments.DefaultView.Count && LSRowCount == _FlatLetterStreamDocuments.DefaultView.Count && STRowCount == _FlatStoredDocuments.DefaultView.Count)
                    {
                        // No view lost a row, so showing all organisations would add nothing, and
                        // the checkbox is disabled.
                        cbShowAllOrgs.Enabled = false;
                    }
                    else
                    {
                        cbShowAllOrgs.Enabled = true;
                    }
                }
                else //Something wrong with modality
                {
                    cbShowAllOrgs.Enabled = false;
                }


                //Hide 'Hidden' statuses checkbox and control defaults if none of the associated statuses are present
                if (!((SystemConfiguration)GUIConfiguration.getInstance()).HidePatientLettersForStatusKeys.IsNullEmptyOrSpaces()
                    && AuthorizationManager.GetAuthLevelCurrentUser("UI.Misc.DocumentPicker.ShowHiddenStatuses") == AuthLevelEnum.None)
                {
                    // The setting is a comma-separated list of status keys. Each entry is compared
                    // as text with a row's STATUS_KEY.ToString().
                    string[] HidePatientLettersForStatusKeys = ((SystemConfiguration)GUIConfiguration.getInstance()).HidePatientLettersForStatusKeys.Split(',');
                    m_lstHideSPSIDs = new List<decimal>();

                    //Find hidden status to include in documentview filter
                    if (_DSC.ppsDetail != null)
                    {
                        foreach (PPSDetail.PPSRow r in _DSC.ppsDetail.PPS.Rows)
                        {
                            if (r.RowState != DataRowState.Deleted && !r.IsSTATUS_KEYNull() && HidePatientLettersForStatusKeys.Contains(r.STATUS_KEY.ToString()))
                            {
                                // A hidden PPS row adds the SPS ID from its first SPS_X_PPS link
                                // row.
                                m_lstHideSPSIDs.Add(r.GetSPS_X_PPSRows()[0].SPS_ID);
                            }
                        }
                    }

                    if (_DSC.spsDetail != null)
                    {
                        foreach (SPSDetail.SPSRow r in _DSC.spsDetail.SPS.Rows)
                        {
                            // SPS rows with a hidden status are added too. The Contains check
                            // keeps an ID already added through a PPS row from going in twice.
                            if (r.RowState != DataRowState.Deleted && !r.IsSTATUS_KEYNull() && HidePatientLettersForStatusKeys.Contains(r.STATUS_KEY.ToString())
                                                                                           && !m_lstHideSPSIDs.Contains(r.SPS_ID))
                            {
                                m_lstHideSPSIDs.Add(r.SPS_ID);
                            }
                        }
                    }

                    //if hiding all spsIDs (ie nothing to show) or an associated status is the current procedure's - check checkbox and ignore the rule
                    if ((m_lstHideSPSIDs.Count > 0 && m_lstHideSPSIDs.Count == _DSC.spsDetail.SPS.Rows.Count)
                        || (CurrentContext != null && m_lstHideSPSIDs.Contains(CurrentContext.SPSID)))
                    {
                        cbShowHiddenStatuses.Enabled = true;
                        cbShowHiddenStatuses.Checked = true;
                        m_bShowingHiddenStatusEnabled = true;
                    }
                    else if (m_lstHideSPSIDs.Count > 0)
                    {
                        // Some steps are hidden but not the current one, so the user may reveal
                        // them, but they start hidden.
                        cbShowHiddenStatuses.Enabled = true;
                        cbShowHiddenStatuses.Checked = false;
                        m_bShowingHiddenStatusEnabled = true;
                    }
                    else
                    {
                        // No step matched a hidden status, so the checkbox has no effect and is
                        // disabled.
                        cbShowHiddenStatuses.Enabled = false;
                        cbShowHiddenStatuses.Checked = false;
                        m_bShowingHiddenStatusEnabled = false;
                    }

                    // The handler is called directly so the filter takes effect for the chosen
                    // state. m_lstHideSPSIDs must be filled before this call.
                    cbShowHiddenStatuses_CheckedChanged(this, EventArgs.Empty);
                }
                else
                {
                    cbShowHiddenStatuses.Enabled = false;
                }

                //Setup localization text
                ultraTabControl1.Tabs[0].Text = GUIIntercept.ApplyTranslation("Series");
                ultraTabControl1.Tabs[1].Text = GUIIntercept.ApplyTranslation("Procedure Step Codes");
                ultraTabControl1.Tabs[2].Text = GUIIntercept.ApplyTranslation("Requested Procedures");
                ultraTabControl1.Tabs[3].Text = GUIIntercept.ApplyTranslation("Letter Stream");
                ultraTabControl1.Tabs[4].Text = GUIIntercept.ApplyTranslation("Stored");
                ttDeselectButton.SetToolTip(btnDeselectRows, "Deselect all selected rows in the current tab");


                // These calls run only on the branch where documents exist. The closing paths skip
                // them.
                UpdateRowCountHeader();
                HideUnwantedColumns();
                SetTooltip();
                PopulatePrinters();
        }

        }

        /// <summary>
        /// Returns false with a message for a blocking error and true with a message for a warning
        /// the user may accept. It returns true with an empty message when nothing is wrong. The
        /// caller tells the three outcomes apart by the message.
        /// </summary>
        private bool Validate(string _DocumentTypeFilter, DataSetContainer dsc, out string OutputMessage)
        {
            OutputMessage = "";
            // A lay letter needs a BIRADS key. getBiradLevelKey signals that none exists with -1.
            if (_DocumentTypeFilter == GUIConfiguration.getInstance().DocumentTypeLayLetter) //Make sure it is in the appropriate BIRADS Level and order procedure.
            {
                //No BIRADS specfied.
                if (getBiradLevelKey(dsc) == -1)
                {
                    OutputMessage = "No birad level specified for Layletter to print from.";
                    return false;
                }
            }

            if (_DocumentTypeFilter == GUIConfiguration.getInstance().DocumentTypeFollowupLetter)
            {
                // A follow-up letter needs an order with both a follow-up PPS key and a follow-up
                // type key set. The type key must also equal the configured mammography follow-up
                // exam type key.
                if (!(dsc.orderDetail != null && !dsc.orderDetail.ORDERS[0].IsFOLLOWUP_PPS_KEYNull() && !dsc.orderDetail.ORDERS[0].IsFOLLOWUP_TYPE_KEYNull())
                    || dsc.orderDetail.ORDERS[0].FOLLOWUP_TYPE_KEY != GUIConfiguration.getInstance().USAMammoFollowupExamFollowupTypeKey)
                {
                    OutputMessage = "This is not a follow up order.";
                    return false;
                }
            }

            // The reminder and certified letter types belong to a letter stream. They are matched
            // by testing whether the filter text equals one of their keys.
            if (_DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_1ST_REMINDER_LETTER").ToString()
                || _DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_2ND_REMINDER_LETTER").ToString()
                || _DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_3RD_REMINDER_LETTER").ToString()
                || _DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_1ST_CERTIFIED_LETTER").ToString()
                || _DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_2ND_CERTIFIED_LETTER").ToString())
            {
                //make sure order detail has letter stream.
                if (dsc.orderDetail == null || dsc.orderDetail.ORDER_FOLLOWUP.Count == 0)
                {
                    // The letter stream is read from the first ORDER_FOLLOWUP row. Without that
                    // row there is nothing to check against.
                    OutputMessage = "Letter stream does not exist.";
                    return false;
                }

                // The filter matched one of the letter keys' string forms above, so it parses back
                // to that key.
                decimal selectedLetterDocTypeKey = decimal.Parse(_DocumentTypeFilter);
                // Asking for the letter the stream expects next passes at once. Any other letter
                // is checked against the BIRADS-to-document-type intervals.
                if (selectedLetterDocTypeKey != dsc.orderDetail.ORDER_FOLLOWUP[0].NEXT_LETTER_DOCUMENT_TYPE)
                {
                    //We're checking the letter type here to print the earliest reminder letter.
                    //but the selection is not an earliest letter.
                    Birads BiradsData = new Birads();
                    BiradsData = (Birads)RISDataStore.getInstance().getLookupTable(BiradsData.DataSetName);

                    // Both lookups use the stream's original BIRADS key. A letter type with no row
                    // for that BIRADS is a blocking error.
                    Birads.BIRADS_X_DOCUMENT_TYPERow[] currentLetter = (Birads.BIRADS_X_DOCUMENT_TYPERow[])BiradsData.BIRADS_X_DOCUMENT_TYPE.Select("BIRADS_KEY = " + dsc.orderDetail.ORDER_FOLLOWUP[0].ORIGINAL_BIRADS_KEY +
                        " AND DOCUMENT_TYPE_KEY = " + selectedLetterDocTypeKey);

                    if (currentLetter.Length == 0)
                    {
                        OutputMessage = "Document type is not defined for the letter stream's BIRADS.";
                        return false;
                    }

                    Birads.BIRADS_X_DOCUMENT_TYPERow[] nextLetter = (Birads.BIRADS_X_DOCUMENT_TYPERow[])BiradsData.BIRADS_X_DOCUMENT_TYPE.Select("BIRADS_KEY = " + dsc.orderDetail.ORDER_FOLLOWUP[0].ORIGINAL_BIRADS_KEY +
                        " AND DOCUMENT_TYPE_KEY = " + dsc.orderDetail.ORDER_FOLLOWUP[0].NEXT_LETTER_DOCUMENT_TYPE);

                    if (nextLetter.Length == 0)
                    {
                        OutputMessage = "Next letter stream's document type is not defined for the letter stream's BIRADS.";
                        return false;
                    }

                    // A requested letter whose interval is later than the expected next letter's
                    // gives only a warning. For example, intervals of 60 against 30 return true
                    // with the message, while 30 against 60 passes silently.
                    if (currentLetter[0].INTERVAL > nextLetter[0].INTERVAL)
                    {
                        OutputMessage = "The requested letter must be distributed after the letter that is defined in the letter stream.";
                        return true;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Registers the form with AuthorizationManager on its first layout pass. The handler
        /// removes itself before registering, so later layouts do not register the form again.
        /// </summary>
        private void DocumentPickerDialog_Layout(object sender, LayoutEventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                form.Layout -= new LayoutEventHandler(DocumentPickerDialog_Layout);
                AuthorizationManager.Register(form);
            }
        }
    }
}
