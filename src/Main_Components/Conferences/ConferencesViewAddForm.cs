/*
 * Lets the user pick a conference from an organization tree or a favorites tree, shows its details
 * and weekly schedule on an Infragistics month view, and then either opens the conference worklist
 * (View mode) or adds worklist studies to it on a chosen date (Add and Move modes). Load reads
 * LoadingMode, builds both trees from lookup datasets and preselects a conference. Every selection
 * path ends in getConferenceData, which fills the day-to-start-time and day-to-prep-hours maps;
 * calendar painting, date validation and AddToConference all read those maps. Favorites live in
 * lstFavoriteConferences and are saved to user preferences as a semicolon-separated key string.
 * The form is also the calendar's creation filter and draws markers on scheduled weekdays and
 * holidays.
 */
using System;
using System.Linq;
using System.Data;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Collections.Generic;

using Velneto.Mainc;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Base;

using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinSchedule.MonthViewSingle;

using WebReference = Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.Conferences
{
    public partial class ConferencesViewAddForm : BaseToolboxForm, IUIElementCreationFilter
    {

        #region enums

        /// <summary>
        /// Mode taken from LoadingMode in Load. Add and Move show btnAdd and need worklist rows to
        /// assign; View shows btnView instead. Numbering starts at 1, so the default value 0
        /// matches no member.
        /// </summary>
        enum FormAction
        {
            View = 1,
            Add,
            Move
        }

        #endregion

        #region  private

        /// <summary>
        /// Codes passed to Logger.Log: the first tags normal trace messages, the second tags errors
        /// and unexpected states.
        /// </summary>
        private const decimal ConferencesLogCode = 124966;
        private const decimal ConferencesErrorLogCode = 124965;

        /// <summary>
        /// The constructor replaces these empty instances with the lookup tables returned by
        /// RISDataStore; the new instances only supply DataSetName for that lookup. Many methods
        /// reassign DefaultView.RowFilter on these tables, so any code that enumerates a
        /// DefaultView must set its own filter first.
        /// </summary>
        private WebReference.Conference dsConference = new WebReference.Conference();
        private WebReference.OrganizationStructure dsOrgStructure = new WebReference.OrganizationStructure();
        private WebReference.OrderingOrganization dsOrderingOrg = new WebReference.OrderingOrganization();
        private WebReference.Holiday dsHoliday = new WebReference.Holiday();
        /// <summary>
        /// The current selection: ConferenceKey is decimal.MinValue when no conference is chosen,
        /// and HolidayAction holds the conference's HOLIDAY_ACTION value cast to the helper enum.
        /// </summary>
        private struct ConferenceData
        {
            public decimal ConferenceKey;
            public ConferenceHelper.HolidayAction HolidayAction;
        }

        private BaseOrgStructureBrowser orgCtrl = new BaseOrgStructureBrowser();
        private ConferencesViewAddForm.FormAction faFormAction;
        /// <summary>
        /// Holds the translated placeholder text that Load writes into the search box;
        /// txtConfSearch_Enter compares the box against it to tell whether the hint is still
        /// showing.
        /// </summary>
        private string strSearchInstruction;
        /// <summary>
        /// Icons shared by both trees, indexed by position: 0 organization, 1 conference with an
        /// active schedule, 2 conference without one. BuildImageList adds them in that order, and
        /// the tree builders rely on these indexes.
        /// </summary>
        private ImageList imageList = new ImageList();

        /// <summary>
        /// Active schedule of the selected conference, keyed by the RIS day number from
        /// ConferenceHelper.getRISDayNum: start time per day here, and preparation hours per day in
        /// the next map. getConferenceData fills both together and ClearConferenceSchedule empties
        /// both together. An empty map means the selected conference has no active schedule.
        /// </summary>
        private Dictionary<decimal, DateTime> lstConferenceDaysAndTimes = new Dictionary<decimal, DateTime>();
        private Dictionary<decimal, decimal> lstConferenceDaysAndPrepTimes = new Dictionary<decimal, decimal>();
        /// <summary>
        /// Dates of active holidays, loaded once in LoadHolidays. They are compared by exact
        /// DateTime equality against the date-only values that come from the calendar.
        /// </summary>
        private List<DateTime> lstHolidays = new List<DateTime>();

        /// <summary>
        /// True only when the last calendar selection fell on a scheduled weekday. dtSelectedDate
        /// and bIsHolidaySelected are updated only in that case, so while this is false they can
        /// still hold an earlier date.
        /// </summary>
        private bool bIsDateValid = false;
        private DateTime dtSelectedDate = new DateTime();
        private bool bIsHolidaySelected = false;
        /// <summary>
        /// Set to true only after studies are actually handed to the data store; callers read it
        /// through IsAssigned.
        /// </summary>
        private bool bAssigned = false;
        /// <summary>
        /// In Move mode, the conference the studies come from. Load tries to preselect it.
        /// decimal.MinValue means no source conference.
        /// </summary>
        private decimal decMoveFromConfKey = decimal.MinValue;

        /// <summary>
        /// Static, so every instance of the form shares it. DoesConferenceContainsText sets it on
        /// each match, and because the search walks children from last to first, it ends up holding
        /// the first matching conference in display order. txtConfSearch_TextChanged scrolls that
        /// node into view and then resets this to null.
        /// </summary>
        private static TreeNode nodeToFocuse = null;

        private ConferenceData SelectedConference = new ConferenceData();
        /// <summary>
        /// Month view created in code rather than in InitializeComponent; InitializeCalender places
        /// it in pnlCalender and wires its events, and FormClosed disposes it.
        /// </summary>
        private UltraMonthViewSingle uclnCalender = new UltraMonthViewSingle();
        /// <summary>
        /// Looks given to days of the months next to the displayed one by UpdateMonthLable: the
        /// first greys the day, the second keeps a transparent background with grey text.
        /// </summary>
        private Infragistics.Win.Appearance appInactiveMonthLook;
        private Infragistics.Win.Appearance appColoredInactiveMonthLook;

        /// <summary>
        /// Marker images that AfterCreateChildElements draws on scheduled weekdays and on holidays;
        /// both are disposed in FormClosed.
        /// </summary>
        private Image imgConfDay = Properties.Resources.PowderBlueOpac;
        private Image imgHoliday = Properties.Resources.PinkOpac;

        private int nNumOfStudies = 0;


        /// <summary>
        /// Worklist rows to assign. The caller can set them through WorklistSelectedItems before
        /// the form loads; if it is still null in Add or Move mode, Load builds it from the shell's
        /// current context.
        /// </summary>
        private WebReference.WorklistTable wtSelectedItems = null;

        /// <summary>
        /// Written into TreeNode.Name of conference nodes that fail the search text;
        /// RemoveMarkedConferences later deletes nodes that carry this mark.
        /// </summary>
        private string strDeleteNodeMark = "DELETE";

        /// <summary>
        /// The widest of the four caption labels in gbGeneral, chosen in Load. getConferenceData
        /// positions and sizes the value labels from its Right, Width and Location, so it must be
        /// set before any conference is loaded.
        /// </summary>
        private Label lblLongestLabel = null;

        /// <summary>
        /// Favorite conference keys, in the order they were read from or added to the preference
        /// string.
        /// </summary>
        private List<decimal> lstFavoriteConferences = new List<decimal>();

        /// <summary>
        /// True while the favorites tree shows the organization hierarchy. It starts true, and Load
        /// calls the toggle handler once, so the form opens with favorites as a flat list.
        /// </summary>
        private bool bShowingFavoritesOrgs = true;

        #endregion

        #region properties

        /// <summary>
        /// Returns decimal.MinValue when no conference is selected.
        /// </summary>
        public decimal SelectedConferenceKey
        {
            get { return SelectedConference.ConferenceKey; }
        }

        /// <summary>
        /// After a successful dated assignment this is the assigned day. Otherwise it is the last
        /// valid calendar selection, or DateTime.MinValue after a tree selection reset it.
        /// </summary>
        public DateTime SelectedConferenceDate
        {
            get { return dtSelectedDate; }
        }


        /// <summary>
        /// Reads the checkbox directly. The box is checked by default and made visible only in Move
        /// mode.
        /// </summary>
        public bool RemoveFromOriginalConf
        {
            get
            {
                return chkRemoveFromConf.Checked;
            }
        }

        public bool IsAssigned
        {
            get { return bAssigned; }
        }

        public int NumberOfStudiesAssigned
        {
            get { return nNumOfStudies; }
        }

        /// <summary>
        /// Setting this before the form loads supplies the rows to add; if it is left null, Load
        /// gathers rows from the shell.
        /// </summary>
        public WebReference.WorklistTable WorklistSelectedItems
        {
            get { return wtSelectedItems; }
            set
            {
                wtSelectedItems = value;
            }
        }

        /// <summary>
        /// Must be set before Load for the source conference to be preselected in Move mode.
        /// </summary>
        public decimal MoveFromConferenceKey
        {
            get { return decMoveFromConfKey; }
            set { decMoveFromConfKey = value; }
        }


        
        #endregion
        #region constructor
        /// <summary>
        /// The two Appearance objects are created before InitializeCalender because it calls
        /// SetCalenderDaysLook, which writes into them. The conference view is sorted by NAME, so
        /// every tree built later lists conferences alphabetically within each organization.
        /// Favorites are read here through the preference container obtained without a user id,
        /// while later writes use the current user's id.
        /// </summary>
        public ConferencesViewAddForm()
        {
            InitializeComponent();
            appInactiveMonthLook = new Infragistics.Win.Appearance();
            appColoredInactiveMonthLook = new Infragistics.Win.Appearance();
            InitializeCalender();
            // Each cast expects the lookup table returned for that DataSetName to be of the
            // matching typed dataset; a different type would throw InvalidCastException here.
            dsConference = (WebReference.Conference)RISDataStore.getInstance().getLookupTable(dsConference.DataSetName);
            dsConference.CONFERENCE.DefaultView.Sort = String.Format("{0} ASC", dsConference.CONFERENCE.NAMEColumn.ColumnName.ToString());
            dsOrgStructure = (WebReference.OrganizationStructure)RISDataStore.getInstance().getLookupTable(dsOrgStructure.DataSetName);
            dsOrderingOrg = (WebReference.OrderingOrganization)RISDataStore.getInstance().getLookupTable(dsOrderingOrg.DataSetName);
            dsHoliday = (WebReference.Holiday)RISDataStore.getInstance().getLookupTable(dsHoliday.DataSetName);
            lstFavoriteConferences = GetFavoriteConferences();
        }
        #endregion
        #region private methods

        /// <summary>
        /// Adds the three icons in the index order documented on imageList. Load calls it once,
        /// before any tree is built.
        /// </summary>
        private void BuildImageList()
        {
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.Images.Add((Image)Properties.Resources.org_chart);
            imageList.Images.Add((Image)Properties.Resources.calender);
            imageList.Images.Add((Image)Properties.Resources.Folder);
        }

        /// <summary>
        /// The root node is the organization whose key equals the current SectionCode.
        /// DefaultView[0] throws if no organization row has that key. The root is selected so the
        /// tree starts with a highlighted node, and its subtree is then built recursively.
        /// </summary>
        private void AddRootNode()
        {

            decimal decKey = SectionManager.Instance.SectionCode;
            TreeNodeCS trnRootNode = new TreeNodeCS();
            trnRootNode.NodeValue = decKey;

            string strRowFilter = dsOrgStructure.ORG_STRUCTURE.ORG_STRUCTURE_KEYColumn.ColumnName.ToString() + " = " + decKey.ToString();
            dsOrgStructure.ORG_STRUCTURE.DefaultView.RowFilter = strRowFilter;
            DataRowView drvOrgStruct = dsOrgStructure.ORG_STRUCTURE.DefaultView[0];
            trnRootNode.Text = drvOrgStruct[dsOrgStructure.ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName.ToString()].ToString();
            trvConfList.ImageList = imageList;
            trnRootNode.ImageIndex = 0;
            trnRootNode.SelectedImageIndex = 0;
            trvConfList.Nodes.Add(trnRootNode);
            trvConfList.SelectedNode = trnRootNode;

            // Sub-organizations are added before the organization's own conferences, so in each
            // branch the org folders come first and the conference leaves after them.
            AddChildOrgs(trnRootNode);
            AddConferenceNodes(trnRootNode);
        }

        /// <summary>
        /// Depth-first: each organization whose parent key equals this node's value is added, and
        /// then its own sub-organizations and conferences are added before the loop moves on to the
        /// next sibling. The node value is the organization key, and it is formatted straight into
        /// the filter text.
        /// </summary>
        private void AddChildOrgs(TreeNodeCS leafNode)
        {

            string strRowFilter = dsOrgStructure.ORG_STRUCTURE.PARENT_ORG_STRUCTURE_KEYColumn.ColumnName + " = " + leafNode.NodeValue;
            dsOrgStructure.ORG_STRUCTURE.DefaultView.RowFilter = strRowFilter;
            
            
            foreach (DataRowView drvOrgStructure in dsOrgStructure.ORG_STRUCTURE.DefaultView)
            {
                TreeNodeCS tnCurr = new TreeNodeCS();
                tnCurr.NodeValue = (decimal)drvOrgStructure[dsOrgStructure.ORG_STRUCTURE.ORG_STRUCTURE_KEYColumn.ColumnName.ToString()];
                tnCurr.Text = drvOrgStructure[dsOrgStructure.ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName.ToString()].ToString();
                leafNode.Nodes.Add(tnCurr);
                
                AddChildOrgs(tnCurr);
                AddConferenceNodes(tnCurr);
            }
        }

        /// <summary>
        /// Adds only conferences whose ACTIVE is 'Y' under this organization. The icon tells
        /// whether the conference has at least one active CONFERENCE_SCHEDULE row (index 1) or none
        /// (index 2); the same test decides later whether btnView needs a calendar date.
        /// </summary>
        private void AddConferenceNodes(TreeNodeCS leafNode)
        {
            string strRowFilter = String.Format("{0} = {1} and {2} = 'Y'", dsConference.CONFERENCE.ORG_STRUCTURE_KEYColumn.ColumnName.ToString(), ((decimal)leafNode.NodeValue).ToString(), dsConference.CONFERENCE.ACTIVEColumn.ColumnName.ToString());
            dsConference.CONFERENCE.DefaultView.RowFilter = strRowFilter;

            foreach (DataRowView drvConf in dsConference.CONFERENCE.DefaultView)
            {
                TreeNodeCS tnCurr = new TreeNodeCS();
                // The string "Conference" in Tag is the only thing that distinguishes conference
                // nodes from organization nodes; every selection, search and pruning routine tests
                // it.
                tnCurr.Tag = "Conference";
                tnCurr.NodeValue = (decimal)drvConf[dsConference.CONFERENCE.CONFERENCE_KEYColumn.ColumnName.ToString()];
                tnCurr.Text = drvConf[dsConference.CONFERENCE.NAMEColumn.ColumnName.ToString()].ToString();
                
                if (dsConference.CONFERENCE_SCHEDULE.Select(String.Format("{0} = {1} and {2} = 'Y'",
                    dsConference.CONFERENCE_SCHEDULE.CONFERENCE_KEYColumn.ColumnName,
                    drvConf[dsConference.CONFERENCE.CONFERENCE_KEYColumn.ColumnName],
                    dsConference.CONFERENCE_SCHEDULE.ACTIVEColumn.ColumnName)).Length > 0)
                {
                    tnCurr.ImageIndex = 1;
                    tnCurr.SelectedImageIndex = 1;
                }
                else
                {
                    tnCurr.ImageIndex = 2;
                    tnCurr.SelectedImageIndex = 2;
                }

                leafNode.Nodes.Add(tnCurr);
            }
        }

       

        /// <summary>
        /// Builds the favorites tree the same way as AddRootNode, but conference nodes are added
        /// only for keys in lstFavoriteConferences. Organizations with no favorites are still
        /// created here and are pruned afterwards by ClearFavoritesUnusedOrgs.
        /// </summary>
        private void AddFavoritesRootNode()
        {
            
            decimal decKey = SectionManager.Instance.SectionCode;
            TreeNodeCS trnRootNode = new TreeNodeCS();
            trnRootNode.NodeValue = decKey;

            string strRowFilter = dsOrgStructure.ORG_STRUCTURE.ORG_STRUCTURE_KEYColumn.ColumnName.ToString() + " = " + decKey.ToString();
            dsOrgStructure.ORG_STRUCTURE.DefaultView.RowFilter = strRowFilter;
            DataRowView drvOrgStruct = dsOrgStructure.ORG_STRUCTURE.DefaultView[0];
            trnRootNode.Text = drvOrgStruct[dsOrgStructure.ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName.ToString()].ToString();
            trvFavorites.ImageList = imageList;
            trnRootNode.ImageIndex = 0;
            trnRootNode.SelectedImageIndex = 0;
            trvFavorites.Nodes.Add(trnRootNode);
            trvFavorites.SelectedNode = trnRootNode;

            AddFavoritesChildOrgs(trnRootNode);
            AddFavoritesConferenceNodes(trnRootNode);
        }

        /// <summary>
        /// Recursive counterpart of AddChildOrgs for the favorites tree: every organization is
        /// added, whether or not it holds favorites.
        /// </summary>
        private void AddFavoritesChildOrgs(TreeNodeCS leafNode)
        {

            string strRowFilter = dsOrgStructure.ORG_STRUCTURE.PARENT_ORG_STRUCTURE_KEYColumn.ColumnName + " = " + leafNode.NodeValue;
            dsOrgStructure.ORG_STRUCTURE.DefaultView.RowFilter = strRowFilter;


            foreach (DataRowView drvOrgStructure in dsOrgStructure.ORG_STRUCTURE.DefaultView)
            {
                TreeNodeCS tnCurr = new TreeNodeCS();
                tnCurr.NodeValue = (decimal)drvOrgStructure[dsOrgStructure.ORG_STRUCTURE.ORG_STRUCTURE_KEYColumn.ColumnName.ToString()];
                tnCurr.Text = drvOrgStructure[dsOrgStructure.ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName.ToString()].ToString();
                leafNode.Nodes.Add(tnCurr);

                AddFavoritesChildOrgs(tnCurr);
                AddFavoritesConferenceNodes(tnCurr);
            }
        }

        /// <summary>
        /// Like AddConferenceNodes, but a conference is skipped unless its key is in
        /// lstFavoriteConferences. Convert.ToDecimal is used for the lookup so the boxed column
        /// value compares as a decimal.
        /// </summary>
        private void AddFavoritesConferenceNodes(TreeNodeCS leafNode)
        {
            string strRowFilter = String.Format("{0} = {1} and {2} = 'Y'", dsConference.CONFERENCE.ORG_STRUCTURE_KEYColumn.ColumnName.ToString(),
                                                ((decimal)leafNode.NodeValue).ToString(), dsConference.CONFERENCE.ACTIVEColumn.ColumnName.ToString());

            dsConference.CONFERENCE.DefaultView.RowFilter = strRowFilter;

            foreach (DataRowView drvConf in dsConference.CONFERENCE.DefaultView)
            {
                if (lstFavoriteConferences.Contains(Convert.ToDecimal(drvConf[dsConference.CONFERENCE.CONFERENCE_KEYColumn.ColumnName])))
                {
                    TreeNodeCS tnCurr = new TreeNodeCS();
                    tnCurr.Tag = "Conference";
                    tnCurr.NodeValue = (decimal)drvConf[dsConference.CONFERENCE.CONFERENCE_KEYColumn.ColumnName.ToString()];
                    tnCurr.Text = drvConf[dsConference.CONFERENCE.NAMEColumn.ColumnName.ToString()].ToString();

                    if (dsConference.CONFERENCE_SCHEDULE.Select(String.Format("{0} = {1} and {2} = 'Y'",
                        dsConference.CONFERENCE_SCHEDULE.CONFERENCE_KEYColumn.ColumnName,
                        drvConf[dsConference.CONFERENCE.CONFERENCE_KEYColumn.ColumnName],
                        dsConference.CONFERENCE_SCHEDULE.ACTIVEColumn.ColumnName)).Length > 0)
                    {
                        tnCurr.ImageIndex = 1;
                        tnCurr.SelectedImageIndex = 1;
                    }
                    else
                    {
                        tnCurr.ImageIndex = 2;
                        tnCurr.SelectedImageIndex = 2;
                    }

                    leafNode.Nodes.Add(tnCurr);
                }
            }
        }

        /// <summary>
        /// Post-order pruning of organization nodes that have no children left. Children are
        /// visited from the last index down, so removing one does not shift the children still to
        /// be visited. Example: Root holds A, A holds empty B and favorite C: B is removed, A stays
        /// because C remains. If no favorite exists anywhere, the root itself is removed and the
        /// tree is left empty.
        /// </summary>
        private void ClearFavoritesUnusedOrgs(TreeNodeCS tnNode)
        {
            
            // Organization nodes have a null Tag, and casting null to string is allowed, so the
            // comparison is simply unequal for them.
            if ((string)tnNode.Tag != "Conference" && tnNode.Nodes.Count > 0)
            {
                for (int c = tnNode.Nodes.Count - 1; c > -1; c--)
                {
                    ClearFavoritesUnusedOrgs((TreeNodeCS)tnNode.Nodes[c]);
                }
            }

            
            
            if ((string)tnNode.Tag != "Conference" && tnNode.Nodes.Count == 0)
            {
                tnNode.Remove();

            }        
        }

        /// <summary>
        /// Full rebuild of the hierarchical favorites view from lstFavoriteConferences; the callers
        /// use it after any change to the list. Pruning starts from the single root node, and
        /// ExpandAll runs after EndUpdate so every remaining branch is shown open.
        /// </summary>
        private void RebuildFavoritesTree()
        {
            trvFavorites.Nodes.Clear();
            trvFavorites.BeginUpdate();
            AddFavoritesRootNode();

            if (trvFavorites.Nodes.Count > 0)
            {
                ClearFavoritesUnusedOrgs((TreeNodeCS)trvFavorites.Nodes[0]);
            }
            
            trvFavorites.EndUpdate();
            trvFavorites.ExpandAll();
        }

        /// <summary>
        /// Flat favorites view: each favorite conference becomes a top-level node, ordered by the
        /// NAME sort set in the constructor. The filter is cleared, so favorites are listed
        /// whatever their organization and whatever their ACTIVE value; the hierarchical view lists
        /// only active ones.
        /// </summary>
        private void RebuildFavoritesTreeNoOrgs()
        {
            trvFavorites.Nodes.Clear();
            trvFavorites.BeginUpdate();
            trvFavorites.ImageList = imageList;

            dsConference.CONFERENCE.DefaultView.RowFilter = string.Empty;

            foreach (DataRowView drvConf in dsConference.CONFERENCE.DefaultView)
            {
                if (lstFavoriteConferences.Contains(Convert.ToDecimal(drvConf[dsConference.CONFERENCE.CONFERENCE_KEYColumn.ColumnName])))
                {
                    TreeNodeCS tnCurr = new TreeNodeCS();
                    tnCurr.Tag = "Conference";
                    tnCurr.NodeValue = (decimal)drvConf[dsConference.CONFERENCE.CONFERENCE_KEYColumn.ColumnName.ToString()];
                    tnCurr.Text = drvConf[dsConference.CONFERENCE.NAMEColumn.ColumnName.ToString()].ToString();

                    if (dsConference.CONFERENCE_SCHEDULE.Select(String.Format("{0} = {1} and {2} = 'Y'",
                        dsConference.CONFERENCE_SCHEDULE.CONFERENCE_KEYColumn.ColumnName,
                        drvConf[dsConference.CONFERENCE.CONFERENCE_KEYColumn.ColumnName],
                        dsConference.CONFERENCE_SCHEDULE.ACTIVEColumn.ColumnName)).Length > 0)
                    {
                        tnCurr.ImageIndex = 1;
                        tnCurr.SelectedImageIndex = 1;
                    }
                    else
                    {
                        tnCurr.ImageIndex = 2;
                        tnCurr.SelectedImageIndex = 2;
                    }

                    trvFavorites.Nodes.Add(tnCurr);
                }
            }

            trvFavorites.EndUpdate();
            trvFavorites.ExpandAll();
        }

        /// <summary>
        /// Writes the favorites list to the current user's preferences as keys joined by ';' and
        /// saves it. Example: keys 12 and 40 build "12;40;", the trailing separator is cut, and
        /// "12;40" is stored; an empty list stores an empty string. Callers wrap this in a
        /// DBConcurrencyException handler that restores the list and calls it again.
        /// </summary>
        private void UpdateFavoritesUserPreference()
        {
            string userId = UserContext.getInstance().userID;
            UserPreferenceContainer.getInstance(userId).FavoriteConferences = string.Empty;

            StringBuilder sb = new StringBuilder();
            foreach (decimal decConfKey in lstFavoriteConferences)
            {
                sb.Append(decConfKey);
                sb.Append(";");
            }
            
            // Cut last separator
            if (sb.ToString().EndsWith(";"))
            {
                // Drops only the final ';', so a single key such as 7 is stored as "7".
                sb.Remove(sb.Length - 1, 1);
            }

            UserPreferenceContainer.getInstance(userId).FavoriteConferences = sb.ToString();
            UserPreferenceContainer.getInstance(userId).saveUserPreferences();
        }

        /// <summary>
        /// Parses the stored favorites string back into keys. Tokens that do not parse, including
        /// the empty tokens left by doubled or trailing separators, are skipped. Example: "12;;40;"
        /// yields 12 and 40. Duplicate keys in the string are kept as duplicates.
        /// </summary>
        private List<decimal> GetFavoriteConferences()
        {
            string strFavoriteConferences = UserPreferenceContainer.getInstance().FavoriteConferences;
            List<decimal> lstFavConf = new List<decimal>();

            foreach (string strConfKey in strFavoriteConferences.Trim().Split(';'))
            {
                decimal decConfKey = decimal.MinValue;
                if (decimal.TryParse(strConfKey, out decConfKey))
                {
                    lstFavConf.Add(decConfKey);
                }
            }

            return lstFavConf;
        }
        

        /// <summary>
        /// Set-up order matters here. The mode and the rows to assign are settled first, then
        /// preferences, calendar, holidays, icons and trees, then the label layout that
        /// getConferenceData depends on, and only then the first conference selection. Any
        /// exception in these steps is logged, a generic error is shown, and the form closes.
        /// </summary>
        private void ConferencesViewAddForm_Load(object sender, EventArgs e)
        {
            try
            {
                FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                ControlBox = false;
                // The placeholder is translated before it is stored, so the Enter handler compares
                // against the same translated text the user sees.
                txtConfSearch.Text = (GUIIntercept.ApplyTranslation("Insert Conference Name"));
                strSearchInstruction = txtConfSearch.Text;

                // LoadingMode must be exactly "View", "Add" or "Move"; any other value throws, and
                // the catch below closes the form.
                Logger.Log(ConferencesLogCode, "Form loading mode: " + LoadingMode);
                if (this.LoadingMode == "View")
                {
                    faFormAction = FormAction.View;
                }
                else if (this.LoadingMode == "Add")
                {
                    faFormAction = FormAction.Add;
                }
                else if (this.LoadingMode == "Move")
                {
                    faFormAction = FormAction.Move;
                }
                else
                {
                    throw new Exception("The ConferencesViewAddForm has a missing or invalid parameter (LoadingMode)");
                }

                if (faFormAction == FormAction.Add || faFormAction == FormAction.Move)
                {
                    btnAdd.Visible = true;
                    btnView.Visible = false;
                    if (faFormAction == FormAction.Add)
                    {
                        Text = GUIIntercept.ApplyTranslation("Add to Conference");
                    }
                    else if (faFormAction == FormAction.Move)
                    {
                        Text = GUIIntercept.ApplyTranslation("Move to Conference");
                    }
                    AcceptButton = btnAdd;
                    // No rows were supplied, so they are collected here. If the active tab is a
                    // ContextAwareForm and PullContextFromShell is false, only that tab's worklist
                    // row is taken; otherwise the row of every non-null shell context is imported.
                    if (wtSelectedItems == null)
                    {
                        Logger.Log(ConferencesErrorLogCode, "No WL studies excepted from the gui action. Trying to select Studies selected from current context.");
                        wtSelectedItems = new WebReference.WorklistTable();
                        wtSelectedItems.Tables[0].Columns.Add("EFFECTIVE_DATE", typeof(DateTime));

                        RISForm rfCurr = RISShellView.getInstance().getActiveTabPage();
                        if (rfCurr is ContextAwareForm && !PullContextFromShell)
                        {
                            wtSelectedItems.SITE_WORKLIST.ImportRow(((ContextAwareForm)rfCurr).CurrentContext.WorklistRow);
                        }
                        else
                        {
                            foreach (RISContext rcCurr in RISShellView.getInstance().CurrentContexts)
                            {
                                if (rcCurr != null)
                                {
                                    wtSelectedItems.SITE_WORKLIST.ImportRow(rcCurr.WorklistRow);
                                }
                            }
                        }

                        // Nothing could be collected: the user is warned, the form closes, and
                        // return skips the rest of the set-up.
                        if (wtSelectedItems.SITE_WORKLIST.Count < 1)
                        {
                            MessageBoxCS.Show("Please select at least one row from the worklist", "Select Rows", MessageBoxButtons.OK, MessageBoxIcon.Warning, true);
                            Close();
                            return;
                        }
                    }
                }
                else
                {
                    btnAdd.Visible = false;
                    btnView.Visible = true;
                    Text = GUIIntercept.ApplyTranslation("View Conference");
                    AcceptButton = btnView;
                }

                UserPreferenceContainer upPrefs = UserPreferenceContainer.getInstance(UserContext.getInstance().userID);

                // ClearConferenceData also disables the calendar and empties the schedule maps, so
                // the form starts with no conference shown.
                ClearConferenceData();
                UpdateDefaultConference(upPrefs);
                UpdateDefaultFavorite(upPrefs);

                // Setting CreationFilter to this form routes the creation of every calendar UI
                // element through AfterCreateChildElements, which draws the day markers.
                uclnCalender.ActivityDisplayStyle = ActivityDisplayStyleEnum.None;
                uclnCalender.CalendarInfo.SelectTypeDay = SelectType.Single;
                uclnCalender.ScrollDayIntoView(DateTime.Today);
                uclnCalender.CreationFilter = this;
                if (GUIConfiguration.getInstance().UseWeekNumbersInCalendars)
                {
                    uclnCalender.WeekHeaderDisplayStyle = WeekHeaderDisplayStyle.WeekNumber;
                }

                pnlBlue.BackColor = System.Drawing.Color.PowderBlue;
                pnlPink.BackColor = System.Drawing.Color.Pink;

                // decimal.MinValue is the "nothing selected" value that btnAdd_Click and
                // btnView_Click test; both buttons stay disabled until a conference node is
                // chosen.
                SelectedConference.ConferenceKey = decimal.MinValue;
                SelectedConference.HolidayAction = ConferenceHelper.HolidayAction.disallow;

                btnView.Enabled = false;
                btnAdd.Enabled = false;

                // Holidays and icons must exist before the trees are built and before the calendar
                // draws, because node icons refer to imageList indexes and the creation filter
                // reads lstHolidays.
                LoadHolidays();
                BuildImageList();
                AddRootNode();
                trvConfList.ExpandAll();
                trvConfList.HideSelection = false;
                trvConfList.Select();
                
                trvConfList.Scrollable = true;
                if (trvConfList.Nodes.Count > 0)
                {
                    trvConfList.TopNode = trvConfList.Nodes[0];
                }

                // Called with bShowingFavoritesOrgs still true, the toggle builds the flat
                // favorites list and flips the flag, so favorites open in list view and the button
                // reads "Tree View".
                btnOrgStructureToggle_Click(this, EventArgs.Empty);

                trvFavorites.Scrollable = true;
                if (trvFavorites.Nodes.Count > 0)
                {
                    trvFavorites.TopNode = trvFavorites.Nodes[0];
                }

                UpdateMonthLable();
                // Appends today's long date to the "Today:" text set in InitializeComponent; this
                // runs once per load.
                toolStripbtnToday.Text += "  " + DateTime.Now.Date.ToLongDateString();

                // The calendar stays disabled, with no selection, until a conference with an
                // active schedule is loaded.
                DisableEnableCalender(false);

                // Keep all general label right aligned in RTL direction
                lblConName.AutoSize = true;
                // With AutoSize on, the widths read below reflect the translated caption text.
                lblOrg.AutoSize = true;
                lblOrgStructure.AutoSize = true;
                lblConfRoom.AutoSize = true;


                // In right-to-left layouts each caption is right-aligned inside gbGeneral: x =
                // group width − label width − 5. Example: width 410 and a 96-pixel caption give x
                // = 309.
                if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                {
                    lblConName.Location = new Point(gbGeneral.Size.Width - lblConName.Size.Width - 5, lblConName.Location.Y);
                    lblOrg.Location = new Point(gbGeneral.Size.Width - lblOrg.Size.Width - 5, lblOrg.Location.Y);
                    lblOrgStructure.Location = new Point(gbGeneral.Size.Width - lblOrgStructure.Size.Width - 5, lblOrgStructure.Location.Y);
                    lblConfRoom.Location = new Point(gbGeneral.Size.Width - lblConfRoom.Size.Width - 5, lblConfRoom.Location.Y);
                }

                // Find the longest label in order to use it for both LTR & RTL directions
                List<Label> lstLabels = new List<Label> { lblConName, lblOrg, lblOrgStructure, lblConfRoom };
                // Keeps the first label with the greatest width; a later label replaces it only
                // when strictly wider.
                foreach (Label lblCurr in lstLabels)
                {
                    if (lblLongestLabel == null)
                    {
                        lblLongestLabel = lblCurr;
                    }

                    if (lblLongestLabel.Width < lblCurr.Width)
                    {
                        lblLongestLabel = lblCurr;
                    }
                }



                // Move mode tries the source conference first; the other modes pass
                // decimal.MinValue, which skips that step in SelectMostRelevantConference.
                if (faFormAction == FormAction.Move)
                {
                    chkRemoveFromConf.Visible = true;
                    SelectMostRelevantConference(decMoveFromConfKey);
                }
                else
                {
                    SelectMostRelevantConference(decimal.MinValue);
                }
                
                // The favorites context-menu items are enabled only while at least one favorite
                // exists.
                if (lstFavoriteConferences.Count < 1)
                {
                    miDefaultFavoriteConference.Enabled = false;
                    miFavoritesClear.Enabled = false;
                    miFavoritesRemove.Enabled = false;
                }
                else
                {
                    miDefaultFavoriteConference.Enabled = true;
                    miFavoritesClear.Enabled = true;
                    miFavoritesRemove.Enabled = true;
                }
            }
            catch (Exception exp)
            {
                Logger.Log(ConferencesErrorLogCode, exp.ToString());
                MessageBoxCS.Show("Unable to open the conference form.\nPlease contact your administrator.", "Error Opening Form", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }


        /// <summary>
        /// The handler unsubscribes itself on the first layout pass, so
        /// AuthorizationManager.Register runs once for the form.
        /// </summary>
        private void ConferencesViewAddForm_Layout(object sender, LayoutEventArgs e)
        {
            Form f = sender as Form;
            if (f != null)
            {
                f.Layout -= new LayoutEventHandler(ConferencesViewAddForm_Layout);
                AuthorizationManager.Register(f);
            }
        }


        /// <summary>
        /// Runs after every change of the selected day, whether from a click, a key or code. In Add
        /// and Move modes a past day is refused: the selection jumps to the next conference date
        /// from today, which raises this handler again for the new day before this call continues,
        /// and the code below then reads the range as it now stands. A day is valid only when its
        /// weekday is in the schedule; otherwise dtSelectedDate keeps its previous value.
        /// </summary>
        private void CalendarInfo_AfterSelectedDateRangeChange(object sender, EventArgs e)
        {
            if (uclnCalender.CalendarInfo.SelectedDateRanges.Count > 0)
            {
                if (faFormAction == FormAction.Add || faFormAction == FormAction.Move)
                {
                    if (uclnCalender.CalendarInfo.SelectedDateRanges[0].FirstDay.Date < DateTime.Today)
                    {
                        MessageBoxCS.Show("Cannot assign a conference to a past date.", "Past Date", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        SelectNextConferenceDate(DateTime.Today);
                        Focus();
                    }
                }

                bIsDateValid = ValidateConferenceDayNum(uclnCalender.CalendarInfo.SelectedDateRanges[0].FirstDay.Date);
                if (bIsDateValid)
                {
                    dtSelectedDate = uclnCalender.CalendarInfo.SelectedDateRanges[0].FirstDay.Date;
                    bIsHolidaySelected = IsHolidaySelected(dtSelectedDate);
                }

                UpdateMonthLable();
            }
        }

        /// <summary>
        /// Gives the calendar focus only while it is enabled and has a selected day.
        /// </summary>
        private void UclnCalender_MouseClick(object sender, MouseEventArgs e)
        {
            if (uclnCalender.Enabled && uclnCalender.CalendarInfo.SelectedDateRanges.Count > 0)
            {
                uclnCalender.Focus();
            }
        }

        /// <summary>
        /// Clears the box only while it still shows the placeholder, and switches the font from
        /// italic to regular. Clearing raises TextChanged, which rebuilds the full conference tree.
        /// </summary>
        private void txtConfSearch_Enter(object sender, EventArgs e)
        {

            if (txtConfSearch.Text == strSearchInstruction)
            {
                txtConfSearch.Clear();
                txtConfSearch.Font = new Font(txtConfSearch.Font.FontFamily, txtConfSearch.Font.Size, FontStyle.Regular);
            }
        }

        /// <summary>
        /// Shared by both trees. Every mouse-up first discards the current selection, date and
        /// displayed data, then selects the node under the pointer; on empty space that node is
        /// null and everything stays cleared. A conference node is loaded and enables both buttons,
        /// and a right-click also opens that tree's own context menu at the pointer. An
        /// organization node leaves both buttons disabled.
        /// </summary>
        private void trvConfList_MouseUp(object sender, MouseEventArgs e)
        {
            SelectedConference.ConferenceKey = decimal.MinValue;
            dtSelectedDate = DateTime.MinValue;
            bIsDateValid = false;
            cmsContextMenu.Visible = false;
            cmsFavoritesMenu.Visible = false;

            ClearConferenceData();
            TreeNodeCS trnNode = null;
            // The sending tree is identified by comparing control names.
            if (((TreeView)sender).Name == trvConfList.Name)
            {
                trvConfList.SelectedNode = trvConfList.GetNodeAt(e.X, e.Y);
                trnNode = (TreeNodeCS)trvConfList.SelectedNode;
            }
            else if (((TreeView)sender).Name == trvFavorites.Name)
            {
                trvFavorites.SelectedNode = trvFavorites.GetNodeAt(e.X, e.Y);
                trnNode = (TreeNodeCS)trvFavorites.SelectedNode;
            }

            if (trnNode != null)
            {
                if ((string)trnNode.Tag == "Conference")
                {
                    Logger.Log(ConferencesLogCode, "Conference selected");
                    SelectedConference.ConferenceKey = (decimal)trnNode.NodeValue;
                    SelectedConference.HolidayAction = GetHolidayAction((decimal)trnNode.NodeValue);
                    getConferenceData((decimal)trnNode.NodeValue);
                    btnAdd.Enabled = true;
                    btnView.Enabled = true;
                    if (e.Button == MouseButtons.Right)
                    {
                        if (((TreeView)sender).Name == trvConfList.Name)
                        {
                            cmsContextMenu.Show(trvConfList, e.Location);
                        }
                        else if (((TreeView)sender).Name == trvFavorites.Name)
                        {
                            cmsFavoritesMenu.Show(trvFavorites, e.Location);
                        }
                    }
                }
                else
                {
                    Logger.Log(ConferencesLogCode, "Non Conference selected");
                    ClearConferenceSchedule();
                    btnAdd.Enabled = false;
                    btnView.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Keyboard counterpart of trvConfList_MouseUp, acting on the node the TreeView has already
        /// selected. Only the four arrow keys trigger it. Other methods call it with a synthetic
        /// Down key to load whatever node is selected, which is why the sender is matched by the
        /// literal names "trvConfList" and "trvFavorites".
        /// </summary>
        private void trvConfList_KeyUp(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down) || (e.KeyCode == Keys.Right) || (e.KeyCode == Keys.Left))
            {
                SelectedConference.ConferenceKey = decimal.MinValue;
                dtSelectedDate = DateTime.MinValue;
                bIsDateValid = false;
                cmsContextMenu.Visible = false;
                cmsFavoritesMenu.Visible = false;

                ClearConferenceData();
                TreeNodeCS trnNode = null;
                if (((TreeView)sender).Name == "trvConfList")
                {
                    trnNode = (TreeNodeCS)trvConfList.SelectedNode;
                }
                else if (((TreeView)sender).Name == "trvFavorites")
                {
                    trnNode = (TreeNodeCS)trvFavorites.SelectedNode;
                }
                
                if (trnNode != null)
                {
                    if ((string)trnNode.Tag == "Conference")
                    {
                        Logger.Log(ConferencesLogCode, "Conference selected");
                        SelectedConference.ConferenceKey = (decimal)trnNode.NodeValue;
                        SelectedConference.HolidayAction = GetHolidayAction((decimal)trnNode.NodeValue);
                        getConferenceData((decimal)trnNode.NodeValue);
                        btnAdd.Enabled = true;
                        btnView.Enabled = true;
                    }
                    else
                    {
                        Logger.Log(ConferencesLogCode, "Non Conference selected");
                        ClearConferenceSchedule();
                        btnAdd.Enabled = false;
                        btnView.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Releases the calendar created in code and the two marker images drawn on it.
        /// </summary>
        private void ConferencesViewAddForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Logger.Log(ConferencesLogCode, "Form closed");
            uclnCalender.Dispose();
            imgConfDay.Dispose();
            imgHoliday.Dispose();
        }

        /// <summary>
        /// With six visible weeks the first visible day can belong to the previous month. A day
        /// number above 20 is read as such a trailing day, so the displayed month is the one after
        /// it. Example: first visible 28 Jan (February shown) scrolls to 1 Mar; first visible 1 Feb
        /// scrolls to 1 Mar as well.
        /// </summary>
        private void toolStripbtnNext_Click(object sender, EventArgs e)
        {
           

            if (uclnCalender.FirstVisibleDay.Date.Day > 20)
            {
                int nYear = uclnCalender.FirstVisibleDay.Date.AddMonths(2).Year;
                OurMounthViewScroll(new DateTime(nYear, uclnCalender.FirstVisibleDay.Date.AddMonths(2).Month, 1));
            }
            else
            {
                int nYear = uclnCalender.FirstVisibleDay.Date.AddMonths(1).Year;
                OurMounthViewScroll(new DateTime(nYear, uclnCalender.FirstVisibleDay.Date.AddMonths(1).Month, 1));
            }

            UpdateMonthLable();
        }

        /// <summary>
        /// Same month rule as the Next button. Example: first visible 28 Jan (February shown)
        /// scrolls to 1 Jan; first visible 1 Feb also scrolls to 1 Jan.
        /// </summary>
        private void toolStripbtnPrevious_Click(object sender, EventArgs e)
        {
           

            if (uclnCalender.FirstVisibleDay.Date.Day > 20)
            {
                int nYear = uclnCalender.FirstVisibleDay.Date.Year;
                OurMounthViewScroll(new DateTime(nYear, uclnCalender.FirstVisibleDay.Date.Month, 1));
            }
            else
            {
                int nYear = uclnCalender.FirstVisibleDay.Date.AddMonths(-1).Year;
                OurMounthViewScroll(new DateTime(nYear, uclnCalender.FirstVisibleDay.Date.AddMonths(-1).Month, 1));
            }

            UpdateMonthLable();
        }

        /// <summary>
        /// Selects today whatever its weekday; the selection-change handler then decides whether
        /// today is a valid conference day.
        /// </summary>
        private void toolStripbtnToday_Click(object sender, EventArgs e)
        {
            uclnCalender.ScrollDayIntoView(DateTime.Today);
            uclnCalender.CalendarInfo.SelectedDateRanges.Clear();
            uclnCalender.CalendarInfo.SelectedDateRanges.Add(DateTime.Today);
            uclnCalender.CalendarInfo.ActiveDay = uclnCalender.CalendarInfo.GetDay(DateTime.Today, true);
            UpdateMonthLable();
        }

        /// <summary>
        /// AddToConference catches its own errors and closes the form only when studies were
        /// assigned. The history and refresh calls after it run whenever a conference key was
        /// selected.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (SelectedConference.ConferenceKey != decimal.MinValue)
            {

                AddToConference(SelectedConference.ConferenceKey);
                RISShellView.AddToFileMenuHistory(RISShellView.getInstance().CurrentContexts);
                GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist"); 
            }
            else
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Select a conference"), false);
            }
        }

        /// <summary>
        /// "0" is the preference value for "no default conference". The value is reset and saved
        /// only when one is set, and the label is refreshed in both cases.
        /// </summary>
        private void btnRemoveDefaultConf_Click(object sender, EventArgs e)
        {
            string userId = UserContext.getInstance().userID;
            UserPreferenceContainer upPrefs = UserPreferenceContainer.getInstance(userId);
            if (upPrefs.DefaultConference != "0")
            {
                Logger.Log(ConferencesLogCode, "Removing default conference: " + upPrefs.DefaultConference);
                upPrefs.DefaultConference = Convert.ToString(0);
                upPrefs.saveUserPreferences();
            }
            UpdateDefaultConference(upPrefs);
        }

        /// <summary>
        /// Rebuilds the whole conference tree and then filters it. Each direct child of the root is
        /// tested with DoesConferenceContainsText, which also highlights matches and marks
        /// conference leaves that do not match; children with no match are removed from the last
        /// index down. If none remain, the root is removed too; otherwise RemoveMarkedConferences
        /// deletes the marked leaves deeper in the tree. Example: "tum" against org A {"Tumor
        /// Board","Chest"} and org B {"Neuro"} removes B and "Chest" and highlights "Tumor Board".
        /// Deeper organization nodes are kept even when all their conferences are removed. An empty
        /// text shows the full tree.
        /// </summary>
        private void txtConfSearch_TextChanged(object sender, EventArgs e)
        {
            trvConfList.Nodes.Clear();
            trvConfList.BeginUpdate();
            AddRootNode();
            trvConfList.ExpandAll();
            if (trvConfList.Nodes.Count > 0)
            {
                if (!string.IsNullOrEmpty(txtConfSearch.Text))
                {
                    int nCount = trvConfList.Nodes[0].Nodes.Count;
                    for (int i = nCount - 1; i > -1; i--)
                    {
                        if (!DoesConferenceContainsText(txtConfSearch.Text, trvConfList.Nodes[0].Nodes[i]))
                        {
                            trvConfList.Nodes[0].Nodes.RemoveAt(i);
                        }
                    }

                    if (trvConfList.Nodes[0].Nodes.Count == 0)
                    {
                        trvConfList.Nodes.RemoveAt(0);
                    }
                    else
                    {
                        RemoveMarkedConferences(trvConfList.Nodes[0]);
                    }
                }
            }
            trvConfList.EndUpdate();

            if (trvConfList.Nodes.Count > 0)
            {
                trvConfList.TopNode = trvConfList.Nodes[0];
            }

            // Scrolls the first match into view, then clears the shared static node for the next
            // search.
            if (nodeToFocuse != null)
            {
                nodeToFocuse.EnsureVisible();
                nodeToFocuse = null;
            }
        }

        /// <summary>
        /// Asks for confirmation, naming the selected node, and on Yes stores that conference key
        /// as the user's DefaultConference. If saving raises DBConcurrencyException, the previous
        /// value is restored and saved again, and the message is shown. The auto-launch label is
        /// refreshed after any Yes answer.
        /// </summary>
        private void miSetDefault_Click(object sender, EventArgs e)
        {
            string strMessage = GUIIntercept.ApplyTranslation("You are about to set '{0}' conference as your default.\nThat conference will be opened at startup along with the default role WL.\nDo you want to continue?");
            DialogResult drResult = MessageBoxCS.Show(String.Format(strMessage, trvConfList.SelectedNode.Text),
                                               GUIIntercept.ApplyTranslation("Default Conference"),
                                               MessageBoxButtons.YesNo, MessageBoxIcon.Question, false);
            if (drResult == DialogResult.Yes)
            {
                string strUserId = UserContext.getInstance().userID;
                UserPreferenceContainer upPrefs = UserPreferenceContainer.getInstance(strUserId);

                if (trvConfList.SelectedNode != null)
                {
                    if ((string)trvConfList.SelectedNode.Tag == "Conference")
                    {
                        string strBackup = upPrefs.DefaultConference;
                        try
                        {
                            TreeNodeCS tnSelectedNode = (TreeNodeCS)trvConfList.SelectedNode;
                            upPrefs.DefaultConference = tnSelectedNode.NodeValue.ToString();
                            upPrefs.saveUserPreferences();
                            Logger.Log(ConferencesLogCode, tnSelectedNode.Text.ToString() + " Saved as default conference");
                        }
                        catch (DBConcurrencyException exp)
                        {
                            upPrefs.DefaultConference = strBackup;
                            upPrefs.saveUserPreferences();
                            MessageBoxCS.Show(exp.Message, "Default Conference", MessageBoxButtons.OK, MessageBoxIcon.Information, true);
                        }
                    }
                }

                UpdateDefaultConference(upPrefs);
            }
        }

        /// <summary>
        /// Stores the favorites tree's selected conference as DefaultFavoriteConference, with the
        /// same restore-and-resave handling as miSetDefault_Click on a concurrency conflict.
        /// Whatever happened, the stored default favorite is then selected and loaded in the tree,
        /// and its label is refreshed.
        /// </summary>
        private void miDefaultFavoriteConference_Click(object sender, EventArgs e)
        {
            string strUserId = UserContext.getInstance().userID;
            UserPreferenceContainer upPrefs = UserPreferenceContainer.getInstance(strUserId);

            if (trvFavorites.SelectedNode != null && trvFavorites.SelectedNode.Tag == "Conference")
            {
                string strBackup = upPrefs.DefaultFavoriteConference;
                try
                {
                    TreeNodeCS tnSelectedNode = (TreeNodeCS)trvFavorites.SelectedNode;
                    upPrefs.DefaultFavoriteConference = tnSelectedNode.NodeValue.ToString();
                    upPrefs.saveUserPreferences();
                    Logger.Log(ConferencesLogCode, tnSelectedNode.Text.ToString() + " Saved as default favorite conference");
                }
                catch (DBConcurrencyException exp)
                {
                    upPrefs.DefaultFavoriteConference = strBackup;
                    upPrefs.saveUserPreferences();
                    MessageBoxCS.Show(exp.Message, "Default Favorite Conference", MessageBoxButtons.OK, MessageBoxIcon.Error, true);
                }
            }
            else
            {
                MessageBoxCS.Show("Please select a valid conference from the list", "Default Favorite Conference", MessageBoxButtons.OK, MessageBoxIcon.Information, true);
            }
            // Focuse the default favorite conference and update the its display
            SelectDefaultFavoriteConference(upPrefs.DefaultFavoriteConference);
            UpdateDefaultFavorite(upPrefs);
        }

        /// <summary>
        /// A conference with at least one active schedule row opens only for a valid calendar day,
        /// and the day is passed in the shell action; an unscheduled conference opens without a
        /// date. Example for key 37:
        /// "Action=OpenWorkList;ConferenceKey=37;ConferenceDate=&lt;day&gt;;NavBar=Conference_WL",
        /// where the day is formatted by DateTime's default ToString. The form closes after the
        /// action runs.
        /// </summary>
        private void btnView_Click(object sender, EventArgs e)
        {
            if (SelectedConference.ConferenceKey != decimal.MinValue)
            {
                if (dsConference.CONFERENCE_SCHEDULE.Select(String.Format("{0} = {1} and {2} = 'Y'",
                    dsConference.CONFERENCE_SCHEDULE.CONFERENCE_KEYColumn.ColumnName,
                    SelectedConference.ConferenceKey,
                    dsConference.CONFERENCE_SCHEDULE.ACTIVEColumn.ColumnName)).Length > 0)
                {
                    if (bIsDateValid)
                    {
                        string action = "Action=OpenWorkList;" + "ConferenceKey=" + SelectedConference.ConferenceKey.ToString();
                        action = action + ";" + "ConferenceDate=" + dtSelectedDate;
                        action = action + ";" +  "NavBar=Conference_WL";

                        IShellAction shellAction = ShellActionFactory.getAction(action);
                        shellAction.DoAction();
                        Logger.Log(ConferencesLogCode, "Conference opened for view: " + SelectedConference.ConferenceKey.ToString());
                        Close();
                    }
                    else
                    {
                        MessageBoxCS.Show("The selected date is not a valid conference date");
                    }
                }
                else
                {
                    string action = "Action=OpenWorkList;" + "ConferenceKey=" + SelectedConference.ConferenceKey.ToString() + ";" + "NavBar=Conference_WL";
                    IShellAction shellAction = ShellActionFactory.getAction(action);
                    shellAction.DoAction();
                    Logger.Log(ConferencesLogCode, "Conference opened for view: " + SelectedConference.ConferenceKey.ToString());
                    Close();
                }

            }
            else
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Select a conference"), false);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Logger.Log(ConferencesLogCode, "Cancel cliked. Form closing.");

            Close();
        }

        /// <summary>
        /// Wired to both trees. A double-click runs the button of the current mode, so the same
        /// checks apply as when the button is clicked.
        /// </summary>
        private void trvConfList_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            Logger.Log(ConferencesLogCode, "Conference double cliked. " + faFormAction.ToString() + " operation will start now");
            if (faFormAction == FormAction.Add || faFormAction == FormAction.Move)
            {
                btnAdd.PerformClick();
            }
            else if (faFormAction == FormAction.View)
            {
                btnView.PerformClick();
            }
        }

        /// <summary>
        /// F10 and F11, without Ctrl or Shift, step to the previous or next conference date. The
        /// search starts one day before or after the selected day so the current date is not found
        /// again. Example: with Tuesday the 10th selected, F11 searches from Wednesday the 11th.
        /// </summary>
        private void ConferencesViewAddForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (!e.Control && !e.Shift && e.KeyCode == Keys.F10)
            {
                // previous
                if (uclnCalender.CalendarInfo.SelectedDateRanges != null)
                {
                    // With no day selected (for example while the calendar is disabled) the keys
                    // do nothing.
                    if (uclnCalender.CalendarInfo.SelectedDateRanges.Count > 0)
                    {
                        SelectPrevConferenceDate(uclnCalender.CalendarInfo.SelectedDateRanges[0].StartDate.AddDays(-1));
                    }
                }
            }
            else if (!e.Control && !e.Shift && e.KeyCode == Keys.F11)
            {
                // next
                if (uclnCalender.CalendarInfo.SelectedDateRanges != null)
                {
                    if (uclnCalender.CalendarInfo.SelectedDateRanges.Count > 0)
                    {
                        SelectNextConferenceDate(uclnCalender.CalendarInfo.SelectedDateRanges[0].StartDate.AddDays(1));
                    }
                }
            }
        }

        /// <summary>
        /// Removes the selected favorite. If it was the default favorite, that preference is reset
        /// to "0" and saved, and then the list string is rewritten. On a concurrency conflict the
        /// key is added back, at the end of the list, and saved again. The tree is rebuilt in the
        /// current view mode, and the menu items are disabled once the list is empty.
        /// </summary>
        private void miFavoritesRemove_Click(object sender, EventArgs e)
        {
            try
            {
                if (trvFavorites.SelectedNode != null && trvFavorites.SelectedNode.Tag == "Conference")
                {
                    string strUserId = UserContext.getInstance().userID;
                    UserPreferenceContainer upPrefs = UserPreferenceContainer.getInstance(strUserId);

                    decimal decConfKey = Convert.ToDecimal(((TreeNodeCS)trvFavorites.SelectedNode).NodeValue);
                    try
                    {
                        lstFavoriteConferences.Remove(decConfKey);

                        if (decConfKey.ToString().Equals(upPrefs.DefaultFavoriteConference))
                        {
                            // Clear the default favorite conference
                            upPrefs.DefaultFavoriteConference = "0";
                            upPrefs.saveUserPreferences();
                        }

                        UpdateFavoritesUserPreference();
                        UpdateDefaultFavorite(upPrefs);
                    }
                    catch (DBConcurrencyException exp)
                    {
                        lstFavoriteConferences.Add(decConfKey);
                        UpdateFavoritesUserPreference();
                        MessageBoxCS.Show(exp.Message, "Add Favorite Conference", MessageBoxButtons.OK, MessageBoxIcon.Information, true);
                    }
                }
                else
                {
                    MessageBoxCS.Show("Please select a valid conference from the list", "Remove Favorite Conference", MessageBoxButtons.OK, MessageBoxIcon.Information, true);
                }

                // Rebuilt on every path, including after the invalid-selection message, so the
                // tree always mirrors lstFavoriteConferences.
                if (bShowingFavoritesOrgs)
                {
                    RebuildFavoritesTree();
                }
                else
                {
                    RebuildFavoritesTreeNoOrgs();
                }

                if (lstFavoriteConferences.Count < 1)
                {
                    miDefaultFavoriteConference.Enabled = false;
                    miFavoritesClear.Enabled = false;
                    miFavoritesRemove.Enabled = false;
                }
            }
            catch (DBConcurrencyException exp)
            {
                MessageBoxCS.Show(exp.Message, "Remove Favorite Conference", MessageBoxButtons.OK, MessageBoxIcon.Information, true);
                if (bShowingFavoritesOrgs)
                {
                    RebuildFavoritesTree();
                }
                else
                {
                    RebuildFavoritesTreeNoOrgs();
                }
            }
        }

        /// <summary>
        /// After confirmation, the list is copied to an array, cleared and saved; on a concurrency
        /// conflict it is rebuilt from that copy and saved again. In both cases the default
        /// favorite is then reset to "0" and saved, and its label is refreshed. The menu items are
        /// disabled only when the list actually ended up empty.
        /// </summary>
        private void miFavoritesClear_Click(object sender, EventArgs e)
        {
            if (lstFavoriteConferences.Count > 0)
            {
                DialogResult dlgResult = MessageBoxCS.Show("You are about to clear the favorites list completely. Are you sure you want to continue?", 
                                                    "Clear Favorites", 
                                                    MessageBoxButtons.YesNo, 
                                                    MessageBoxIcon.Question, true);
                if (dlgResult == DialogResult.Yes)
                {
                    decimal[] arrFavoriteConf = new decimal[lstFavoriteConferences.Count];
                    try
                    {
                        // Keep the list backup in case of an update confilict
                        lstFavoriteConferences.CopyTo(arrFavoriteConf);
                        lstFavoriteConferences.Clear();
                        UpdateFavoritesUserPreference();
                    }
                    catch (DBConcurrencyException exp)
                    {
                        lstFavoriteConferences = arrFavoriteConf.ToList<decimal>();
                        UpdateFavoritesUserPreference();
                        MessageBoxCS.Show(exp.Message, "Add Favorite Conference", MessageBoxButtons.OK, MessageBoxIcon.Information, true);
                    }


                    if (bShowingFavoritesOrgs)
                    {
                        RebuildFavoritesTree();
                    }
                    else
                    {
                        RebuildFavoritesTreeNoOrgs();
                    }


                    string strUserId = UserContext.getInstance().userID;
                    UserPreferenceContainer upPrefs = UserPreferenceContainer.getInstance(strUserId);
                    upPrefs.DefaultFavoriteConference = "0";
                    upPrefs.saveUserPreferences();

                    if (lstFavoriteConferences.Count < 1)
                    {
                        miDefaultFavoriteConference.Enabled = false;
                        miFavoritesClear.Enabled = false;
                        miFavoritesRemove.Enabled = false;
                    }

                    UpdateDefaultFavorite(upPrefs);
                }
            }
        }

        /// <summary>
        /// Adds the conference selected in trvConfList to favorites only if its key is not already
        /// there, so this path never creates duplicates. A concurrency conflict removes the key
        /// again and resaves. The favorites tree is rebuilt in either view mode, and the menu items
        /// are enabled whenever at least one favorite exists.
        /// </summary>
        private void miFavoritesAdd_Click(object sender, EventArgs e)
        {
            if (trvConfList.SelectedNode != null && trvConfList.SelectedNode.Tag == "Conference")
            {
                decimal decConfKey = Convert.ToDecimal(((TreeNodeCS)trvConfList.SelectedNode).NodeValue);

                if (!lstFavoriteConferences.Contains(decConfKey))
                {
                    try
                    {
                        // Add the new conferece
                        lstFavoriteConferences.Add(decConfKey);
                        UpdateFavoritesUserPreference();
                    }
                    catch (DBConcurrencyException exp)
                    {
                        lstFavoriteConferences.Remove(decConfKey);
                        UpdateFavoritesUserPreference();
                        MessageBoxCS.Show(exp.Message, "Add Favorite Conference", MessageBoxButtons.OK, MessageBoxIcon.Information, true);
                    }
                }
            }
            else
            {
                MessageBoxCS.Show("Please select a valid conference from the list", "Add Favorite Conference", MessageBoxButtons.OK, MessageBoxIcon.Information, true);
            }

            if (bShowingFavoritesOrgs)
            {
                RebuildFavoritesTree();
            }
            else
            {
                RebuildFavoritesTreeNoOrgs();
            }


            if (lstFavoriteConferences.Count >= 1)
            {
                miDefaultFavoriteConference.Enabled = true;
                miFavoritesClear.Enabled = true;
                miFavoritesRemove.Enabled = true;
            }
        }

        /// <summary>
        /// Switches the favorites tree between the flat list and the organization hierarchy. The
        /// button text names the view a click will switch to, and the tooltip describes that
        /// switch.
        /// </summary>
        private void btnOrgStructureToggle_Click(object sender, EventArgs e)
        {
            if (bShowingFavoritesOrgs)
            {
                RebuildFavoritesTreeNoOrgs();
                btnOrgStructureToggle.Text = GUIIntercept.ApplyTranslation("Tree View");
                bShowingFavoritesOrgs = false;
                ttShowHideOrgs.SetToolTip(btnOrgStructureToggle, GUIIntercept.ApplyTranslation("Show Organization Structure"));
            }
            else
            {
                RebuildFavoritesTree();
                btnOrgStructureToggle.Text = GUIIntercept.ApplyTranslation("List View");
                bShowingFavoritesOrgs = true;
                ttShowHideOrgs.SetToolTip(btnOrgStructureToggle, GUIIntercept.ApplyTranslation("Hide Organization Structure"));
            }
        }

        /// <summary>
        /// On focus, loads the tree's selected node through the synthetic Down key. VisibleCount
        /// counts the rows that fit in the control, not the nodes it holds.
        /// </summary>
        private void trvFavorites_Enter(object sender, EventArgs e)
        {
            if (trvFavorites.VisibleCount > 0)
            {
                trvConfList_KeyUp(trvFavorites, new KeyEventArgs(Keys.Down));
            }
        }

        /// <summary>
        /// Same as trvFavorites_Enter, for the conference tree.
        /// </summary>
        private void trvConfList_Enter(object sender, EventArgs e)
        {
            if (trvConfList.VisibleCount > 0)
            {
                trvConfList_KeyUp(trvConfList, new KeyEventArgs(Keys.Down));
            }
        }

        /// <summary>
        /// The calendar would otherwise keep Tab. Here Tab moves focus forward in tab order,
        /// including nested controls and wrapping at the end.
        /// </summary>
        private void ConferencesViewAddForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (uclnCalender.Focused && e.KeyCode == Keys.Tab)
            {
                SelectNextControl(uclnCalender, true, true, true, true);
            }
        }

        /// <summary>
        /// Only trvConfList has this handler. It reloads the selected node through the keyboard
        /// path after a click.
        /// </summary>
        private void trvConfList_MouseClick(object sender, MouseEventArgs e)
        {
            trvConfList_KeyUp(trvConfList, new KeyEventArgs(Keys.Down));
        }

        #endregion


        #region IUIElementCreationFilter Members

        /// <summary>
        /// Infragistics calls this after creating the children of each calendar UI element. A
        /// day-number element is moved to the end of its DayUIElement's child list. Each day whose
        /// weekday is in the schedule gets the conference image. A holiday gets the holiday image
        /// only while the calendar is enabled: always for non-allow rules, but under the allow rule
        /// only when the last child is not already an image, so a scheduled holiday keeps just the
        /// conference marker. Exceptions are logged and not rethrown.
        /// </summary>
        public void AfterCreateChildElements(UIElement parent)
        {
            try
            {
                if (parent is DayNumberUIElement)
                {
                    if (parent.Parent is DayUIElement)
                    {
                        parent.Parent.ChildElements.Remove(parent);
                        parent.Parent.ChildElements.Add(parent);
                    }
                }

                if (parent is DayUIElement)
                {
                    DayUIElement dayUIElement = (DayUIElement)(parent);

                    // One conference marker per day at most: the loop stops at the first schedule
                    // key that matches the weekday.
                    if (lstConferenceDaysAndTimes.Count > 0)
                    {
                        foreach (KeyValuePair<decimal, DateTime> kvp in lstConferenceDaysAndTimes)
                        {
                            if ((decimal)ConferenceHelper.getRISDayNum(dayUIElement.Date.DayOfWeek) == kvp.Key)
                            {
                                Infragistics.Win.ImageUIElement imageUIElement1 = new Infragistics.Win.ImageUIElement(parent, imgConfDay);
                                // The image is offset 1 pixel into the day cell; its drawn height
                                // is the image height minus 21 pixels.
                                imageUIElement1.Rect = new Rectangle(parent.Rect.X + 1, parent.Rect.Y + 1, imgConfDay.Width, imgConfDay.Height - 21);
                                parent.ChildElements.Add(imageUIElement1);
                                break;
                            }
                        }
                    }

                    if (lstHolidays.Count > 0)
                    {

                        foreach (DateTime dtHoliday in lstHolidays)
                        {
                            if (dayUIElement.Date == dtHoliday && uclnCalender.Enabled == true)
                            {
                                if (this.SelectedConference.HolidayAction != ConferenceHelper.HolidayAction.allow)
                                {
                                    Infragistics.Win.ImageUIElement imageUIElement2 = new Infragistics.Win.ImageUIElement(parent, imgHoliday);
                                    imageUIElement2.Rect = new Rectangle(parent.Rect.X + 1, parent.Rect.Y + 1, imgHoliday.Width, imgHoliday.Height - 25);
                                    parent.ChildElements.Add(imageUIElement2);
                                    break;
                                }
                                else if (this.SelectedConference.HolidayAction == ConferenceHelper.HolidayAction.allow)
                                {
                                    if (!(parent.ChildElements.Last() is ImageUIElement))
                                    {
                                        Infragistics.Win.ImageUIElement imageUIElement3 = new Infragistics.Win.ImageUIElement(parent, imgHoliday);
                                        imageUIElement3.Rect = new Rectangle(parent.Rect.X + 1, parent.Rect.Y + 1, imgHoliday.Width, imgHoliday.Height - 25);
                                        parent.ChildElements.Add(imageUIElement3);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.Log(ConferencesErrorLogCode, exp.ToString());
            }
        }

        /// <summary>
        /// Returning false leaves the calendar's normal element creation in place; markers are only
        /// added afterwards.
        /// </summary>
        public bool BeforeCreateChildElements(UIElement parent)
        {
            return false;
        }

        #endregion

        #region  private methods

        /// <summary>
        /// The 365×180 calendar sits at y = 26, just under the 25-pixel month tool strip and above
        /// the Today strip docked at the bottom of the panel. It shows six weeks with compressed
        /// weekends and no scrollbar, so month changes happen only through the tool strip buttons,
        /// the keys and code.
        /// </summary>
        private void InitializeCalender()
        {
            pnlCalender.Controls.Add(uclnCalender);

            Size StartSize = new Size(365, 180);
            uclnCalender.Size = StartSize;
            Point StartLocation = new Point(0, 26);
            uclnCalender.Location = StartLocation;
            uclnCalender.TabIndex = 7;

            uclnCalender.ActivityDisplayStyle = Infragistics.Win.UltraWinSchedule.ActivityDisplayStyleEnum.None;
            uclnCalender.VisibleWeeks = 6;
            uclnCalender.WeekendDisplayStyle = WeekendDisplayStyleEnum.Compressed;
            uclnCalender.DayOfWeekHeaderDisplayStyle = DayDisplayStyleEnum.AbbreviatedName;
            uclnCalender.ScrollbarVisible = false;
            uclnCalender.CalendarInfo.AfterSelectedDateRangeChange += new EventHandler(CalendarInfo_AfterSelectedDateRangeChange);
            uclnCalender.MouseClick += new MouseEventHandler(UclnCalender_MouseClick);


            uclnCalender.BorderStyle = UIElementBorderStyle.None;
            uclnCalender.BorderStyleDay = UIElementBorderStyle.Rounded4;
            uclnCalender.BorderStyleDayOfWeekHeader = UIElementBorderStyle.Rounded4;
            uclnCalender.UseAppStyling = false;

            SetCalenderDaysLook();
        }

        /// <summary>
        /// Enables or disables the calendar and both tool strips together. Disabling also clears
        /// the selected days; the selection handler ignores an empty selection, so clearing does
        /// not change the stored date.
        /// </summary>
        private void DisableEnableCalender(bool bEnable)
        {
            uclnCalender.Enabled = bEnable;
            toolStripMonthsScroll.Enabled = bEnable;
            toolStripTodayHelper.Enabled = bEnable;

            if (!bEnable)
            {
                uclnCalender.CalendarInfo.SelectedDateRanges.Clear();
            }
        }

        /// <summary>
        /// Sets the colours of the tool strips and calendar days, and fills the two appearances
        /// that UpdateMonthLable assigns to days of the adjacent months.
        /// </summary>
        private void SetCalenderDaysLook()
        {
            toolStripMonthsScroll.BackColor = System.Drawing.Color.White;
            toolStripTodayHelper.BackColor = System.Drawing.Color.White;

            uclnCalender.CalendarLook.DayOfWeekHeaderAppearance.BackColor = Color.White;
            uclnCalender.CalendarLook.DayOfWeekHeaderAppearance.BorderColor = Color.SlateGray;
            uclnCalender.CalendarLook.DayAppearance.BackColor = System.Drawing.Color.Transparent;
            uclnCalender.CalendarLook.DayAppearance.ForeColor = System.Drawing.Color.Black;
            uclnCalender.CalendarLook.DayAppearance.FontData.Name = "Ariel";
            uclnCalender.CalendarLook.DayAppearance.BorderColor = Color.SlateGray;

            appInactiveMonthLook.BackColor = Color.WhiteSmoke;
            appInactiveMonthLook.ForeColor = System.Drawing.Color.Gray;
            appInactiveMonthLook.BackColorDisabled = Color.Transparent;
            appInactiveMonthLook.ForeColorDisabled = System.Drawing.Color.Gray;

            appColoredInactiveMonthLook.BackColor = System.Drawing.Color.Transparent;
            appColoredInactiveMonthLook.ForeColor = System.Drawing.Color.Gray;
        }

        /// <summary>
        /// Called after the schedule changes. Shrinking and growing the control by one pixel makes
        /// it lay out and redraw, so the creation filter redraws the day markers from the new
        /// schedule; the day looks are then set again.
        /// </summary>
        private void ReDrawCalender()
        {
            //force a repaint because it will affect the weeknumber width
            uclnCalender.Size = new Size(uclnCalender.Size.Width - 1, uclnCalender.Size.Height);
            uclnCalender.Size = new Size(uclnCalender.Size.Width + 1, uclnCalender.Size.Height);
            SetCalenderDaysLook();
            Logger.Log(ConferencesLogCode, "Calender Redrawn");
        }

        /// <summary>
        /// Scrolls the month view so the given day is visible.
        /// </summary>
        private void OurMounthViewScroll(DateTime month)
        {
            uclnCalender.ScrollDayIntoView(month);
        }

        /// <summary>
        /// Works out the displayed month with the same day-above-20 rule as the scroll buttons and
        /// writes it as "MMMM yyyy". Every day of the displayed month gets the normal look. In the
        /// following month a day gets the transparent look when its weekday is scheduled or it is a
        /// holiday, and the grey look otherwise. In the previous month a day gets the grey look
        /// when its weekday is not scheduled or it is a holiday, and the transparent look
        /// otherwise. DaysOfYearLook is indexed only by month and day, so these looks apply to that
        /// day in any year.
        /// </summary>
        private void UpdateMonthLable()
        {
           
            DateTime dtDate = System.DateTime.Now; 
            if (uclnCalender.FirstVisibleDay.Date.Day > 20)
            {
                int nYear = uclnCalender.FirstVisibleDay.Date.AddMonths(1).Year;
                dtDate = new DateTime(nYear, uclnCalender.FirstVisibleDay.Date.AddMonths(1).Month, 1);
                toolStriplblMonth.Text = dtDate.ToString("MMMM yyyy");
            }
            else
            {
                toolStriplblMonth.Text = uclnCalender.FirstVisibleDay.Date.ToString("MMMM yyyy");
                dtDate = uclnCalender.FirstVisibleDay.Date;
            }

            for (int nCurrDay = 1; nCurrDay <= DateTime.DaysInMonth(dtDate.Year, dtDate.Month); nCurrDay++)
            {
                uclnCalender.CalendarLook.DaysOfYearLook[dtDate.Month, nCurrDay].Appearance = uclnCalender.CalendarLook.DayAppearance;
            }

            DateTime dtDateValid;
            for (int nCurrDay = 1; nCurrDay <= DateTime.DaysInMonth(dtDate.AddMonths(1).Year, dtDate.AddMonths(1).Month); nCurrDay++)
            {
                // Example: displayed March with Tuesday scheduled. An April Tuesday gets the
                // transparent look, and so does an unscheduled April holiday; a February Tuesday
                // that is a holiday gets the grey look.
                dtDateValid = new DateTime(dtDate.AddMonths(1).Year, dtDate.AddMonths(1).Month, nCurrDay);

                if (!lstConferenceDaysAndTimes.ContainsKey((decimal)ConferenceHelper.getRISDayNum(dtDateValid.DayOfWeek)) && !lstHolidays.Contains(dtDateValid))
                {
                    uclnCalender.CalendarLook.DaysOfYearLook[dtDate.AddMonths(1).Month, nCurrDay].Appearance = appInactiveMonthLook;
                }
                else
                {
                    uclnCalender.CalendarLook.DaysOfYearLook[dtDate.AddMonths(1).Month, nCurrDay].Appearance = appColoredInactiveMonthLook;
                }

            }

            for (int nCurrDay = 1; nCurrDay <= DateTime.DaysInMonth(dtDate.AddMonths(-1).Year, dtDate.AddMonths(-1).Month); nCurrDay++)
            {

                dtDateValid = new DateTime(dtDate.AddMonths(-1).Year, dtDate.AddMonths(-1).Month, nCurrDay);

                if (!lstConferenceDaysAndTimes.ContainsKey((decimal)ConferenceHelper.getRISDayNum(dtDateValid.DayOfWeek)) || lstHolidays.Contains(dtDateValid))
                {
                    uclnCalender.CalendarLook.DaysOfYearLook[dtDate.AddMonths(-1).Month, nCurrDay].Appearance = appInactiveMonthLook;
                }
                else
                {
                    uclnCalender.CalendarLook.DaysOfYearLook[dtDate.AddMonths(-1).Month, nCurrDay].Appearance = appColoredInactiveMonthLook;
                }
            }
        }

        /// <summary>
        /// Returns the form to "no scheduled conference": the key is reset, the calendar is
        /// disabled and cleared, the schedule group is hidden, both schedule maps are emptied, and
        /// the calendar is redrawn without markers.
        /// </summary>
        private void ClearConferenceSchedule()
        {
            SelectedConference.ConferenceKey = decimal.MinValue;
            DisableEnableCalender(false);
            gbSchedule.Visible = false;
            lstConferenceDaysAndTimes.Clear();
            lstConferenceDaysAndPrepTimes.Clear();
            ReDrawCalender();
        }

        /// <summary>
        /// Asks ConferenceHelper for the next conference date from dtDate, given the schedule, the
        /// holidays and the conference's holiday rule, then scrolls to it, selects it and makes it
        /// the active day. That selection raises the selection-change handler, which validates the
        /// day. If the helper throws, the error is only logged and the selection stays empty.
        /// </summary>
        private void SelectNextConferenceDate(DateTime dtDate)
        {
            try
            {

                uclnCalender.CalendarInfo.SelectedDateRanges.Clear();
                DateTime dtClosestConf = ConferenceHelper.GetNextConferenceDate(dtDate,
                    lstConferenceDaysAndTimes, lstHolidays, this.SelectedConference.HolidayAction, true);
                
                uclnCalender.ScrollDayIntoView(dtClosestConf);
                uclnCalender.CalendarInfo.SelectedDateRanges.Add(dtClosestConf);
                uclnCalender.CalendarInfo.ActiveDay = uclnCalender.CalendarInfo.GetDay(dtClosestConf, true);
                UpdateMonthLable();
                Logger.Log(ConferencesLogCode, "Closest conference date: " + dtClosestConf.ToLongDateString());
            }
            catch (Exception exp)
            {
                Logger.Log(ConferencesErrorLogCode, exp.ToString());
            }
        }

        /// <summary>
        /// Mirror of SelectNextConferenceDate, searching backwards. The calendar's appointments are
        /// also replaced by a single empty appointment on the chosen day.
        /// </summary>
        private void SelectPrevConferenceDate(DateTime dtDate)
        {
            try
            {

                uclnCalender.CalendarInfo.SelectedDateRanges.Clear();
                DateTime dtClosestConf = ConferenceHelper.GetPrevConferenceDate(dtDate, lstConferenceDaysAndTimes, lstHolidays, this.SelectedConference.HolidayAction);
                uclnCalender.ScrollDayIntoView(dtClosestConf);
                uclnCalender.CalendarInfo.SelectedDateRanges.Add(dtClosestConf);
                uclnCalender.CalendarInfo.ActiveDay = uclnCalender.CalendarInfo.GetDay(dtClosestConf, true);
                uclnCalender.CalendarInfo.Appointments.Clear();
                uclnCalender.CalendarInfo.Appointments.Add(dtClosestConf, "");
                UpdateMonthLable();
                Logger.Log(ConferencesLogCode, "Previous conference date: " + dtClosestConf.ToLongDateString());
            }
            catch (Exception exp)
            {
                Logger.Log(ConferencesErrorLogCode, exp.ToString());
            }
        }

        /// <summary>
        /// Maps RIS day numbers 1 (Sunday) through 7 (Saturday) to translated short names; any
        /// other number gives an empty string.
        /// </summary>
        private string getDayOfWeek(int RISDayNum)
        {
            string strRetVal = "";

            switch (RISDayNum)
            {
                case 1:
                    strRetVal = GUIIntercept.ApplyTranslation("Sun");
                    break;
                case 2:
                    strRetVal = GUIIntercept.ApplyTranslation("Mon");
                    break;
                case 3:
                    strRetVal = GUIIntercept.ApplyTranslation("Tue");
                    break;
                case 4:
                    strRetVal = GUIIntercept.ApplyTranslation("Wed");
                    break;
                case 5:
                    strRetVal = GUIIntercept.ApplyTranslation("Thu");
                    break;
                case 6:
                    strRetVal = GUIIntercept.ApplyTranslation("Fri");
                    break;
                case 7:
                    strRetVal = GUIIntercept.ApplyTranslation("Sat");
                    break;
            }

            return strRetVal;
        }

        /// <summary>
        /// Appends every active holiday date to lstHolidays. Load calls it once; a second call
        /// would add the dates again.
        /// </summary>
        private void LoadHolidays()
        {
            string strRowFilter = dsHoliday.HOLIDAY.ACTIVEColumn.ColumnName.ToString() + " = 'Y'";
            dsHoliday.HOLIDAY.DefaultView.RowFilter = strRowFilter;

            foreach (DataRowView drvHoliday in dsHoliday.HOLIDAY.DefaultView)
            {
                lstHolidays.Add((DateTime)drvHoliday[dsHoliday.HOLIDAY.HOLIDAY_DATEColumn.ColumnName.ToString()]);
            }
        }

        /// <summary>
        /// Reads HOLIDAY_ACTION from the conference row and casts it to the helper enum. A key
        /// missing from the table gives a null row, and the property access then throws.
        /// </summary>
        private ConferenceHelper.HolidayAction GetHolidayAction(decimal ConferenceKey)
        {
            ConferenceHelper.HolidayAction retVal;
            WebReference.Conference.CONFERENCERow drConference = dsConference.CONFERENCE.FindByCONFERENCE_KEY(ConferenceKey);
            retVal = (ConferenceHelper.HolidayAction)drConference.HOLIDAY_ACTION;
            return retVal;
        }

        /// <summary>
        /// Checks only the weekday against the schedule, not whether the day is past or a holiday.
        /// </summary>
        private bool ValidateConferenceDayNum(DateTime SelectedDate)
        {
            bool bRetVal = false;

            if (lstConferenceDaysAndTimes.ContainsKey((decimal)ConferenceHelper.getRISDayNum(SelectedDate.DayOfWeek)))
            {
                bRetVal = true;
                Logger.Log(ConferencesLogCode, "Selected conference day valid: " + SelectedDate.DayOfWeek.ToString());
            }

            return bRetVal;
        }

        /// <summary>
        /// Exact match against the holiday list, so a holiday stored with a time of day never
        /// matches the date-only calendar value.
        /// </summary>
        private bool IsHolidaySelected(DateTime SelectedDate)
        {
            bool bRetVal = false;

            if (lstHolidays.Contains(SelectedDate))
            {
                bRetVal = true;
                Logger.Log(ConferencesLogCode, "Holiday selected: " + dtSelectedDate.ToLongDateString());
            }

            return bRetVal;
        }

        /// <summary>
        /// Loads one conference into the UI. It fills the general labels (name, room, organization,
        /// ordering organizations), rebuilds the schedule table in gbSchedule, refills both
        /// schedule maps, and then enables the calendar and selects the next conference date only
        /// when the conference has active schedule rows. Every selection path calls it after
        /// ClearConferenceData.
        /// </summary>
        private void getConferenceData(decimal decConferenceKey)
        {
            gbSchedule.Visible = false;
            gbSchedule.Controls.Clear();

            // Each value label starts 1 pixel right of the widest caption and stretches to 3
            // pixels from the group's right edge, with ellipsis for long text. Example with the
            // sizes set in InitializeComponent: lblOrg at x 6, width 117 ends at 123, so values
            // start at 124 and are 410 − 124 − 3 = 283 wide.
            lblCurrConName.Location = new Point(lblLongestLabel.Right + 1, lblCurrConName.Location.Y);
            lblCurrOrderingOrg.Location = new Point(lblLongestLabel.Right + 1, lblCurrOrderingOrg.Location.Y);
            lblCurrOrgStructure.Location = new Point(lblLongestLabel.Right + 1, lblCurrOrgStructure.Location.Y);
            lblCurrConfRoom.Location = new Point(lblLongestLabel.Right + 1, lblCurrConfRoom.Location.Y);

            lblCurrConfRoom.AutoSize = false;
            lblCurrOrderingOrg.AutoSize = false;
            lblCurrOrgStructure.AutoSize = false;
            lblCurrConName.AutoSize = false;

            lblCurrConfRoom.Size = new System.Drawing.Size(gbGeneral.Width - lblCurrConfRoom.Location.X - 3, lblCurrConfRoom.Size.Height);
            lblCurrOrderingOrg.Size = new System.Drawing.Size(gbGeneral.Width - lblCurrOrderingOrg.Location.X - 3, lblCurrOrderingOrg.Size.Height);
            lblCurrOrgStructure.Size = new System.Drawing.Size(gbGeneral.Width - lblCurrOrgStructure.Location.X - 3, lblCurrOrgStructure.Size.Height);
            lblCurrConName.Size = new System.Drawing.Size(gbGeneral.Width - lblCurrConName.Location.X - 3, lblCurrConName.Size.Height);

            lblCurrConfRoom.AutoEllipsis = true;
            lblCurrOrderingOrg.AutoEllipsis = true;
            lblCurrOrgStructure.AutoEllipsis = true;
            lblCurrConName.AutoEllipsis = true;
            
            Logger.Log(ConferencesLogCode, "Loaded conference key: " + decConferenceKey);

            

            WebReference.Conference.CONFERENCERow drConference = dsConference.CONFERENCE.FindByCONFERENCE_KEY(decConferenceKey);
            lblCurrConName.Text = drConference.NAME;
            ttConfName.SetToolTip(lblCurrConName, lblCurrConName.Text);
            Logger.Log(ConferencesLogCode, "Loaded conference name: " + drConference.NAME);

            // A conference without a room leaves the room label empty, as ClearConferenceData left
            // it.
            if (!drConference.IsCONFERENCE_ROOMNull())
            {
                lblCurrConfRoom.Text = drConference.CONFERENCE_ROOM;
                ttConfRoom.SetToolTip(lblCurrConfRoom, lblCurrConfRoom.Text);
                Logger.Log(ConferencesLogCode, "Loaded conference room: " + drConference.CONFERENCE_ROOM);
            }

            WebReference.OrganizationStructure.ORG_STRUCTURERow drOrgStruct = dsOrgStructure.ORG_STRUCTURE.FindByORG_STRUCTURE_KEY(drConference.ORG_STRUCTURE_KEY);
            lblCurrOrgStructure.Text = drOrgStruct.DESCRIPTION;
            ttOrgStructure.SetToolTip(lblCurrOrgStructure, lblCurrOrgStructure.Text);
            Logger.Log(ConferencesLogCode, "Loaded conference org structure: " + drOrgStruct.DESCRIPTION);

            WebReference.Conference.CONFERENCE_X_ORDERING_ORGRow[] drCONF_X_ORD_ORGs = (WebReference.Conference.CONFERENCE_X_ORDERING_ORGRow[])dsConference.CONFERENCE_X_ORDERING_ORG.Select(
                                                                dsConference.CONFERENCE_X_ORDERING_ORG.CONFERENCE_KEYColumn + " = " + decConferenceKey);
            // Builds an IN list from the linked ordering-organization keys and selects those
            // organizations. Example: keys 3, 8 and 15 produce "<key column> in (3, 8, 15)". Their
            // names are then joined with ", " in the order Select returns them. With no links the
            // label stays empty.
            if (drCONF_X_ORD_ORGs.Length != 0)
            {
                string strRowFilter = " in (";
                int nCounter = 1;
                foreach (WebReference.Conference.CONFERENCE_X_ORDERING_ORGRow drConf_Ord_Org in drCONF_X_ORD_ORGs)
                {
                    if (nCounter < drCONF_X_ORD_ORGs.Length)
                    {
                        strRowFilter = strRowFilter + drConf_Ord_Org.ORDERING_ORGANIZATION_KEY.ToString() + ", ";
                    }
                    else
                    {
                        strRowFilter = strRowFilter + drConf_Ord_Org.ORDERING_ORGANIZATION_KEY.ToString() + ")";
                    }
                    nCounter = nCounter + 1;
                }

                WebReference.OrderingOrganization.ORDERING_ORGANIZATIONRow[] drOrderingOrg = 
                        (WebReference.OrderingOrganization.ORDERING_ORGANIZATIONRow[])dsOrderingOrg.ORDERING_ORGANIZATION.Select(
                                                    dsOrderingOrg.ORDERING_ORGANIZATION.ORDERING_ORGANIZATION_KEYColumn.ColumnName.ToString() + strRowFilter);

                nCounter = 1;
                lblCurrOrderingOrg.Text = String.Empty;

                foreach (WebReference.OrderingOrganization.ORDERING_ORGANIZATIONRow drScedOrg in drOrderingOrg)
                {
                    if (nCounter < drOrderingOrg.Length)
                    {
                        lblCurrOrderingOrg.Text += drScedOrg.NAME.ToString() + ", ";
                    }
                    else
                    {
                        lblCurrOrderingOrg.Text += drScedOrg.NAME.ToString();
                    }

                    nCounter = nCounter + 1;

                    
                }

                ttOrderingOrgs.SetToolTip(lblCurrOrderingOrg, lblCurrOrderingOrg.Text);
                Logger.Log(ConferencesLogCode, "Loaded conference ordering org: " + lblCurrOrderingOrg.Text);
            }




            // Only active schedule rows of this conference, sorted by DAY_OF_WEEK, so rows appear
            // in RIS day order.
            string strRowFilter2 = String.Format("{0} = {1} AND {2} = 'Y'"
                , dsConference.CONFERENCE_SCHEDULE.CONFERENCE_KEYColumn.ColumnName.ToString()
                , decConferenceKey
                , dsConference.CONFERENCE_SCHEDULE.ACTIVEColumn.ColumnName.ToString());

            dsConference.CONFERENCE_SCHEDULE.DefaultView.RowFilter = strRowFilter2;
            dsConference.CONFERENCE_SCHEDULE.DefaultView.Sort = dsConference.CONFERENCE_SCHEDULE.DAY_OF_WEEKColumn.ColumnName;

            lstConferenceDaysAndTimes.Clear();
            lstConferenceDaysAndPrepTimes.Clear();

            // Header row at y 29 (the two-line prep header starts at y 16), data rows from y 46,
            // each 16 pixels lower. Example: the third schedule row sits at y 78.
            Point pntLocationDaysText = new Point(13, 29);
            Point pntLocationStartTimeText = new Point(110, 29);
            Point pntLocationPrepTimeText = new Point(200, 16);

            Label lblDayOfWeek = new Label();
            lblDayOfWeek.Text = GUIIntercept.ApplyTranslation("Day Of Week");
            lblDayOfWeek.Location = pntLocationDaysText;
            lblDayOfWeek.Visible = true;
            lblDayOfWeek.AutoSize = true;
            gbSchedule.Controls.Add(lblDayOfWeek);

            Label lblStartTime = new Label();
            lblStartTime.Text = GUIIntercept.ApplyTranslation("Start Time");
            lblStartTime.Location = pntLocationStartTimeText;
            lblStartTime.Visible = true;
            lblStartTime.AutoSize = true;
            gbSchedule.Controls.Add(lblStartTime);

            Label lblPrep = new Label();
            lblPrep.Text = GUIIntercept.ApplyTranslation("Locked for Editing Before");
            lblPrep.Location = pntLocationPrepTimeText;
            lblPrep.Visible = true;
            lblPrep.AutoSize = true;
            gbSchedule.Controls.Add(lblPrep);

            pntLocationPrepTimeText.Y = 29;
            Label lblPrepHours = new Label();
            lblPrepHours.Text = GUIIntercept.ApplyTranslation("Conference Starts (in hours)");
            lblPrepHours.Location = pntLocationPrepTimeText;
            lblPrepHours.Visible = true;
            lblPrepHours.AutoSize = true;
            gbSchedule.Controls.Add(lblPrepHours);

            pntLocationDaysText.Y = 46;
            pntLocationStartTimeText.Y = 46;
            pntLocationPrepTimeText.Y = 46;
            pntLocationStartTimeText.X = 125;
            pntLocationPrepTimeText.X = 265;

            DateTime dtSunday = DateTime.MinValue;
            decimal dbSunday = decimal.MinValue;
            foreach (DataRowView drConf in dsConference.CONFERENCE_SCHEDULE.DefaultView)
            {
                decimal dbPrepTime = (decimal)drConf[dsConference.CONFERENCE_SCHEDULE.PREP_TIME_IN_HOURSColumn.ColumnName.ToString()];
                decimal dbDayOfWeek = (decimal)drConf[dsConference.CONFERENCE_SCHEDULE.DAY_OF_WEEKColumn.ColumnName.ToString()];
                DateTime dtStartTime = (DateTime)drConf[dsConference.CONFERENCE_SCHEDULE.START_TIMEColumn.ColumnName.ToString()];

                // If week starts on Monday - Sunday should be placed last on the list
                if (DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek == DayOfWeek.Monday &&
                    dbDayOfWeek == ConferenceHelper.getRISDayNum(DayOfWeek.Sunday))
                {
                    // In cultures whose week starts on Monday, the Sunday row is held back and
                    // added after the loop so it is listed last. Dictionary.Add throws if two
                    // active rows share a day number.
                    dtSunday = dtStartTime;
                    dbSunday = dbPrepTime;
                }
                else
                {
                    lstConferenceDaysAndTimes.Add(dbDayOfWeek, dtStartTime);
                    lstConferenceDaysAndPrepTimes.Add(dbDayOfWeek, dbPrepTime);

                    Label lblDay = new Label();
                    lblDay.Text = getDayOfWeek((int)dbDayOfWeek);
                    gbSchedule.Controls.Add(lblDay);
                    lblDay.Location = pntLocationDaysText;
                    lblDay.Visible = true;
                    lblDay.AutoSize = true;

                    Label lblStart = new Label();
                    lblStart.Text = dtStartTime.ToShortTimeString();
                    gbSchedule.Controls.Add(lblStart);
                    lblStart.Location = pntLocationStartTimeText;
                    lblStart.Visible = true;
                    lblStart.AutoSize = true;

                    Label lblPrepText = new Label();
                    lblPrepText.Text = dbPrepTime.ToString();
                    gbSchedule.Controls.Add(lblPrepText);
                    lblPrepText.Location = pntLocationPrepTimeText;
                    lblPrepText.Visible = true;
                    lblPrepText.AutoSize = true;

                    pntLocationDaysText.Y = pntLocationDaysText.Y + 16;
                    pntLocationStartTimeText.Y = pntLocationStartTimeText.Y + 16;
                    pntLocationPrepTimeText.Y = pntLocationPrepTimeText.Y + 16;
                }
            }

            // If week starts on Monday - Sunday should be placed last on the list
            if (DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek == DayOfWeek.Monday &&
                dbSunday != decimal.MinValue &&
                dtSunday != DateTime.MinValue)
            {
                // The held Sunday row is used only when both its start time and prep hours were
                // captured.
                lstConferenceDaysAndTimes.Add(ConferenceHelper.getRISDayNum(DayOfWeek.Sunday), dtSunday);
                lstConferenceDaysAndPrepTimes.Add(ConferenceHelper.getRISDayNum(DayOfWeek.Sunday), dbSunday);

                Label lblDay = new Label();
                lblDay.Text = getDayOfWeek(ConferenceHelper.getRISDayNum(DayOfWeek.Sunday));
                gbSchedule.Controls.Add(lblDay);
                lblDay.Location = pntLocationDaysText;
                lblDay.Visible = true;
                lblDay.AutoSize = true;

                Label lblStart = new Label();
                lblStart.Text = dtSunday.ToShortTimeString();
                gbSchedule.Controls.Add(lblStart);
                lblStart.Location = pntLocationStartTimeText;
                lblStart.Visible = true;
                lblStart.AutoSize = true;

                Label lblPrepText = new Label();
                lblPrepText.Text = dbSunday.ToString();
                gbSchedule.Controls.Add(lblPrepText);
                lblPrepText.Location = pntLocationPrepTimeText;
                lblPrepText.Visible = true;
                lblPrepText.AutoSize = true;
            }

            // Flip columns for RTL languages
            if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                // Right-to-left: each schedule label is mirrored as x' = width − (x + label
                // width). Example: x 13 with a 70-pixel label in the 410-pixel group moves to 327.
                // The value labels in gbGeneral are then sized to the group width minus the widest
                // caption minus 8 and placed just left of that caption.
                foreach (Control ctrlCurr in gbSchedule.Controls)
                {
                    if (ctrlCurr is Label)
                    {
                        ctrlCurr.Location = new Point(gbSchedule.Size.Width - (ctrlCurr.Location.X + ctrlCurr.Size.Width), ctrlCurr.Location.Y);
                    }
                } 

                lblCurrConfRoom.AutoSize = false;
                lblCurrOrderingOrg.AutoSize = false;
                lblCurrOrgStructure.AutoSize = false;
                lblCurrConName.AutoSize = false;

                lblCurrConfRoom.Size = new System.Drawing.Size(gbGeneral.Width - lblLongestLabel.Width - 8, lblCurrConfRoom.Size.Height);
                lblCurrOrderingOrg.Size = new System.Drawing.Size(gbGeneral.Width - lblLongestLabel.Width - 8, lblCurrOrderingOrg.Size.Height);
                lblCurrOrgStructure.Size = new System.Drawing.Size(gbGeneral.Width - lblLongestLabel.Width - 8, lblCurrOrgStructure.Size.Height);
                lblCurrConName.Size = new System.Drawing.Size(gbGeneral.Width - lblLongestLabel.Width - 8, lblCurrConName.Size.Height);

                lblCurrConName.Location = new Point(lblLongestLabel.Location.X - lblCurrConName.Size.Width, lblCurrConName.Location.Y);
                lblCurrOrderingOrg.Location = new Point(lblLongestLabel.Location.X - lblCurrOrderingOrg.Size.Width, lblCurrOrderingOrg.Location.Y);
                lblCurrOrgStructure.Location = new Point(lblLongestLabel.Location.X - lblCurrOrgStructure.Size.Width, lblCurrOrgStructure.Location.Y);
                lblCurrConfRoom.Location = new Point(lblLongestLabel.Location.X - lblCurrConfRoom.Size.Width, lblCurrConfRoom.Location.Y);
            }

            // Redraws before the calendar is re-enabled, so the markers follow the new schedule.
            ReDrawCalender();

            // A conference with no active schedule leaves the calendar disabled; AddToConference
            // then assigns studies without a date.
            if (lstConferenceDaysAndTimes.Count > 0)
            {
                gbSchedule.Visible = true;
                DisableEnableCalender(true);
                SelectNextConferenceDate(DateTime.Now);
                Logger.Log(ConferencesLogCode, "Loaded conference is scheduled");
            }
            else
            {
                DisableEnableCalender(false);
                Logger.Log(ConferencesLogCode, "Loaded conference is not scheduled");
            }
        }

        /// <summary>
        /// Assigns wtSelectedItems to the conference and closes the form only on success. For a
        /// valid scheduled day, the slot start minus the prep hours must still be in the future;
        /// then a holiday is handled by the conference's rule (allow assigns, warn asks first,
        /// disallow refuses). Once prep time has started, the user may still override. A conference
        /// with no schedule is assigned without a date; a scheduled conference on an unscheduled
        /// weekday is refused. A null item table is thrown as an error and, like any data-store
        /// exception, shown while the form stays open.
        /// </summary>
        private void AddToConference(decimal conferenceKey)
        {
            try
            {
                if (wtSelectedItems != null)
                {
                    if (bIsDateValid)
                    {
                        DateTime dtCurr = dtSelectedDate;
                        DateTime dtTemp, dtCurrEffective;

                        // Example: Tuesday 10 March selected, slot start 14:30, prep 2 hours: the
                        // effective time is 10 March 12:30, and the assignment goes ahead without
                        // a prompt only if the current time is earlier.
                        dtTemp = lstConferenceDaysAndTimes[(decimal)ConferenceHelper.getRISDayNum(dtCurr.DayOfWeek)];
                        // dtCurr is the selected date at midnight, so the slot's time of day is
                        // added to it and the preparation hours are then taken off.
                        dtCurrEffective = dtCurr.Add(dtTemp.TimeOfDay).AddHours((double)(-lstConferenceDaysAndPrepTimes[(decimal)ConferenceHelper.getRISDayNum(dtCurr.DayOfWeek)]));

                        if (dtCurrEffective > DateTime.Now)
                        {
                            if (bIsHolidaySelected)
                            {
                                Logger.Log(ConferencesLogCode, "Holiday selected");
                                if (SelectedConference.HolidayAction == ConferenceHelper.HolidayAction.allow)
                                {
                                    Logger.Log(ConferencesLogCode, "Holiday action is 'allow'. Conference will be assigned anyway.");
                                    RISDataStore.getInstance().AddStudiesToDatedConference(conferenceKey, dtCurr, wtSelectedItems);
                                    SelectedConference.ConferenceKey = conferenceKey;
                                    dtSelectedDate = dtCurr;
                                    bAssigned = true;
                                    Close();
                                }
                                else if (SelectedConference.HolidayAction == ConferenceHelper.HolidayAction.warn)
                                {
                                    Logger.Log(ConferencesLogCode, "Holiday action is 'warn'. Conference will be assigned according to user decision.");
                                    string strHolidayText = GUIIntercept.ApplyTranslation("{0} is a holiday.  Continue to add to conference?");
                                    if (MessageBoxCS.Show(String.Format(strHolidayText, dtSelectedDate.ToShortDateString()),
                                            GUIIntercept.ApplyTranslation("Holiday Warning"), MessageBoxButtons.YesNo, false) == System.Windows.Forms.DialogResult.Yes)
                                    {
                                        RISDataStore.getInstance().AddStudiesToDatedConference(conferenceKey, dtCurr, wtSelectedItems);
                                        SelectedConference.ConferenceKey = conferenceKey;
                                        dtSelectedDate = dtCurr;
                                        bAssigned = true;
                                        Close();
                                    }
                                }
                                else if (SelectedConference.HolidayAction == ConferenceHelper.HolidayAction.disallow)
                                {
                                    Logger.Log(ConferencesLogCode, "Holiday action is 'disallow'. Conference will not be assigned.");
                                    string strHolidayText = GUIIntercept.ApplyTranslation("{0} is a holiday.  Cannot add to conference.");
                                    MessageBoxCS.Show(String.Format(strHolidayText, dtSelectedDate.ToShortDateString()), GUIIntercept.ApplyTranslation("Holiday Warning"),false);
                                }
                            }
                            else
                            {
                                Logger.Log(ConferencesLogCode, "Conference date is valid. Conference will be assigned.");
                                RISDataStore.getInstance().AddStudiesToDatedConference(conferenceKey, dtCurr, wtSelectedItems);
                                SelectedConference.ConferenceKey = conferenceKey;
                                dtSelectedDate = dtCurr;
                                bAssigned = true;
                                Close();
                            }
                        }
                        else
                        {
                            Logger.Log(ConferencesLogCode, "The prep time has started - cannot add studies. The user is able to averride.");
                            string strMessage = GUIIntercept.ApplyTranslation("The conference is locked for editing due to preparation time.\nWould you like to add the studies anyway?");
                            if (MessageBoxCS.Show(strMessage, GUIIntercept.ApplyTranslation("Conference Locked"), MessageBoxButtons.YesNo, false) == System.Windows.Forms.DialogResult.Yes)
                            {
                                Logger.Log(ConferencesLogCode, "The user chose to averride - Studies will be added anyway.");
                                RISDataStore.getInstance().AddStudiesToDatedConference(conferenceKey, dtCurr, wtSelectedItems);
                                SelectedConference.ConferenceKey = conferenceKey;
                                dtSelectedDate = dtCurr;
                                bAssigned = true;
                                Close();
                            }
                            else
                            {
                                Logger.Log(ConferencesLogCode, "The user chose not to averride - Studies will not be added.");
                            }
                        }
                    }
                    else if (!bIsDateValid && lstConferenceDaysAndTimes.Count == 0)
                    {
                        Logger.Log(ConferencesLogCode, "Conference is not scheduled. Conference will be assigned.");
                        RISDataStore.getInstance().AddStudiesToConference(conferenceKey, wtSelectedItems);
                        SelectedConference.ConferenceKey = conferenceKey;
                        bAssigned = true;
                        Close();
                    }
                    else
                    {
                        Logger.Log(ConferencesLogCode, "Conference is not scheduled for this day of the week: " + dtSelectedDate.DayOfWeek.ToString());
                        MessageBoxCS.Show(this, "Conference is not scheduled for this day of the week.");
                    }
                }
                else
                {
                    Logger.Log(ConferencesErrorLogCode, "No WL studies excepted from the gui action");
                    throw (new Exception("No WL studies excepted from the gui action"));
                }
            }
            catch (Exception exp)
            {
                Logger.Log(ConferencesErrorLogCode, exp.ToString());
                MessageBoxCS.Show(exp.Message, GUIIntercept.ApplyTranslation("Error Adding to Conference"), MessageBoxButtons.OK, MessageBoxIcon.Error, false);
            }
        }

        /// <summary>
        /// Case-insensitive substring test over a subtree. It returns true when this node, or any
        /// conference below it, contains the text. Every child is visited with no early exit, so
        /// each conference leaf is either highlighted yellow and recorded in nodeToFocuse, or
        /// marked for deletion through its Name. An organization node with no children returns
        /// false.
        /// </summary>
        private bool DoesConferenceContainsText(string strContainsTxt, TreeNode tnNode)
        {
            bool bRetVal = false;
            bool bIsConference = false;

            if (tnNode != null)
            {
                if (tnNode.Nodes.Count != 0)
                {
                    for (int i = tnNode.Nodes.Count - 1; i > -1; i--)
                    {
                        bIsConference = DoesConferenceContainsText(strContainsTxt, tnNode.Nodes[i]);
                        if (bIsConference)
                        {
                            bRetVal = true;
                        }
                    }
                }
                else
                {
                    if ((string)tnNode.Tag == "Conference")
                    {
                        if (tnNode.Text.ToUpper().Contains(strContainsTxt.ToUpper()))
                        {
                            bRetVal = true;
                            tnNode.BackColor = System.Drawing.Color.Yellow;
                            nodeToFocuse = tnNode;
                        }
                        else
                        {
                            tnNode.Name = strDeleteNodeMark;
                        }
                    }

                }
            }

            return bRetVal;

        }

        /// <summary>
        /// Empties the four value labels and resets the schedule and calendar through
        /// ClearConferenceSchedule.
        /// </summary>
        private void ClearConferenceData()
        {
            lblCurrConName.Text = String.Empty;
            lblCurrOrgStructure.Text = String.Empty;
            lblCurrOrderingOrg.Text = String.Empty;
            lblCurrConfRoom.Text = String.Empty;

            ClearConferenceSchedule();
        }

        /// <summary>
        /// Shows the name of the stored default conference, or "(None)" when the stored value is
        /// "0" or its key is not in the conference table; the Remove button is enabled only when a
        /// name is shown. A non-numeric stored value makes Decimal.Parse throw. The name label
        /// fills the space between caption and button: 297 − 71 − 68 − 10 = 148 pixels with the
        /// sizes set in InitializeComponent.
        /// </summary>
        private void UpdateDefaultConference(UserPreferenceContainer upPrefs)
        {
            

            if (upPrefs.DefaultConference != "0"
                && dsConference.CONFERENCE.FindByCONFERENCE_KEY(Decimal.Parse(upPrefs.DefaultConference)) != null)
            {
                lblDefaultConfName.Text = dsConference.CONFERENCE.FindByCONFERENCE_KEY(Decimal.Parse(upPrefs.DefaultConference)).NAME;
                btnRemoveDefaultConf.Enabled = true;
            }
            else
            {
                lblDefaultConfName.Text = GUIIntercept.ApplyTranslation("(None)");
                btnRemoveDefaultConf.Enabled = false;
            }
            
            ttDefaultConf.SetToolTip(lblDefaultConfName, lblDefaultConfName.Text);

            // Auto resize following label to always have the same hight of the button
            lblDefaultConf.AutoSize = true;
            lblDefaultConfName.AutoSize = false;
            lblDefaultConfName.AutoEllipsis = true;
            lblDefaultConfName.Size = new Size(gbOrgConf.Width - lblDefaultConf.Width - btnRemoveDefaultConf.Width - 10, lblDefaultConfName.Size.Height);

            // Keep layout on the left side for RTL support languages 
            if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                // Right-to-left: the caption is right-aligned 5 pixels inside the group, and the
                // name label is placed directly to its left.
                lblDefaultConf.Location = new Point(gbOrgConf.Width - lblDefaultConf.Width - 5, lblDefaultConf.Location.Y);
                lblDefaultConfName.Location = new Point(lblDefaultConf.Location.X - lblDefaultConfName.Size.Width, lblDefaultConfName.Location.Y);
            }
            else
            {
                lblDefaultConfName.Location = new Point(lblDefaultConf.Right, lblDefaultConfName.Location.Y);
            }
        }

        /// <summary>
        /// Same pattern as UpdateDefaultConference for the default favorite, without a button to
        /// enable. The name width is gbFavorites width − caption − toggle button − 10, for example
        /// 297 − 85 − 68 − 10 = 134. In right-to-left layouts the caption position is taken from
        /// gbOrgConf's width, which equals gbFavorites' width in InitializeComponent.
        /// </summary>
        private void UpdateDefaultFavorite(UserPreferenceContainer upPrefs)
        {


            if (upPrefs.DefaultFavoriteConference != "0"
                && dsConference.CONFERENCE.FindByCONFERENCE_KEY(Decimal.Parse(upPrefs.DefaultFavoriteConference)) != null)
            {
                lblDefaultFavName.Text = dsConference.CONFERENCE.FindByCONFERENCE_KEY(Decimal.Parse(upPrefs.DefaultFavoriteConference)).NAME;
            }
            else
            {
                lblDefaultFavName.Text = GUIIntercept.ApplyTranslation("(None)");
            }

            ttDefaultFavorite.SetToolTip(lblDefaultFavName, lblDefaultFavName.Text);

            // Auto resize following label to always have the same hight of the button
            lblDefualtFav.AutoSize = true;
            lblDefaultFavName.AutoSize = false;
            lblDefaultFavName.AutoEllipsis = true;
            lblDefaultFavName.Size = new Size(gbFavorites.Width - lblDefualtFav.Width - btnOrgStructureToggle.Width - 10, lblDefaultFavName.Size.Height);

            // Keep layout on the left side for RTL support languages 
            if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                lblDefualtFav.Location = new Point(gbOrgConf.Width - lblDefualtFav.Width - 5, lblDefualtFav.Location.Y);
                lblDefaultFavName.Location = new Point(lblDefualtFav.Location.X - lblDefaultFavName.Size.Width, lblDefaultFavName.Location.Y);
            }
            else
            {
                lblDefaultFavName.Location = new Point(lblDefualtFav.Right, lblDefaultFavName.Location.Y);
            }
        }

        /// <summary>
        /// Searches the favorites tree's top-level nodes in order for the given key and, when it is
        /// found, focuses the tree, selects the node and loads it. It returns the node, or null
        /// when the key is "0", does not parse, or is not in the tree.
        /// </summary>
        private TreeNodeCS SelectDefaultFavoriteConference(string strConferenceKey)
        {
            TreeNodeCS tnMatchNode = null;
            decimal decConfKey = decimal.MinValue;

            if (strConferenceKey != "0" && decimal.TryParse(strConferenceKey, out decConfKey))
            {
                foreach (TreeNodeCS tnCurr in trvFavorites.Nodes)
                {
                    if (tnMatchNode != null)
                    {
                        break;
                    }

                    tnMatchNode = FindConferenceInTree(decConfKey, tnCurr);
                }

                if (tnMatchNode != null)
                {
                    trvFavorites.Focus();
                    trvFavorites.SelectedNode = tnMatchNode;
                    trvConfList_KeyUp(trvFavorites, new KeyEventArgs(Keys.Down));
                }
            }

            return tnMatchNode;
        }

        /// <summary>
        /// Walks the subtree children-first, from the last index down, and deletes leaf conference
        /// nodes that carry the delete mark left by DoesConferenceContainsText.
        /// </summary>
        private void RemoveMarkedConferences(TreeNode tnNode)
        {
            if (tnNode != null)
            {
                if (tnNode.Nodes.Count != 0)
                {
                    for (int i = tnNode.Nodes.Count - 1; i > -1; i--)
                    {
                        RemoveMarkedConferences(tnNode.Nodes[i]);
                    }
                }
                else
                {
                    if ((string)tnNode.Tag == "Conference" && tnNode.Name == strDeleteNodeMark)
                    {
                        trvConfList.Nodes.Remove(tnNode);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the first conference to show, in priority order: the given key, tried only when
        /// that conference has schedule rows and searched in trvConfList; the stored default
        /// favorite in trvFavorites; the first conference in trvFavorites; and otherwise the top
        /// node of trvConfList. The chosen node is focused, selected and loaded through the
        /// synthetic Down key. A default favorite found in step two has already been loaded by
        /// SelectDefaultFavoriteConference and is loaded again here.
        /// </summary>
        private void SelectMostRelevantConference(decimal decConferenceKey)
        {
            TreeNodeCS tnMatchNode = null;
            TreeView trvMatch = trvConfList;

            UserPreferenceContainer upPrefs = UserPreferenceContainer.getInstance(UserContext.getInstance().userID);
            decimal decDefFavConf = decimal.MinValue;

            if (decConferenceKey != decimal.MinValue &&
                dsConference.CONFERENCE.FindByCONFERENCE_KEY(decConferenceKey).GetCONFERENCE_SCHEDULERows().Length > 0)
            {
                if (trvConfList.Nodes.Count > 0 && trvConfList.TopNode != null)
                {
                    tnMatchNode = FindConferenceInTree(decConferenceKey, (TreeNodeCS)trvConfList.TopNode);
                }
            }

            if (tnMatchNode == null &&
                upPrefs.DefaultFavoriteConference != "0" &&
                decimal.TryParse(upPrefs.DefaultFavoriteConference, out decDefFavConf))
            {
                tnMatchNode = SelectDefaultFavoriteConference(upPrefs.DefaultFavoriteConference);
                trvMatch = trvFavorites;
            }

            if (tnMatchNode == null && trvFavorites.Nodes.Count > 0)
            {
                tnMatchNode = FindFirstConferenceInTree((TreeNodeCS)trvFavorites.Nodes[0]);
                trvMatch = trvFavorites;
            }

            if (tnMatchNode != null)
            {
                trvMatch.Focus();
                trvMatch.SelectedNode = tnMatchNode;
                trvConfList_KeyUp(trvMatch, new KeyEventArgs(Keys.Down));    
            }
            else
            {
                if (trvConfList.TopNode != null)
                {
                    trvConfList.Focus();
                    trvConfList.SelectedNode = trvConfList.TopNode;
                    trvConfList_KeyUp(trvConfList, new KeyEventArgs(Keys.Down));    
                }
            }
        }

        /// <summary>
        /// Depth-first search for a conference node with the given key, returning the first match
        /// in display order or null. Each child is compared before the search descends into it, and
        /// the loop stops at the first hit. Conference nodes have no children, so descending into
        /// one returns null.
        /// </summary>
        private TreeNodeCS FindConferenceInTree(decimal decConferenceKey, TreeNodeCS tnNode)
        {
            TreeNodeCS tnMatch = null;
            if (tnNode != null)
            {
                if ((string)tnNode.Tag == "Conference" && ((decimal)tnNode.NodeValue).Equals(decConferenceKey))
                {
                    tnMatch = tnNode;
                }
                else
                {
                    foreach (TreeNodeCS tnNodeCurr in tnNode.Nodes)
                    {
                        if ((string)tnNodeCurr.Tag == "Conference" && ((decimal)tnNodeCurr.NodeValue).Equals(decConferenceKey))
                        {
                            tnMatch = tnNodeCurr;
                            break;
                        }
                        else
                        {
                            tnMatch = FindConferenceInTree(decConferenceKey, tnNodeCurr);
                            if (tnMatch != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return tnMatch;
        }

        /// <summary>
        /// Returns the first conference node in pre-order under tnNode, tnNode itself included, or
        /// null when the subtree holds only organizations.
        /// </summary>
        private TreeNodeCS FindFirstConferenceInTree(TreeNodeCS tnNode)
        {
            TreeNodeCS tnMatch = null;
            if (tnNode != null)
            {
                if ((string)tnNode.Tag == "Conference")
                {
                    tnMatch = tnNode;
                }
                else
                {
                    foreach (TreeNodeCS tnNodeCurr in tnNode.Nodes)
                    {
                        if ((string)tnNodeCurr.Tag == "Conference")
                        {
                            tnMatch = tnNodeCurr;
                            break;
                        }
                        else
                        {
                            tnMatch = FindFirstConferenceInTree(tnNodeCurr);
                            if (tnMatch != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return tnMatch;
        }


        #endregion
        
        
    }
}
