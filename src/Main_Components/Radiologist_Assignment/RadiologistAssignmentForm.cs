/*
 * Lets the user assign one radiologist to every study in a list of worklist contexts handed in by
 * the caller. The constructor keeps the contexts and asks the datastore who is already assigned to
 * their site worklist keys, which sets the status label's text or hides it. Save turns the chosen
 * search result into one history row per context, saves them in one call, raises a worklist
 * refresh event and closes the form. Closing by any route runs FormClosed, which unlocks every
 * context's site worklist key, so the contexts list is read at creation, on save and on close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Skybound.AutoComplete;

namespace Velneto.LandeTor.UI.Main_Components.Radiologist_Assignment
{
    public partial class RadiologistAssignmentForm : RISForm
    {
        /// <summary>
        /// Static, so every instance of the form writes through the same cached logger.
        /// </summary>
        public static log4net.ILog Logger = 
            LogManager.GetCachedLogger("RadiologistAssignment.RadiologistAssignmentForm");

        /// <summary>
        /// Built on the components container in the constructor, so the Dispose override in the
        /// designer part disposes it along with the form.
        /// </summary>
        protected AutoCompleteManager mAutoCompleteManager;
        /// <summary>
        /// One entry per selected study; set once in the constructor and never replaced, and it
        /// must not be null because all three later steps iterate it.
        /// </summary>
        private List<RISContext> m_lContexts;

        #region Constructor
        public RadiologistAssignmentForm(List<RISContext> contexts)
        {
            InitializeComponent();

            txtSearchRadiologist.SearchPanel = GUIConfiguration.getInstance().RadiologistAssignmentSearchPanelName;
            // Must be assigned before SetLblCurrentAssignmentText below, which reads the contexts
            // to query current assignments.
            m_lContexts = contexts;

            // Entity: common - areas for translation
            // Key: 'Assign study to:'
            this.lblAssignStudyTo.Text = GUIIntercept.ApplyTranslation("Assign study to:");

            // Entity: common - areas for translation
            // Key: 'This study is assigned to'
            // and
            // Key: '{0} of {1} studies are already assigned to radiologists. ' 
            // and 
            // Key: '{0} studies are assigned to {1}.'
            // and
            // Key: '{0} of {1} studies is already assigned to a radiologist.'
            SetLblCurrentAssignmentText();

            // The designer part declares components as null and never creates it, so a container
            // is made here for the AutoCompleteManager to register with.
            if (this.components == null)
            {
                this.components = new System.ComponentModel.Container();
            }

            // Replaces the SuggestAppend mode set in InitializeComponent with plain Suggest.
            txtSearchRadiologist.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.mAutoCompleteManager = new Skybound.AutoComplete.AutoCompleteManager(this.components);
        }
        #endregion

        #region Properties
        public System.ComponentModel.IContainer Components
        {
            get { return components; }
        }
        #endregion
        
        #region Events
        private void btnCancle_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Any exception before Close is logged and shown to the user. The dialog stays open and
            // the worklist items stay locked.
            try
            {   
                Logger.Debug("btnSave_Click method start.");

                // Only checks that text was typed, not that it matches a search result.
                if (string.IsNullOrEmpty(txtSearchRadiologist.Text))
                {
                    Logger.Error("No radiologist has been selected.");

                    MessageBoxCS.Show(
                    "Please select radiologist before saving.",
                    "No radiologist has been selected.",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);

                    return; 
                }

                // This unboxing cast needs SelectedKey to hold a boxed decimal; a null or other
                // type throws here and the catch below shows the save-failed message instead.
                Decimal radsPersonKey = (Decimal)this.txtSearchRadiologist.SelectedKey;
                // A single dataset collects the rows for all contexts so the datastore gets them
                // in one SaveRadiologistAssignment call.
                RadiologistAssignment radAssignment = new RadiologistAssignment();

                foreach (RISContext contextItem in m_lContexts)
                {
                    RadiologistAssignment.ASSIGNED_RESOURCE_HISTORYRow row =
                        radAssignment.ASSIGNED_RESOURCE_HISTORY.NewASSIGNED_RESOURCE_HISTORYRow();

                    // DateTime.Now is read per row, so rows in one save can carry slightly
                    // different times.
                    row.ASSIGNED_DATE = DateTime.Now;
                    row.ASSIGNED_RESOURCE_ID_KEY = radsPersonKey;
                    row.SITE_WORKLIST_KEY = contextItem.SiteWorklistKey;
                    // Each row keeps its own context's status key, while the radiologist key is
                    // the same for all rows.
                    row.STATUS_KEY = contextItem.StatusKey;

                    radAssignment.ASSIGNED_RESOURCE_HISTORY.AddASSIGNED_RESOURCE_HISTORYRow(row); 
                }

                // The order matters: if the save throws, the refresh event is not fired and Close
                // is not reached.
                RISDataStore.getInstance().SaveRadiologistAssignment(radAssignment);
                GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                // Close raises FormClosed, which releases the locks.
                Close();

                Logger.Debug("btnSave_Click method end.");
            }
            catch (Exception ex)
            {
                Logger.Error(String.Format(
                    "btnSave_Click: error has occurred- {0}", 
                    ex.ToString()));

                MessageBoxCS.Show(
                "The radiologist assignment could not be saved.",
                "Save failed.",
                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs after Save, Cancel or the window's close box, so every path out of the dialog
        /// unlocks the same keys.
        /// </summary>
        private void RadiologistAssignmentForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Releases the locks on SiteWorklistKeys. 
            // when the screen is closed, either by saving or not saving.

            foreach (RISContext contexts in m_lContexts)
                {
                    Velneto.LandeTor.Datastore.RISDataStore.getInstance().UnlockWLData(contexts.SiteWorklistKey);
                }
        }

        private void RadiologistAssignmentForm_Load(object sender, EventArgs e)
        {
            // Only the form's own setting is checked; when it is Yes the designer layout is
            // mirrored once at load.
            if (RightToLeft == RightToLeft.Yes)
            {
                SetFormRightToLeft();
            }
        }
        
        /// <summary>
        /// Counts the returned rows by FULL_NAME, putting rows with a null or DBNull
        /// ASSIGNED_PERSON_KEY under "NA". With three contexts and rows A, A, unassigned the counts
        /// are {A:2, NA:1}; two entries send it to the else branch, which drops NA and shows "2 of
        /// 3 studies are already assigned to radiologists."
        /// </summary>
        private void SetLblCurrentAssignmentText()
        {
            // Get the current assigned radiologists.
            //
            Dictionary<string, int> assignedRadiologistNameAndAssignment = 
                new Dictionary<string, int>();

            // Keys are taken in context order, one per study.
            List<decimal> siteWorklistKeys = m_lContexts.Select(x => x.SiteWorklistKey).ToList();

            DataTable dt = RISDataStore.getInstance().GetAssignedRadiologistBySiteWorklistKey(siteWorklistKeys.ToArray());

            foreach (DataRow row in dt.Rows)
            {
                if ((row["ASSIGNED_PERSON_KEY"] != DBNull.Value) && (row["ASSIGNED_PERSON_KEY"] != null))
                {
                    if (assignedRadiologistNameAndAssignment.ContainsKey(row["FULL_NAME"].ToString()))
                    {
                        assignedRadiologistNameAndAssignment[row["FULL_NAME"].ToString()]++;
                    }
                    else
                    {
                        assignedRadiologistNameAndAssignment.Add(row["FULL_NAME"].ToString(), 1);
                    }
                }
                else
                {
                    if (assignedRadiologistNameAndAssignment.ContainsKey("NA"))
                    {
                        assignedRadiologistNameAndAssignment["NA"]++;
                    }
                    else
                    {
                        assignedRadiologistNameAndAssignment.Add("NA", 1);
                    }
                }
            }

            // A single entry means every returned row had the same radiologist or every row was
            // unassigned.
            if (assignedRadiologistNameAndAssignment.Count == 1) // meaning contains only one radiologist
            {
                // Note: When the 'current assignment' is N/A, 
                //       such as a study just received,
                //       then don't display lblCurrentAssignment.
                //
                if (!assignedRadiologistNameAndAssignment.ContainsKey("NA"))
                {
                    // Chooses the wording by the number of contexts, not the number of rows; three
                    // contexts all assigned to A give "3 studies are assigned to A."
                    if (this.m_lContexts.Count > 1) // meaning more than 1 studies
                    {
                        string radName = assignedRadiologistNameAndAssignment.Keys.First();
                        int asgnAssignment = assignedRadiologistNameAndAssignment[radName];

                        // Entity: common - areas for translation
                        // Key: '{0} studies are assigned to {1}.'
                        string lblCurrentAssignmentText = GUIIntercept.ApplyTranslation(
                            "{0} studies are assigned to {1}.");

                        this.lblCurrentAssignment.Text = string.Format(lblCurrentAssignmentText, asgnAssignment, radName);
                    }
                    else
                    {
                        // Entity: common - areas for translation
                        // Key: 'This study is assigned to {0}

                        string lblCurrentAssignmentText = GUIIntercept.ApplyTranslation(
                            "This study is assigned to {0}");

                        this.lblCurrentAssignment.Text = string.Format(lblCurrentAssignmentText, assignedRadiologistNameAndAssignment.Keys.First());
                    }
                }
                else
                {
                    // Every returned row was unassigned, so the label is hidden.
                    lblCurrentAssignment.Visible = false;
                }
            }
            else
            {
                // When no rows come back the dictionary is empty, so this branch runs with a total
                // of 0 and the singular text "0 of N studies is already assigned to a
                // radiologist."
                int totalStudies = this.m_lContexts.Count; ;

                if (assignedRadiologistNameAndAssignment.ContainsKey("NA"))
                {
                    assignedRadiologistNameAndAssignment.Remove("NA");
                }

                // Sums only named radiologists, since NA was just removed.
                int totalAssignment = assignedRadiologistNameAndAssignment.Sum(x => x.Value);
                string lblCurrentAssignmentText = String.Empty;

                // Totals of 0 or 1 use the singular wording.
                if (totalAssignment > 1)
                {
                    // Entity: common - areas for translation
                    // Key: '{0} of {1} studies are already assigned to radiologists. '
                    lblCurrentAssignmentText = GUIIntercept.ApplyTranslation(
                        "{0} of {1} studies are already assigned to radiologists.");
                }
                else
                {
                    // Entity: common - areas for translation
                    // Key: '{0} of {1} studies is already assigned to a radiologist. '
                    lblCurrentAssignmentText = GUIIntercept.ApplyTranslation(
                        "{0} of {1} studies is already assigned to a radiologist.");
                }

                this.lblCurrentAssignment.Text = string.Format(lblCurrentAssignmentText, totalAssignment, totalStudies);
            }
        }

        /// <summary>
        /// Mirrors the layout horizontally around the search box, which keeps its place.
        /// </summary>
        private void SetFormRightToLeft()
        {
            // Sets all controls to rightToLeft.
            foreach (Control ctrl in this.Controls)
            {
                // Only the form's direct children are changed; the loop does not go into nested
                // controls.
                ctrl.RightToLeft = RightToLeft.Yes;
            }

            // Sets each control for RightToLeft.

            lblCurrentAssignment.Location = new Point(
                txtSearchRadiologist.Location.X +
                txtSearchRadiologist.Size.Width - lblCurrentAssignment.Size.Width,
                lblCurrentAssignment.Location.Y);
            // Labels are right-aligned to the search box's right edge at X + Width - label width;
            // with designer sizes 5 + 345 - 81 puts lblAssignStudyTo at 269. The current widths
            // are used, so translated text is still aligned.
            lblCurrentAssignment.Anchor = AnchorStyles.Right | AnchorStyles.Top;


            lblAssignStudyTo.Location = new Point(
                txtSearchRadiologist.Location.X +
                txtSearchRadiologist.Size.Width - lblAssignStudyTo.Size.Width,
                lblAssignStudyTo.Location.Y);
            lblAssignStudyTo.Anchor = AnchorStyles.Right | AnchorStyles.Top;


            // txtSearchRadiologist doesn't need to change its location for rtl.
            btnCancle.Location = new Point(txtSearchRadiologist.Location.X, btnCancle.Location.Y);
            // Anchors switch to the left so the mirrored buttons stay put when the form is
            // resized.
            btnCancle.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;

            // Save goes to the right of Cancel with a 6-pixel gap; with designer sizes that is 5 +
            // 75 + 6 = 86.
            btnSave.Location = new Point(
                btnCancle.Location.X + btnCancle.Size.Width + 6, 
                btnSave.Location.Y);
            btnSave.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
        }
        #endregion
    }
}
