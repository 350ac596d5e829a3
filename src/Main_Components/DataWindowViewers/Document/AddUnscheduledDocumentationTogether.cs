using System;
using System.Data;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document
{
    /// <summary>
    /// The "Add Study" dialog of Document Together: one or more procedures are picked on the
    /// study's modality and handed back (spsDetails) to the documentation screen, which adds them
    /// to the worklist itself and decides where they are documented.
    /// </summary>
    public class AddUnscheduledDocumentationTogether : AddUnscheduled
    {
        private SPSDetail mSPSDetails = null;
        private ProtocolDetail mProtocolDetail = null;

        public AddUnscheduledDocumentationTogether(bool bIsChangeStudyMode)
            : base(bIsChangeStudyMode)
        {
            // Several studies may be added together.
            procedureCodePickerCtr1.mEnableMultiStudy = true;
        }

        /// <summary>
        /// The protocol data of the study being documented: the new studies are protocoled at the
        /// same organisation.
        /// </summary>
        public ProtocolDetail ProtocolDetail
        {
            get { return mProtocolDetail; }
            set
            {
                mProtocolDetail = value;
                procedureCodePickerCtr1.ProtocolOrgStructure = null;
                if (value != null)
                {
                    foreach (ProtocolDetail.CURRENT_PROTOCOL_DATARow row in value.CURRENT_PROTOCOL_DATA.Rows)
                    {
                        if (row.RowState != DataRowState.Deleted && !row.IsPROTOCOL_ORG_STRUCTURE_KEYNull())
                        {
                            procedureCodePickerCtr1.ProtocolOrgStructure = row.PROTOCOL_ORG_STRUCTURE_KEY;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>The studies picked; null until OK is pressed.</summary>
        public SPSDetail spsDetails
        {
            get { return mSPSDetails; }
        }

        /// <summary>The organisation at which the new studies are protocoled.</summary>
        public decimal SelectedProtocolingOrgStructure
        {
            get
            {
                if (procedureCodePickerCtr1.ProtocolOrgStructure.HasValue)
                {
                    return procedureCodePickerCtr1.ProtocolOrgStructure.Value;
                }
                return ProtocolHelper.GetDefaultProtocolOrg(null, null);
            }
        }

        /// <summary>
        /// Nothing is saved here: the picked studies are kept for the documentation screen.
        /// </summary>
        protected override void btnOK_Click(object sender, EventArgs e)
        {
            mSPSDetails = procedureCodePickerCtr1.GetSPSDetail(true);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
