/*
 * Edit form for import study orders, built on the order editor. It loads with
 * "getImportStudyOrderDetail" and saves through "CreateImportedStudy". getData attaches a one-shot
 * handler that runs after the order arrives. For each reviewed or imported study other than the
 * current one, that handler locks the study's worklist entry, and if any lock is refused it aborts
 * the load. The patient history context menu also gets an "Associate to Current Study" entry,
 * enabled by a configured status list. Clicking it opens a popup listing the current reviewed
 * studies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Buttons;
using Velneto.LandeTor.r2Common.Utils;
using WebReferenceOrderDetail = Velneto.LandeTor.Datastore.WebReference.OrderDetail;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Controls;


namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public class ContextAwareEditImportStudy : ContextAwareEditOrder
    {
        public static readonly string FactoryIdentifier = "EditImportStudy";

        private System.ComponentModel.IContainer components = null;

        public ContextAwareEditImportStudy()
        {
            InitializeComponent();
            mLayoutName = "ImportStudy";
            // The menu entry is added or refreshed on each layout of the patient history context
            // menu, not once at construction.
            mPatientHistoryControl.ContextMenuStrip_Layout += patientHistory1_ContextMenuStrip_Layout;
        }

        public override void getData()
        {
            //this is here because we want the user interaction to happen after the order is selected(found)

            //this is final place to do all the necessary checks before the user can edit the import study
            this.OnDataRetrieved += ContextAwareEditImportStudy_OnDataRetrieved;
            // The handler is attached before base.getData so that it is already subscribed when
            // the retrieval event fires.
            base.getData();
        }

        private void ContextAwareEditImportStudy_OnDataRetrieved(object sender, EventArgs e)
        {
            // The handler unsubscribes first, so each getData call runs it at most once and
            // repeated calls do not stack handlers.
            this.OnDataRetrieved -= ContextAwareEditImportStudy_OnDataRetrieved;
            if (mContext.DSC.orderDetail != null)
            {
                List<decimal> alreadyLocked = new List<decimal>();
                List<GUILockManager> alreadyLockedManagers = new List<GUILockManager>();
                //check if all our reviewed/imported studies are not locked
                DataRow[] reviewsStudies = mContext.DSC.orderDetail.REVIEWED_STUDY.Select();
                DataRow[] importStudies = mContext.DSC.orderDetail.IMPORTED_STUDY.Select();
                // Reviewed studies come first, then imported ones. Select() with no filter returns
                // current rows, so deleted rows are left out.
                List<DataRow> associatedStudies = reviewsStudies.ToList();
                associatedStudies.AddRange(importStudies.ToList());
                foreach (DataRow row in associatedStudies)
                {
                        //if study is not us
                        if (mContext.SPSID != (decimal)row["SPS_ID"])
                        {
                            // The study's SPS id is mapped to its site worklist key before the
                            // lock is requested.
                            decimal spsWLKey = ((ServiceWse)RISDataStore.getInstance()).getSiteWorklistKeyFromSPSID((decimal)row["SPS_ID"]);
                            //first check this
                            LockResult lockResult = RISDataStore.getInstance().LockWLData(spsWLKey, decimal.MinusOne);
                            if (lockResult.WasLockObtained)
                            {
                                // This check is made before the new GUILockManager is constructed.
                                bool alreadyLocked2 = GUILockManager.DoesAnyGUIManagerHaveTheLock(lockResult.MostSpecificKey);
                                GUILockManager guilm = new GUILockManager(spsWLKey, this, lockResult.MostSpecificKey, true);
                                alreadyLockedManagers.Add(guilm); //we will release them later, when user clicks ok when viewing the order
                                if (alreadyLocked2)
                                {
                                    //second Level if we already have a lock on this we need to release the extra GUILockManager's lock
                                    guilm.ReleaseLock();
                                    guilm.Dispose();
                                }
                            }
                            else
                            {
                                // The loop has no break, so the studies after this one are still
                                // visited after the abort.
                                MessageBoxCS.Show("One of the studies associated with this import study order is locked by someone else.", true);
                                AbortLoadData();
                            }
                        }
                }
            }
        }

        private void patientHistory1_ContextMenuStrip_Layout(object sender, EventArgs e)
        {
            // Layout events can arrive while the form is being torn down, so nothing is touched
            // then.
            if (this.Disposing || this.IsDisposed) return;
            ContextMenuStrip cms = (ContextMenuStrip)sender;

            // The entry is keyed by its translated name and inserted at index 0 with a separator
            // below it. Because of this, later layouts can address it as Items[0].
            if (cms.Items.ContainsKey(GUIIntercept.ApplyTranslation("Associate to Current Study")) == false) 
            {
                //no parameter is passed through, when used in this class the sender will be the row that was clicked on
                ToolStripMenuItem linkAsAssociatedOrder = new ToolStripMenuItem(GUIIntercept.ApplyTranslation("Associate to Current Study"));
                linkAsAssociatedOrder.Name = GUIIntercept.ApplyTranslation("Associate to Current Study");
                linkAsAssociatedOrder.Click += new EventHandler(tsbLinkAsAssociatedOrder_Click);
                cms.Items.Insert(0, linkAsAssociatedOrder);
                cms.Items.Insert(1, new ToolStripSeparator());
            }

            DataRow clickedRow = mPatientHistoryControl.GetCurrentRow();
            string linkableStatuses = ((SystemConfiguration)GUIConfiguration.getInstance()).ImportStudyAllowedStatusesForAssociatedStudies;

            // Enabled only when a row is selected, it has STATUS_KEY, and its status is in the
            // comma-separated setting. For example, with "3,5" a status of 5 matches. With "3, 5"
            // it does not, because Split keeps the space and gives " 5".
            cms.Items[0].Enabled = (clickedRow != null
                && clickedRow.Table.Columns.Contains("STATUS_KEY")
                && linkableStatuses.Split(',').Contains(clickedRow["STATUS_KEY"].ToString()));
            cms.Items[0].Visible = true;
        }

        private void tsbLinkAsAssociatedOrder_Click(object sender, EventArgs e)
        {
            try
            {
                // A DataRow sender is used directly. Any other sender, such as the menu item
                // itself, falls back to the history control's current row.
                if (sender == null) return;
                DataRow row = null;
                if (sender is DataRow)
                {
                    row = (DataRow)sender;
                }
                else
                {
                    row = mPatientHistoryControl.GetCurrentRow();
                }

                // Rows without an SPS_ID column or value are silently ignored.
                if (!row.Table.Columns.Contains("SPS_ID") || row.IsNull("SPS_ID"))
                {
                    return;
                }
                if(ValidReviewStudies(CurrentContext.DSC.orderDetail.REVIEWED_STUDY))
                {
                    AssociateToCurrentStudyPopup f = new AssociateToCurrentStudyPopup(CurrentContext.DSC.orderDetail.REVIEWED_STUDY, row);
                    f.ShowDialog();
                }
                else
                {
                    MessageBoxCS.Show("No current studies to select from", true);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception is reduced to a generic translated message, and its details are
                // not shown.
                MessageBox.Show(GUIIntercept.ApplyTranslation("An error occured while trying to associate the order"));
            }
        }

        private bool ValidReviewStudies(WebReferenceOrderDetail.REVIEWED_STUDYDataTable reviewStudies)
        {
            int count = 0;
            foreach (WebReferenceOrderDetail.REVIEWED_STUDYRow row in reviewStudies)
            {
                // Deleted rows are skipped first because reading a field of a deleted row's
                // current version throws.
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                else if (row.IsNull("SPS_CODE_KEY"))
                {
                    continue;
                }
                else
                {
                    count++;
                }
            }
            // True when at least one live reviewed study has an SPS_CODE_KEY. An empty table gives
            // false.
            return (count > 0);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Base-class construction runs first, so these assignments override the inherited load and
        /// save web methods on the form, the signature control and ok1.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AccessibleName = "UI.ImportStudy.Edit";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(714, 406);
            this.Name = "ContextAwareEditImportStudy";
            this.Text = "ContextAwareEditImportStudy";
            this.signature1.WebServiceMethod = "CreateImportedStudy";
            this.WebServiceMethod = "getImportStudyOrderDetail";
            this.ok1.WebServiceMethod = "CreateImportedStudy";
            this.ResumeLayout(false);
        }
    }
}
