/*
 * Dialog control for naming a worklist layout and saving it as a personal "My View" or as a group
 * view. Group views are keyed by modality schedule group when one is given, and by the current
 * role group otherwise. Each constructor loads the existing view keys that BtnSaveClick uses to
 * reject duplicate names, compared case-insensitively. The first constructor is for saving a new
 * view. The second is for renaming one: it sets _renameView, so Save only validates the name and
 * closes without persisting anything. On success the parent Form closes with DialogResult.OK, and
 * LayoutName, IsGroupView and IsDefaultView hold the outcome.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.MyViews;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.Lib.LogWriter;
using log4net;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Logging;

namespace Velneto.LandeTor.r2Common.Controls.MyViews
{
    /// <summary>
    /// Summary description for MyViewMaintainer.
    /// </summary>
    public class MyViewMaintainer : MirroredUserControl
    {
        /// <summary>
        /// Supplies the serialized layout bytes that both save methods store.
        /// </summary>
        private readonly IMyViewManagedItem _managedItem;
        private readonly string[] _workListViewKeys;                // keys of the available "My Views" WL views
        private readonly string[] _workListGroupViewKeys;           // keys of the available Modality Schedule: FO/SO/ES views
        /// <summary>
        /// Set only by the renaming constructor; while true, BtnSaveClick checks for duplicates and
        /// closes but calls neither save method.
        /// </summary>
        private readonly bool _renameView;
        private readonly string _worklistName;
        /// <summary>
        /// One logger shared by all instances; each debug call is guarded by IsDebugEnabled, so the
        /// format strings are built only when debug logging is on.
        /// </summary>
        public static readonly ILog myViewMaintainerLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("r2ui.MyViewMaintainer");

        /// <summary>
        /// 
        /// </summary>
        /// <param name="worklistName">View Worklist Name</param>
        /// <param name="managedItem">Managed Item</param>
        /// <param name="ModalityScheduleGroup">Modality Schedule group for ROLEG_MODGR</param>
        public MyViewMaintainer(string worklistName, IMyViewManagedItem managedItem, string ModalityScheduleGroup)
        {
            // New-view constructor: it sets up the controls, records the worklist and item, and
            // loads both key lists so either My or Group save can be checked.
            if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Enter method: {0}. Worklist name: {1},  modality schedule group key: {2}", "MyViewMaintainer", worklistName, ModalityScheduleGroup));
            //color Profiling
            Logger.Log(101053, "Loading Started:" + DateTime.Now.TimeOfDay.ToString());
            // Must run first; every control used below is created here.
            InitializeComponent();
            _worklistName = worklistName;
            _managedItem = managedItem;
            txtMyViewName.TextChanged += new EventHandler(TxtMyViewNameTextChanged);
            // Called directly to set the initial Save state; the box is empty, so Save starts
            // disabled.
            TxtMyViewNameTextChanged(null, null);
            txtMyViewName.TabIndex = 0;

            ModalityScheduleGroupKey = ModalityScheduleGroup;
            // Default and Always Show stay disabled until "Save as Group View" is checked; see
            // ChkboxSaveForGroupCheckedChanged.
            chkBoxDefault.Enabled = false;
            chkBoxAlwaysShow.Enabled = false;
            // With LayoutName empty, any non-empty name enables Save.
            LayoutName = string.Empty;
            decimal thisPersonKey = UserContext.getInstance().userPersonKey;
            // A modality schedule group takes precedence over the role group; with neither, both
            // key arrays stay null and BtnSaveClick skips the duplicate check.
            if (!string.IsNullOrEmpty(ModalityScheduleGroup))
            {
                if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("My + group view by: Modality schedule group key: {0}", ModalityScheduleGroup));
                _workListViewKeys = UserPreferenceContainer.getInstance().getWorkListViewsBasedOnModSchedGroup(thisPersonKey, worklistName, ModalityScheduleGroup);
                // decimal.Parse throws FormatException if the group key is not numeric.
                _workListGroupViewKeys = UserPreferenceContainer.getInstance().getWorkListModalityScheduleGroup(decimal.Parse(ModalityScheduleGroup), worklistName);
            }
            else if (RoleGroupManager.Instance.RoleGroupKey != null)
            {
                if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("My + group view by: Role key: {0}", RoleGroupManager.Instance.RoleGroupKey));
                _workListViewKeys = UserPreferenceContainer.getInstance().getWorkListViews(thisPersonKey, worklistName);
                _workListGroupViewKeys = UserPreferenceContainer.getInstance().getWorkListGroupViews(decimal.Parse(RoleGroupManager.Instance.RoleGroupKey), worklistName);
            }
            else
            {
                _workListViewKeys = null;
                _workListGroupViewKeys = null;
            }
            //color Profiling
            Logger.Log(101053, "Loading Finished:" + DateTime.Now.TimeOfDay.ToString());
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="worklistName">Worklist name</param>
        /// <param name="aGrid">Managed item</param>
        /// <param name="aViewName">Maintain View name</param>
        /// <param name="bIsGroupView">When true Is group view</param>
        /// <param name="modSchedGroup">Modality Schedule group</param>
        public MyViewMaintainer(string worklistName, IMyViewManagedItem aGrid, string aViewName, bool bIsGroupView, string modSchedGroup = null)
        {
            // Rename constructor: the view kind is fixed by bIsGroupView, and only the key list
            // for that kind is loaded.
            if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Enter method: {0}. Worklist name: {1}, View name: {2}, Is Group view: {3}, modality schedule group key: {4}", "MyViewMaintainer", worklistName, aViewName, bIsGroupView.ToString(), modSchedGroup));
            //color Profiling
            Logger.Log(101053, "Loading Started:" + DateTime.Now.TimeOfDay.ToString());
            InitializeComponent();
            _worklistName = worklistName;
            _managedItem = aGrid;
            // Setting Text fires TextChanged through the InitializeComponent wiring before
            // LayoutName is assigned, so Save may be enabled briefly; the lines below reset it.
            txtMyViewName.Text = aViewName;
            // Text and LayoutName now match, so Save stays disabled until the name actually
            // changes.
            LayoutName = aViewName;

            //BR25054, The Save As Group view only used in My configuration.
            chkboxSaveForGroup.Enabled = false;
            // The checkbox is locked, so its checked state only mirrors bIsGroupView; the user
            // cannot switch between My and Group.
            chkboxSaveForGroup.Checked = false;
            if (bIsGroupView)
            {
                if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug("This View is a Group View");
                chkboxSaveForGroup.Checked = true;
            }
            else
            {
                if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug("This View is a My View");
            }

            // Undoes any enabling caused by the Text assignment above.
            btnSave.Enabled = false;
            //This is used for rename the group view
            _renameView = true;

            txtMyViewName.TextChanged += new EventHandler(TxtMyViewNameTextChanged);
            // Recomputes the Save state now that Text equals LayoutName, which leaves it disabled.
            TxtMyViewNameTextChanged(null, null);
            txtMyViewName.TabIndex = 0;

            ModalityScheduleGroupKey = modSchedGroup;
            chkBoxDefault.Enabled = false;
            chkBoxAlwaysShow.Enabled = false;
            decimal thisPersonKey = UserContext.getInstance().userPersonKey;
            // Only the key array for this view's kind is filled; the other stays null, which is
            // consistent because the locked checkbox always selects the filled one in
            // BtnSaveClick.
            if (!bIsGroupView)
            {
                if (!string.IsNullOrEmpty(modSchedGroup))
                {
                    if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("My view based on: Modality schedule group key: {0}", modSchedGroup));
                    _workListViewKeys = UserPreferenceContainer.getInstance().getWorkListViewsBasedOnModSchedGroup(thisPersonKey, worklistName, modSchedGroup);
                }
                else
                {
                    if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug("My view Not based on: Modality schedule group key / WL my views");                    
                    _workListViewKeys = UserPreferenceContainer.getInstance().getWorkListViews(thisPersonKey, worklistName);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(modSchedGroup))
                {
                    if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Group view based on: Modality schedule group key: {0}", modSchedGroup));
                    _workListGroupViewKeys = UserPreferenceContainer.getInstance().getWorkListModalityScheduleGroup(decimal.Parse(modSchedGroup), worklistName);
                }
                else
                {
                    if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Group view based on: Role key: {0}", RoleGroupManager.Instance.RoleGroupKey));
                    _workListGroupViewKeys = UserPreferenceContainer.getInstance().getWorkListGroupViews(decimal.Parse(RoleGroupManager.Instance.RoleGroupKey), worklistName);
                }                
            }
            //color Profiling
            Logger.Log(101053, "Loading Finished:" + DateTime.Now.TimeOfDay.ToString());
        }

        /// <summary>
        /// Empty for a new view, the current name when renaming, and the entered name after a
        /// successful Save.
        /// </summary>
        public string LayoutName { get; set; }
        /// <summary>
        /// IsGroup is true if the view is "My + Group" or "WL Group"
        /// </summary>
        public bool IsGroupView { get; set; }
        /// <summary>
        /// Set true only by SaveCurrentWorklistGroupView when the Default box is checked.
        /// </summary>
        public bool IsDefaultView { get; set; }
        /// <summary>
        /// Property that defines when the WL Layout is based in the Role 
        /// </summary>
        public string ModalityScheduleGroupKey { get; private set; }

        /// <summary>
        /// Validates the name, rejects duplicates, saves unless renaming, then closes the parent
        /// Form with OK; on any rejection the dialog stays open.
        /// </summary>
        private void BtnSaveClick(object sender, EventArgs e)
        {
            Logger.Log(101056);
            bool sendContinue = false;
            // Whitespace-only names are rejected, but the untrimmed text is what is compared and
            // saved.
            if (!String.IsNullOrEmpty(txtMyViewName.Text.Trim()))
            {
                if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Button Save click. Save view with name: {0}", txtMyViewName.Text.Trim()));
                // The group checkbox decides both which key list is checked for duplicates and
                // which save method runs.
                if (!chkboxSaveForGroup.Checked)
                {
                    IsGroupView = false;
                    // this is for checking whether other view with same name exist already          
                    if (_workListViewKeys != null && _workListViewKeys.Length != 0)
                    {
                        foreach (string myViewKey in _workListViewKeys)
                        {
                            string viewName = UserPreferenceContainer.getInstance().getWorkListViewName(myViewKey);
                            // Case-insensitive: "Stat" clashes with an existing "STAT". When
                            // renaming, the view's own name is in the list, so changing only the
                            // case, such as "Stat" to "STAT", is reported as in use.
                            if (txtMyViewName.Text.ToUpper() == viewName.ToUpper())
                            {
                                if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("The my view named: {0} is already in use for modality schedule group: {1}", viewName, ModalityScheduleGroupKey));
                                MessageBoxCS.Show("The view name is already in use.  Please select another name.");
                                // Despite its name, true here means a duplicate was found and the
                                // dialog must stay open.
                                sendContinue = true;
                                break;
                            }
                        }
                    }

                    // New view only; in rename mode the name is just validated.
                    if (!sendContinue && !_renameView)
                    {
                        if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Sending a My view to be saved. My view name: {0}", txtMyViewName.Text));
                        SaveCurrentWorklistView(txtMyViewName.Text, false);
                    }
                }
                else
                {
                    IsGroupView = true;
                    if (_workListGroupViewKeys != null && _workListGroupViewKeys.Length != 0)
                    {
                        foreach (string myViewKey in _workListGroupViewKeys)
                        {
                            string viewName = UserPreferenceContainer.getInstance().getWorkListGroupViewName(myViewKey);
                            // this is for checking whether other view with same name exist already          
                            if (txtMyViewName.Text.ToUpper() == viewName.ToUpper())
                            {
                                if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("The group view named: {0} is already in use for modality schedule group: {1}", viewName, ModalityScheduleGroupKey));
                                MessageBoxCS.Show("The group view name is already in use.  Please select another name.");
                                sendContinue = true;
                                break;
                            }
                        }
                    }

                    if (!sendContinue && !_renameView)
                    {
                        if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Sending a Group view to be saved. Group view name: {0}", txtMyViewName.Text));
                        SaveCurrentWorklistGroupView(txtMyViewName.Text, false);
                    }
                }
                // The parent must be a Form, or this cast throws InvalidCastException.
                if (!sendContinue)
                {
                    LayoutName = txtMyViewName.Text;
                    ((Form)this.Parent).DialogResult = DialogResult.OK;
                    ((Form)this.Parent).Close();
                }
            }
            else
            {
                MessageBoxCS.Show("Please enter a valid name.");
                if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("View name: {0} Not Valid", txtMyViewName.Text));
            }
        }

        /// <summary>
        /// bugzilla#5655
        /// no group wanted when saving the layout
        /// </summary>
        /// <param name="currentLayoutName"></param>
        public void SaveCurrentWorklistView(string currentLayoutName, bool updateThisView)
        {
            // updateThisView true overwrites the view with this name for the current person; false
            // stores a new view tagged with ModalityScheduleGroupKey.
            decimal thisPersonKey = UserContext.getInstance().userPersonKey;
            string fullWorklistName = _worklistName;
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            // The layout is captured at save time, so it reflects the managed item's state when
            // Save is pressed.
            byte[] serData = _managedItem.Serialize();
            if (updateThisView)
            {
                if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Update View Key: {0} Person key:{1}", fullWorklistName, thisPersonKey));
                UserPreferenceContainer.getInstance().updateWorklistView(thisPersonKey, fullWorklistName, currentLayoutName, serData);
            }
            else
            {
                if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Save View Key: {0} Person key:{1}, modality schedule group key: {2}", fullWorklistName, thisPersonKey,ModalityScheduleGroupKey));
                UserPreferenceContainer.getInstance().saveWorklistView(thisPersonKey, fullWorklistName, currentLayoutName, serData, ModalityScheduleGroupKey);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="aCurrentGroupViewKey"></param>
        /// <param name="aNewGroupViewName"></param>
        /// <returns></returns>
        public bool RenameCurrentWorklistGroupView(string aCurrentGroupViewKey, string aNewGroupViewName)
        {
            if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Rename Group view. Current group view key: {0}, New group view name: {1}", aCurrentGroupViewKey, aNewGroupViewName));
            bool retVal = false;
            // Without a role group nothing is attempted and retVal stays false, so the failure
            // message below is shown.
            if (RoleGroupManager.Instance.RoleGroupKey != null)
            {
                decimal roleKey = Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey);
                string fullWorklistName = _worklistName;
                retVal = UserPreferenceContainer.getInstance().renameWorklistViewGroup(roleKey, aNewGroupViewName, aCurrentGroupViewKey);
            }

            // Failure is reported to the user here, so callers only need the returned flag.
            if (!retVal)
            {
                if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug("The view could not be renamed.");
                MessageBoxCS.Show("The group view could not be renamed.");
                return false; 
            }
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="aCurrentViewKey"></param>
        /// <param name="aNewViewName"></param>
        /// <returns></returns>
        public bool RenameCurrentWorklistView(string aCurrentViewKey, string aNewViewName)
        {
            decimal thisPersonKey = UserContext.getInstance().userPersonKey;
            string fullWorklistName = _worklistName;

            if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Rename My view. Current group view key: {0}, New group view name: {1}", aCurrentViewKey, aNewViewName));
            // Unlike the group rename, this needs no role check; it is keyed by the current
            // person.
            bool retVal = UserPreferenceContainer.getInstance().renameWorklistView(thisPersonKey, aNewViewName, aCurrentViewKey);

            if (!retVal)
            {
                if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug("The view could not be renamed.");
                MessageBoxCS.Show("The view could not be renamed.");
                return false; 
            }
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="currentLayoutKey"></param>
        public void SaveCurrentWorklistGroupView(string currentLayoutKey, bool updateThisView)
        {
            // Convert.ToDecimal returns 0 for a null string, so with no role group this key is 0
            // rather than an exception.
            decimal thisRoleKey = Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey);
            string fullWorklistName = _worklistName;
            byte[] serData = _managedItem.Serialize();

            // Update path: the existing group view is overwritten under the modality schedule
            // group if one is set, otherwise under the role; failure is only reported, not
            // returned.
            if (updateThisView)
            {
                if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Updating Group View name: {0}, key: {1}", fullWorklistName, currentLayoutKey));
                bool updatedOK = false;
                if (!String.IsNullOrEmpty(ModalityScheduleGroupKey))
                {
                    if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Update Group view based on: Modality schedule group key: {0}", ModalityScheduleGroupKey));
                    updatedOK = UserPreferenceContainer.getInstance().UpdateGroupView(Convert.ToDecimal(ModalityScheduleGroupKey), fullWorklistName, currentLayoutKey, serData);
                }
                else
                {
                    if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Update Group view based on: Role key: {0}", thisRoleKey));
                    updatedOK = UserPreferenceContainer.getInstance().updateWorklistViewGroup(thisRoleKey, fullWorklistName, currentLayoutKey, serData);
                }
                if(!updatedOK)
                {
                    MessageBoxCS.Show("The group view could not be updated.");
                }
            }
            else
            {
                if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Saving Group View name: {0}, key: {1}", fullWorklistName, currentLayoutKey));
                // The new group view is stored with the Always Show flag, then looked up again by
                // name to get its key for the default handling below.
                UserPreferenceContainer.getInstance().saveWorklistViewGroup(thisRoleKey, ModalityScheduleGroupKey, fullWorklistName, currentLayoutKey, chkBoxAlwaysShow.Checked, serData);
                string[] currentViewKeyArray = UserPreferenceContainer.getInstance().getWorkListGroupViewByLayoutName(thisRoleKey,
                                                                                        fullWorklistName,
                                                                                        currentLayoutKey, 
                                                                                        ModalityScheduleGroupKey);
                // Checking Default also forces Always Show on (see ChkBoxDefaultCheckedChanged).
                if (chkBoxDefault.Checked)
                {

                    string oldDefaultViewKey;
                    if (!string.IsNullOrEmpty(ModalityScheduleGroupKey))
                    {
                        if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Get default group view by: Modality schedule group key: {0}", ModalityScheduleGroupKey));
                        oldDefaultViewKey = UserPreferenceContainer.getInstance().getDefaultGroupView(Convert.ToDecimal(ModalityScheduleGroupKey), fullWorklistName);
                    }
                    else 
                    {
                        if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Get default group view by: Role key: {0}", thisRoleKey));
                         oldDefaultViewKey = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(thisRoleKey, fullWorklistName);
                    }
                    // The previous default is cleared before the new view is marked, and only when
                    // one was found for this group or role.
                    if (oldDefaultViewKey != null)
                    {
                        if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Remove default Group View Key: {0}", oldDefaultViewKey));
                        UserPreferenceContainer.getInstance().removeDefaultWorklistGroup(oldDefaultViewKey);
                    }
                    if (currentViewKeyArray != null && currentViewKeyArray.Length != 0)
                    {
                        // Only the first key returned for the layout name is made the default.
                        UserPreferenceContainer.getInstance().setWorkListGroupAsDefault(Convert.ToString(currentViewKeyArray[0]));
                        if (myViewMaintainerLogger.IsDebugEnabled) myViewMaintainerLogger.Debug(string.Format("Set default Group View Key to key: {0}", Convert.ToString(currentViewKeyArray[0])));
                    }
                    // Set even if no key was found, so it records what was requested, not what was
                    // stored.
                    IsDefaultView = true;
                }
            }
        }

        /// <summary>
        /// Closes without setting DialogResult, so a form shown with ShowDialog reports Cancel.
        /// </summary>
        private void BtnCloseClick(object sender, EventArgs e)
        {
            Logger.Log(101055);
            ((Form)this.Parent).Close();
        }

        private void TxtMyViewNameKeyDown(object sender, KeyEventArgs e)
        {
            Logger.Log(101058);
            // Enter calls the save handler directly, whatever btnSave.Enabled is; BtnSaveClick
            // still does its own name checks. Escape cancels like the Cancel button.
            if (e.KeyCode == Keys.Return && txtMyViewName.Text!= string.Empty)
                BtnSaveClick(null, null);
            else if (e.KeyCode == Keys.Escape)
                BtnCloseClick(null, null);
        }

        /// <summary>
        /// Escape on the control itself closes the parent, but through this path the cancel log
        /// entry is not written.
        /// </summary>
        private void MyViewMaintainerKeyDown(object sender, KeyEventArgs e)
        {
            Logger.Log(101057);
            if (e.KeyCode == Keys.Escape)
            {
                ((Form)this.Parent).Close();
            }
        }

        /// <summary>
        /// Save is enabled only for a non-empty name (the designer caps it at 24 characters) that
        /// differs case-sensitively from LayoutName.
        /// </summary>
        private void TxtMyViewNameTextChanged(object sender, EventArgs e)
        {
            if (txtMyViewName.Text.Length != 0 && !txtMyViewName.Text.Equals(LayoutName))
                btnSave.Enabled = true;
            else
                btnSave.Enabled = false;
        }

        /// <summary>
        /// Unchecking also clears Default and Always Show, so those flags can only reach a group
        /// save.
        /// </summary>
        private void ChkboxSaveForGroupCheckedChanged(object sender, EventArgs e)
        {
            if (chkboxSaveForGroup.Checked)
            {
                chkBoxDefault.Enabled = true;
                chkBoxAlwaysShow.Enabled = true;
            }
            else
            {
                chkBoxDefault.Checked = false;
                chkBoxDefault.Enabled = false;
                chkBoxAlwaysShow.Checked = false;
                chkBoxAlwaysShow.Enabled = false;
            }
        }

        /// <summary>
        /// A default group view always has Always Show checked, and the box stays locked until
        /// Default is unchecked.
        /// </summary>
        private void ChkBoxDefaultCheckedChanged(object sender, EventArgs e)
        {
            if (chkBoxDefault.Checked)
            {
                chkBoxAlwaysShow.Enabled = false;
                chkBoxAlwaysShow.Checked = true;
            }
            else
            {
                chkBoxAlwaysShow.Enabled = true;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Logger.Log(101051);
            // components stays null unless designer components are added, so this branch is
            // normally skipped.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtMyViewName = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btn_Close = new System.Windows.Forms.Button();
            this.chkboxSaveForGroup = new System.Windows.Forms.CheckBox();
            this.chkBoxDefault = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.chkBoxAlwaysShow = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtMyViewName
            // 
            this.txtMyViewName.Location = new System.Drawing.Point(3, 19);
            this.txtMyViewName.MaxLength = 24;
            this.txtMyViewName.Name = "txtMyViewName";
            this.txtMyViewName.Size = new System.Drawing.Size(188, 20);
            this.txtMyViewName.TabIndex = 0;
            this.txtMyViewName.TextChanged += new System.EventHandler(this.TxtMyViewNameTextChanged);
            this.txtMyViewName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtMyViewNameKeyDown);
            // 
            // btnSave
            // 
            this.btnSave.AccessibleName = "UI.Misc.MyViews.MyViews";
            this.btnSave.Location = new System.Drawing.Point(74, 3);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(55, 24);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.BtnSaveClick);
            // 
            // label1
            // 
            this.label1.AccessibleName = "UI.Misc.MyViews.GroupViews";
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.label1.Size = new System.Drawing.Size(88, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "Name";
            // 
            // btn_Close
            // 
            this.btn_Close.AccessibleName = "UI.Misc.MyViews.MyViews";
            this.btn_Close.Location = new System.Drawing.Point(135, 3);
            this.btn_Close.Name = "btn_Close";
            this.btn_Close.Size = new System.Drawing.Size(56, 24);
            this.btn_Close.TabIndex = 1;
            this.btn_Close.Text = "Cancel";
            this.btn_Close.UseVisualStyleBackColor = true;
            this.btn_Close.Click += new System.EventHandler(this.BtnCloseClick);
            // 
            // chkboxSaveForGroup
            // 
            this.chkboxSaveForGroup.AccessibleName = "UI.Misc.MyViews.GroupViews";
            this.chkboxSaveForGroup.Location = new System.Drawing.Point(6, 45);
            this.chkboxSaveForGroup.Name = "chkboxSaveForGroup";
            this.chkboxSaveForGroup.Size = new System.Drawing.Size(168, 17);
            this.chkboxSaveForGroup.TabIndex = 1;
            this.chkboxSaveForGroup.Text = "Save as Group View";
            this.chkboxSaveForGroup.UseVisualStyleBackColor = true;
            this.chkboxSaveForGroup.CheckedChanged += new System.EventHandler(this.ChkboxSaveForGroupCheckedChanged);
            // 
            // chkBoxDefault
            // 
            this.chkBoxDefault.AccessibleName = "UI.Misc.MyViews.SetAsDefault";
            this.chkBoxDefault.Location = new System.Drawing.Point(6, 62);
            this.chkBoxDefault.Name = "chkBoxDefault";
            this.chkBoxDefault.Size = new System.Drawing.Size(168, 17);
            this.chkBoxDefault.TabIndex = 2;
            this.chkBoxDefault.Text = "Default for Group";
            this.chkBoxDefault.UseVisualStyleBackColor = true;
            this.chkBoxDefault.CheckedChanged += new System.EventHandler(this.ChkBoxDefaultCheckedChanged);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btn_Close);
            this.flowLayoutPanel1.Controls.Add(this.btnSave);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 97);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(194, 30);
            this.flowLayoutPanel1.TabIndex = 2;
            // 
            // chkBoxAlwaysShow
            // 
            this.chkBoxAlwaysShow.AccessibleName = "UI.Misc.MyViews.GroupViews";
            this.chkBoxAlwaysShow.Location = new System.Drawing.Point(6, 79);
            this.chkBoxAlwaysShow.Name = "chkBoxAlwaysShow";
            this.chkBoxAlwaysShow.Size = new System.Drawing.Size(168, 17);
            this.chkBoxAlwaysShow.TabIndex = 3;
            this.chkBoxAlwaysShow.Text = "Always Show";
            this.chkBoxAlwaysShow.UseVisualStyleBackColor = true;
            // 
            // MyViewMaintainer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.chkBoxAlwaysShow);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkboxSaveForGroup);
            this.Controls.Add(this.chkBoxDefault);
            this.Controls.Add(this.txtMyViewName);
            this.Name = "MyViewMaintainer";
            this.Size = new System.Drawing.Size(194, 127);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MyViewMaintainerKeyDown);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Designer container; Dispose frees it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkboxSaveForGroup;
        private System.Windows.Forms.CheckBox chkBoxDefault;
        public System.Windows.Forms.Button btn_Close;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.TextBox txtMyViewName;
        private System.Windows.Forms.CheckBox chkBoxAlwaysShow;
    }
}
