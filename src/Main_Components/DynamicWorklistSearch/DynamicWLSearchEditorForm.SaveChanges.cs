/*
 * Builds the pick lists for a dynamic worklist search editor, checks its input fields and saves a
 * worklist definition into two lookup datasets. Navigation bars and per-user personal and group
 * categories are read from lookup data into sorted dictionaries, which are then bound to combo
 * boxes. loadCategoriesLst fills dicPersonalCategories and dicGroupCategories, and
 * updateCategoryComboBox binds one of them, so the fill must come before the bind. When saving,
 * the editor's fields go into a DYNAMIC_WORKLIST_CONFIG row and a linked WORKLIST_SPEC row, each
 * pushed to the data store and reloaded, and then the form is reloaded. Two helpers record the
 * expanded state of top-level tree nodes by NodeValue and reapply it after the trees are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using r2DynamicSearch;

namespace Velneto.LandeTor.UI.Main_Components.DynamicWorklistSearch
{
    public partial class DynamicWLSearchEditorForm : RISForm
    {
        #region Members

        #endregion


        /// <summary>
        /// Maps each navigation bar allowed in dynamic search to a display name and binds the
        /// result to the navigation bar combo, sorted by name and with nothing selected. The linked
        /// screen's SCREEN_NAME is used when a screen is found, and NAV_BAR_NAME otherwise.
        /// </summary>
        private void loadSelectNavBar()

        {

            if (Logger.IsDebugEnabled)

                Logger.Debug("LoadSelectNavBar start.");

            // The empty instance only supplies DataSetName for the lookup call, and it is replaced
            // by whatever getLookupTable returns.
            GuiScreenDetail dsGUIScreen = new GuiScreenDetail();



            dsGUIScreen = RISDataStore.getInstance().getLookupTable(dsGUIScreen.DataSetName) as GuiScreenDetail;

            Dictionary<decimal, string> dicNavigationBarIDsNames = new Dictionary<decimal, string>();

            foreach (GuiScreenDetail.GUI_NAV_BARRow navigationBarRow in dsGUIScreen.GUI_NAV_BAR)
            {
                // The null test must come before the typed ALLOW_IN_DYNAMIC_SEARCH accessor,
                // because typed dataset accessors throw on DBNull. The ContainsKey guard keeps the
                // first row for each GUI_NAV_BAR_KEY, so Add never sees a duplicate key.
                if (!(navigationBarRow.IsALLOW_IN_DYNAMIC_SEARCHNull())
                    && navigationBarRow.ALLOW_IN_DYNAMIC_SEARCH == "Y"
                    && !dicNavigationBarIDsNames.ContainsKey(navigationBarRow.GUI_NAV_BAR_KEY))
                {
                    // Formatting the column object gives its name, so a screen key of 12 yields
                    // the filter "GUI_SCREEN_KEY = 12" and at most the matching screen rows.
                    GuiScreenDetail.GUI_SCREENRow[] dr = (GuiScreenDetail.GUI_SCREENRow[])dsGUIScreen.GUI_SCREEN.Select
                        (string.Format("{0} = {1}", dsGUIScreen.GUI_SCREEN.GUI_SCREEN_KEYColumn, navigationBarRow.GUI_SCREEN_KEY));

                    // No matching screen row means the bar's own NAV_BAR_NAME is shown instead of
                    // a screen name.
                    if (dr.Length != 0)
                    {
                        dicNavigationBarIDsNames.Add(navigationBarRow.GUI_NAV_BAR_KEY, dr[0].SCREEN_NAME);

                    }

                    else

                    {

                        dicNavigationBarIDsNames.Add(navigationBarRow.GUI_NAV_BAR_KEY, navigationBarRow.NAV_BAR_NAME);

                    }
                }
            }


            // The sorted pairs are copied into a new dictionary in name order, and the combo lists
            // them in that insertion order.
            dicNavigationBarIDsNames = dicNavigationBarIDsNames.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

            // A BindingSource over a dictionary exposes KeyValuePair items, so DisplayMember
            // "Value" shows the name and ValueMember "Key" yields the decimal key that
            // saveDSChanges later unboxes.
            BindingSource csNavigationBarIDsNames = new BindingSource();
            csNavigationBarIDsNames.DataSource = dicNavigationBarIDsNames;

            if (dicNavigationBarIDsNames.Count() > 0)
            {
                comboBoxSelectNavigationBar.DataSource = csNavigationBarIDsNames;
                comboBoxSelectNavigationBar.DisplayMember = "Value";
                comboBoxSelectNavigationBar.ValueMember = "Key";
            }

            else

            {
                // DataSource is cleared before Items.Clear because WinForms refuses to change
                // Items while a DataSource is set.
                comboBoxSelectNavigationBar.DataSource = null;
                comboBoxSelectNavigationBar.Items.Clear();
            }

            // Leaving the index at -1 keeps the combo text empty, which isFieldsValid reports as
            // "Select Navigation Bar for results" until the user picks one.
            comboBoxSelectNavigationBar.SelectedIndex = -1;

            if (Logger.IsDebugEnabled)
                Logger.Debug("LoadSelectNavBar end.");

        }

        /// <summary>
        /// Collects distinct category names from the current user's active config rows in two
        /// passes: type 'P' into dicPersonalCategories and type 'G' into dicGroupCategories. Each
        /// dictionary gets NONE_OPTION and is then re-sorted. Entries already present are kept and
        /// only new names are added, so repeated calls accumulate.
        /// </summary>
        private void loadCategoriesLst()

        {

            if (Logger.IsDebugEnabled)

                Logger.Debug("LoadCategoriesLst start.");

            DataColumn dcCategoryWLType = dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn;

            // With mCurrentUser 7 this gives "ACTIVE = 'Y' and CATEGORY is not NULL and
            // WORKLIST_TYPE='P' and OWNER_PERSON_KEY = 7". The user key goes in unquoted, so it is
            // compared as a number.
            string rowFilterPreson = string.Format("{0} = 'Y' and {1} is not NULL and {2}='P' and {3} = {4}",
                                    dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.ACTIVEColumn.ColumnName,
                                    dcCategoryWLType.ColumnName,
                                    dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WORKLIST_TYPEColumn.ColumnName,
                                    dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.OWNER_PERSON_KEYColumn.ColumnName,
                                    mCurrentUser);

            // RowFilter is set on the table's shared DefaultView, so other users of that view see
            // the filter. It is left holding the group filter when the method ends.
            dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.RowFilter = rowFilterPreson;

            if (Logger.IsDebugEnabled)

                Logger.Debug("Filter worklists that have personal category. filter statement: " + rowFilterPreson + ".");

            // Key and value are always the same string in these dictionaries, so ContainsValue
            // here acts as a key check and keeps Add from throwing.
            if (!dicPersonalCategories.ContainsValue(NONE_OPTION))
            {
                dicPersonalCategories.Add(NONE_OPTION, NONE_OPTION);
            }

            foreach (DataRowView row in dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView)
            {
                String sCat = row[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName].ToString();

                // "is not NULL" still lets empty strings through, and the empty-string test drops
                // them. ContainsValue turns two worklists in category "Urgent" into one entry.
                if (row[dcCategoryWLType.ColumnName].ToString() != string.Empty &&
                    !dicPersonalCategories.ContainsValue(sCat))
                {
                    dicPersonalCategories.Add(sCat, sCat);

                    if (Logger.IsDebugEnabled)

                        Logger.Debug("Add to list personal category: " + sCat + ".");
                }
            }

            // NONE_OPTION is sorted by its text along with the real categories rather than being
            // kept first.
            dicPersonalCategories = dicPersonalCategories.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);


            dcCategoryWLType = dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn;

            // Same filter for group worklists. It still requires OWNER_PERSON_KEY to equal the
            // current user, so only group worklists this user owns supply group categories.
            string rowFilter = string.Format("{0} = 'Y' and {1} is not NULL and {2}='G' and {3} = {4}",
                                    dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.ACTIVEColumn.ColumnName,
                                    dcCategoryWLType.ColumnName,
                                    dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WORKLIST_TYPEColumn.ColumnName,
                                    dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.OWNER_PERSON_KEYColumn.ColumnName,
                                    mCurrentUser);

            dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.RowFilter = rowFilter;

            if (Logger.IsDebugEnabled)

                Logger.Debug("Filter worklists that have group category. filter statement: " + rowFilter + ".");

            if (!dicGroupCategories.ContainsValue(NONE_OPTION))
            {
                dicGroupCategories.Add(NONE_OPTION, NONE_OPTION);
            }

            foreach (DataRowView row in dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView)
            {
                String sCat = row[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName].ToString();

                if (row[dcCategoryWLType.ColumnName].ToString() != string.Empty &&
                    !dicGroupCategories.ContainsValue(sCat))
                {
                    dicGroupCategories.Add(sCat, sCat);

                    if (Logger.IsDebugEnabled)

                        Logger.Debug("Add to list group category: " + sCat + ".");
                }
            }

            dicGroupCategories = dicGroupCategories.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

            if (Logger.IsDebugEnabled)

                Logger.Debug("LoadCategoriesLst end.");

        }

        /// <summary>
        /// Binds the category combo to the group dictionary when worklistType is exactly "G", and
        /// to the personal dictionary for any other value, including null. ResetText clears any
        /// typed text first, and the combo ends with no selected item.
        /// </summary>
        private void updateCategoryComboBox(string worklistType)

        {

            if (Logger.IsDebugEnabled)

                Logger.Debug("UpdateCategoryComboBox start.");

            comboBoxCategory.ResetText();

            if (worklistType == "G")
            {
                // A new BindingSource is built on every call because loadCategoriesLst replaces
                // the dictionary objects when it re-sorts them, and an older binding would still
                // point at the replaced instance.
                BindingSource csGroupCategories = new BindingSource();
                csGroupCategories.DataSource = dicGroupCategories;

                if (dicGroupCategories.Count() > 0)
                {
                    comboBoxCategory.DataSource = csGroupCategories;
                    comboBoxCategory.DisplayMember = "Value";
                    comboBoxCategory.ValueMember = "Key";

                    if (Logger.IsDebugEnabled)

                        Logger.Debug("Bind comboBox to Group dictionary.");
                }
                else
                {
                    // Unbinding before Items.Clear avoids the WinForms error for changing the
                    // items of a bound combo.
                    comboBoxCategory.DataSource = null;
                    comboBoxCategory.Items.Clear();

                    if (Logger.IsDebugEnabled)

                        Logger.Debug("Group dictionary is empty - clear all category comboBox.");
                }

                if (Logger.IsDebugEnabled)

                    Logger.Debug("Bind comboBox to Group dictionary.");
            }
            else
            {
                BindingSource csPersonalCategories = new BindingSource();
                csPersonalCategories.DataSource = dicPersonalCategories;

                if (dicPersonalCategories.Count() > 0)
                {
                    comboBoxCategory.DataSource = csPersonalCategories;
                    comboBoxCategory.DisplayMember = "Value";
                    comboBoxCategory.ValueMember = "Key";

                    if (Logger.IsDebugEnabled)

                        Logger.Debug("Bind comboBox to Personal dictionary.");
                }
                else
                {
                    comboBoxCategory.DataSource = null;
                    comboBoxCategory.Items.Clear();

                    if (Logger.IsDebugEnabled)

                        Logger.Debug("Group dictionary is empty - clear all category comboBox.");
                }
            }

            // With no item selected the combo text is empty, so saveDSChanges treats it like
            // NONE_OPTION: a new row gets no CATEGORY and an edited row has CATEGORY set to null.
            comboBoxCategory.SelectedItem = null;


            if (Logger.IsDebugEnabled)

                Logger.Debug("UpdateCategoryComboBox end.");
        }

        /// <summary>
        /// Runs the reset delegate stored in controlDefaults for each direct child whose exact
        /// runtime type is a key there. Nested children are not visited, and a subclass of a
        /// registered type is skipped because the lookup uses the exact Type.
        /// </summary>
        private void clearControls(Control.ControlCollection controls)

        {

            if (Logger.IsDebugEnabled)

                Logger.Debug("ClearControls start.");

            foreach (Control c in controls)
            {
                if (controlDefaults.ContainsKey(c.GetType()))
                {
                    controlDefaults[c.GetType()](c);
                }
            }

            if (Logger.IsDebugEnabled)

                Logger.Debug("ClearControls end.");
        }

        /// <summary>
        /// Turns off all eight create, edit, open and delete buttons for both group and personal
        /// searches.
        /// </summary>
        private void disableAllWLSearchBtns()

        {
            btnNewGroup.Enabled = false;
            btnEditGroup.Enabled = false;
            btnOpenGroup.Enabled = false;
            btnDeleteGroup.Enabled = false;

            btnNewPersonal.Enabled = false;
            btnEditPersonal.Enabled = false;
            btnOpenPersonal.Enabled = false;
            btnDeletePersonal.Enabled = false;
        }

        /// <summary>
        /// Records IsExpanded for each top-level node that has children, keyed by
        /// NodeValue.ToString(), so the tree can be rebuilt and its layout restored. Every
        /// top-level node must be a TreeNodeCS or the cast throws, and two nodes whose values give
        /// the same string make Add throw.
        /// </summary>
        private Dictionary<string, bool> saveTreeState(TreeView tree)

        {

            if (Logger.IsDebugEnabled)

                Logger.Debug("SaveTreeState start.");

            Dictionary<string, bool> treeState = new Dictionary<string, bool>();

            for (int i = 0; i < tree.Nodes.Count; i++)
            {
                TreeNodeCS originalNode = (TreeNodeCS)tree.Nodes[i];

                if (originalNode.Nodes.Count > 0)
                {
                    treeState.Add(originalNode.NodeValue.ToString(), originalNode.IsExpanded);
                }
            }

            if (Logger.IsDebugEnabled)

                Logger.Debug("SaveTreeState end.");

            return treeState;
        }

        /// <summary>
        /// Reapplies the saved state by matching NodeValue strings, so it works even when the
        /// rebuilt tree holds new node objects. Nodes with no saved entry, such as a new group,
        /// keep their current state, and only top-level nodes are touched.
        /// </summary>
        private void restoreTreeState(TreeView tree, Dictionary<string, bool> treeState)

        {
            if (Logger.IsDebugEnabled)

                Logger.Debug("RestoreTreeState start.");

            for (int i = 0; i < tree.Nodes.Count; i++)
            {
                TreeNodeCS originalNode = (TreeNodeCS)tree.Nodes[i];
                if (treeState.ContainsKey(originalNode.NodeValue.ToString()))
                {
                    if (treeState[originalNode.NodeValue.ToString()])
                        originalNode.Expand();
                    else
                        originalNode.Collapse();
                }
            }

            if (Logger.IsDebugEnabled)

                Logger.Debug("RestoreTreeState end.");

        }

        /// <summary>
        /// Runs every check rather than stopping at the first failure, collects the translated
        /// messages into one text and shows them in a single message box. Empty fields also get an
        /// errorProvider icon. The name-pattern failure adds only a message, with no icon.
        /// </summary>
        private bool isFieldsValid()

        {
            var isValid = true;

            var sErrorMessage = string.Empty;

            // The empty-name and bad-pattern checks are exclusive, so the pattern is only tested
            // on a name that is not blank.
            if (txtBoxTabDisplayName.Text.IsNullEmptyOrSpaces())
            {
                sErrorMessage = GUIIntercept.ApplyTranslation("Fill name field") + " \n";

                this.errorProvider.SetError(this.txtBoxTabDisplayName, GUIIntercept.ApplyTranslation("Fill name field"));

                if (Logger.IsDebugEnabled)

                    Logger.Debug("Field txtBoxTabDisplayName empty.");

                isValid = false;
            }
            else if (!CheckIftxtBoxTabDisplayNameValid())
            {
                sErrorMessage += GUIIntercept.ApplyTranslation("Name must begin with a letter and can only contain letters and numbers") + "  \n";

                if (Logger.IsDebugEnabled)

                    Logger.Debug("Name must begin with a letter and can only contain letters and numbers.");

                isValid = false;
            }

            // Empty text is what an unselected combo shows, which keeps saveDSChanges from
            // unboxing a null SelectedValue.
            if (comboBoxSelectWLForResults.Text == string.Empty)
            {
                sErrorMessage += GUIIntercept.ApplyTranslation("Select worklist for results") + " \n";

                this.errorProvider.SetError(this.comboBoxSelectWLForResults, GUIIntercept.ApplyTranslation("Select worklist for results"));

                if (Logger.IsDebugEnabled)

                    Logger.Debug("Field comboBoxSelectWLForResults empty.");

                isValid = false;
            }

            if (comboBoxSelectNavigationBar.Text == string.Empty)
            {
                sErrorMessage += GUIIntercept.ApplyTranslation("Select Navigation Bar for results") + " \n ";

                this.errorProvider.SetError(this.comboBoxSelectNavigationBar, GUIIntercept.ApplyTranslation("Select Navigation Bar for results"));

                if (Logger.IsDebugEnabled)

                    Logger.Debug("Field comboBoxSelectNavigationBar empty.");

                isValid = false;
            }

            if (Logger.IsDebugEnabled)

                Logger.Debug("IsFieldsValid end.");

            // errorProvider is cleared only when every check passes, so icons set in an earlier
            // failed pass stay until the whole form is valid.
            if (isValid)
            {
                errorProvider.Clear();
            }
            else
            {
                MessageBoxCS.Show(this, sErrorMessage, false);
            }

            return isValid;
        }

        /// <summary>
        /// Writes the editor's fields into the config and spec lookup datasets, as a new worklist
        /// when mIsNewWL is set and as an update of mRecentSelectedNode's rows when mIsEdited or
        /// mDynsmicWLDefinitionsChanged is set. It then reloads the form and clears the query tab.
        /// It returns the new config key, else currentNode's value, else an empty string.
        /// </summary>
        private string saveDSChanges(TreeNodeCS currentNode = null)

        {

            if (Logger.IsDebugEnabled)

                Logger.Debug("SaveDSChanges start.");

            // Builds a unique internal name from the display name, for example "Urgent" becomes
            // "Urgent_" followed by the current UTC file time in 100-nanosecond units. The
            // new-worklist path later uses this name to find the config row after reload.
            string sWLName = txtBoxTabDisplayName.Text + "_" + DateTime.Now.ToFileTimeUtc().ToString();
            // The query is serialized here, before the final tabbedControlSearchQuery.Clear()
            // erases it.
            string sSerializedData = tabbedControlSearchQuery.SerializeTab();

            // enable controls
            trvGroupSearch.Enabled = true;
            btnOrgSectionPicker.Enabled = true;
            trvPersonalSearch.Enabled = true;

            string sAutomaticRefresh = chkAutomaticWorklistRefresh.Checked ? "Y" : "N";
            string sShared = chkShared.Checked ? "Y" : "N";
            string sWLType;
            decimal? decOrgKey = null;
            string sCategory = string.Empty;

            // Both the "none" choice and the new-category marker are stored as no category.
            if (comboBoxCategory.Text != NONE_OPTION && comboBoxCategory.Text != NEW_CATEGORY_CLICKED)
            {
                sCategory = comboBoxCategory.Text;
            }

            if (radioBtnGroupChoice.Checked)
            {
                sWLType = "G";
                // The group box Tag must be "G-" followed by a number, for example "G-42" gives
                // org key 42. A non-numeric remainder makes Convert throw FormatException.
                decOrgKey = Convert.ToDecimal(gbWorklistTypeInSearchDef.Tag.ToString().Substring("G-".Length));
            }
            else
            {
                sWLType = "P";
            }

            // These unboxing casts need decimal selected values, which the KeyValuePair bindings
            // supply. A null selection would throw here.
            decimal decReferenceWL = (decimal)comboBoxSelectWLForResults.SelectedValue;
            decimal decNaviBar = (decimal)comboBoxSelectNavigationBar.SelectedValue;

            string newWLKEY = null;

            // The new-worklist block and the edit block are separate if statements, so both run in
            // one call when both kinds of flag are set.
            if (mIsNewWL)
            {
                if (Logger.IsDebugEnabled)

                    Logger.Debug("The worklist is new.");

                DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow dynamicWorkListRow =
                    dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.NewDYNAMIC_WORKLIST_CONFIGRow();

                if (Logger.IsDebugEnabled)

                Logger.Debug(string.Format("Create a new DYNAMIC_WORKLIST_CONFIG lookup Row for new worklist: {0}, and start to fill it with data.", txtBoxTabDisplayName.Text));

                dynamicWorkListRow.OWNER_PERSON_KEY = mCurrentUser;
                dynamicWorkListRow.WL_DISPLAY_NAME = txtBoxTabDisplayName.Text;
                dynamicWorkListRow.DESCRIPTION = txtBoxDescription.Text;
                dynamicWorkListRow.WORKLIST_NAME = sWLName;
                dynamicWorkListRow.AUTOMATIC_REFRESH = sAutomaticRefresh;
                dynamicWorkListRow.SHARED = sShared;
                dynamicWorkListRow.WORKLIST_TYPE = sWLType;

                if (!string.IsNullOrEmpty(sCategory))
                {
                    dynamicWorkListRow.CATEGORY = sCategory;
                }

                if (decOrgKey.HasValue)
                {
                    dynamicWorkListRow.ORG_STRUCTURE_KEY = decOrgKey.Value;
                }

                // FILTER_BY_ORG_STRUCTURE is always "Y". The key is set only when the main choice
                // is not used, and a null Tag converts to 0.
                dynamicWorkListRow.FILTER_BY_ORG_STRUCTURE = "Y";

                if (!radioBtnUseMainChoice.Checked)
                {
                    dynamicWorkListRow.FILTER_BY_ORG_STRUCTURE_KEY = Convert.ToDecimal(gbOrganizationInSearchDef.Tag);
                }

                dynamicWorkListRow.REFERENCE_WL_SPEC_KEY = decReferenceWL;
                dynamicWorkListRow.GUI_NAV_BAR_KEY = decNaviBar;
                dynamicWorkListRow.ACTIVE = "Y";

                dynamicWorkListRow.WORKLIST_CONFIG_DATA = string.Empty;
                dynamicWorkListRow.NUMBER_OF_IMPORTS = 0;

                dynamicWorkListRow.WORKLIST_CONFIG_DATA = sSerializedData;

                // The row is only added to the in-memory table here. updateLookupTable below sends
                // the dataset to the data store.
                dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.AddDYNAMIC_WORKLIST_CONFIGRow(dynamicWorkListRow);

                if (Logger.IsDebugEnabled)

                    Logger.Debug("The new DYNAMIC_WORKLIST_CONFIG lookup Row for " + txtBoxTabDisplayName.Text + "was added to dataSet.");

                // The config dataset is saved and reloaded before the spec row is built, because
                // the spec row reads DYNAMIC_WORKLIST_CONFIG_KEY from the reloaded table through
                // the Select below.
                RISDataStore.getInstance().updateLookupTable(dsDynamicWLConfig);
                RISDataStore.getInstance().loadLookupTable(dsDynamicWLConfig);

                if (Logger.IsDebugEnabled)

                    Logger.Debug("Upload DynamicWLConfig lookup data set to DB, and reload it.");

                DynamicWLSpec.WORKLIST_SPECRow dynamicWLSpecRow = dsDynamicWLSpec.WORKLIST_SPEC.NewWORKLIST_SPECRow();

                if (Logger.IsDebugEnabled)

                    Logger.Debug(string.Format("Create a new WORKLIST_SPEC lookup Row for new worklist: {0}, and start to fill it with data.", txtBoxTabDisplayName.Text));

                dynamicWLSpecRow.ACTIVE = "Y";
                dynamicWLSpecRow.ALLOW_IN_DYNAMIC_SEARCH = "N";
                dynamicWLSpecRow.CONTROLLER_TYPE = WorklistViewControllerForSiteWorklist.FactoryIdentifier;
                dynamicWLSpecRow.ELIMINATE_INVISIBLE_COLUMNS = "Y";
                dynamicWLSpecRow.FILTER_BY_ORG_STRUCTURE = "Y";

                if (!radioBtnUseMainChoice.Checked)
                {
                    dynamicWLSpecRow.FILTER_BY_ORG_STRUCTURE_KEY = Convert.ToDecimal(gbOrganizationInSearchDef.Tag);
                }

                dynamicWLSpecRow.PAGEABLE = "Y";

                // Automatic refresh stores a null REFRESH_INTERVAL, and manual refresh stores 0.
                if (sAutomaticRefresh == "Y")
                {
                    dynamicWLSpecRow.SetREFRESH_INTERVALNull();
                }
                else
                {
                    dynamicWLSpecRow.REFRESH_INTERVAL = 0;
                }

                dynamicWLSpecRow.REUSABLE = "Y";

                dynamicWLSpecRow.SetROWS_PER_PAGENull();

                dynamicWLSpecRow.WORKLIST_NAME = sWLName;
                dynamicWLSpecRow.WORKLIST_TITLE = txtBoxTabDisplayName.Text;

                // The lookup uses the generated WORKLIST_NAME. If no row matches, the spec row is
                // saved without DYNAMIC_WL_CONFIG_KEY and newWLKEY stays null, so the return value
                // falls back to currentNode or an empty string.
                DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow[] foundRows = (DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow[])dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.Select
                                (dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WORKLIST_NAMEColumn.ColumnName + " = '" + sWLName + "'");

                if (foundRows.Length != 0)
                {
                    dynamicWLSpecRow.DYNAMIC_WL_CONFIG_KEY = foundRows[0].DYNAMIC_WORKLIST_CONFIG_KEY;
                    newWLKEY = foundRows[0].DYNAMIC_WORKLIST_CONFIG_KEY.ToString();
                }

                dsDynamicWLSpec.WORKLIST_SPEC.AddWORKLIST_SPECRow(dynamicWLSpecRow);

                if (Logger.IsDebugEnabled)

                    Logger.Debug(string.Format("The new WORKLIST_SPEC lookup Row for: {0} was added to dataSet.", txtBoxTabDisplayName.Text));

                RISDataStore.getInstance().updateLookupTable(dsDynamicWLSpec);
                RISDataStore.getInstance().loadLookupTable(dsDynamicWLSpec);

                if (Logger.IsDebugEnabled)

                    Logger.Debug("Upload the dsDynamicWLSpec to DB, and Reload it.");

            }

            // The edit path treats mRecentSelectedNode.NodeValue as the config key and updates
            // both rows in place. Unlike the new path, it sets CATEGORY, ORG_STRUCTURE_KEY and
            // FILTER_BY_ORG_STRUCTURE_KEY explicitly to null when they have no value.
            if ((mIsEdited) || (mDynsmicWLDefinitionsChanged))
            {
                if (Logger.IsDebugEnabled)

                    Logger.Debug("The worklist was edited.");

                // FindBy returns the row whose primary key equals the node value, or null when
                // none matches.
                DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow dynamicWorkListRow =
                    dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.FindByDYNAMIC_WORKLIST_CONFIG_KEY((decimal)mRecentSelectedNode.NodeValue);

                if (Logger.IsDebugEnabled)

                    Logger.Debug(string.Format("Find the DYNAMIC_WORKLIST_CONFIG lookup Row which present {0}-{1} node, and start update it's data.",
                        mRecentSelectedNode.NodeValue, mRecentSelectedNode.Text));

                dynamicWorkListRow.WORKLIST_CONFIG_DATA = sSerializedData;

                dynamicWorkListRow.ACTIVE = "Y";
                dynamicWorkListRow.WL_DISPLAY_NAME = txtBoxTabDisplayName.Text;
                dynamicWorkListRow.DESCRIPTION = txtBoxDescription.Text;
                dynamicWorkListRow.AUTOMATIC_REFRESH = sAutomaticRefresh;
                dynamicWorkListRow.SHARED = sShared;
                dynamicWorkListRow.WORKLIST_TYPE = sWLType;

                if (!string.IsNullOrEmpty(sCategory))
                {
                    dynamicWorkListRow.CATEGORY = sCategory;
                }
                else
                {
                    dynamicWorkListRow.SetCATEGORYNull();
                }

                if (decOrgKey.HasValue)
                {
                    dynamicWorkListRow.ORG_STRUCTURE_KEY = decOrgKey.Value;
                }
                else
                {
                    dynamicWorkListRow.SetORG_STRUCTURE_KEYNull();
                }

                dynamicWorkListRow.FILTER_BY_ORG_STRUCTURE = "Y";

                // A filter key is stored only when the select option is checked and the Tag is a
                // non-blank string. The (string) cast requires the Tag to hold a string or null.
                if (radioBtnSelectChoice.Checked && !((string)gbOrganizationInSearchDef.Tag).IsNullEmptyOrSpaces())
                {
                    dynamicWorkListRow.FILTER_BY_ORG_STRUCTURE_KEY = Convert.ToDecimal(gbOrganizationInSearchDef.Tag);
                }
                else
                {
                    dynamicWorkListRow.SetFILTER_BY_ORG_STRUCTURE_KEYNull();
                }

                dynamicWorkListRow.REFERENCE_WL_SPEC_KEY = decReferenceWL;
                dynamicWorkListRow.GUI_NAV_BAR_KEY = decNaviBar;

                if (Logger.IsDebugEnabled)

                    Logger.Debug(string.Format("Finish to update DYNAMIC_WORKLIST_CONFIG lookup Row which present {0}-{1} node data.",
                        mRecentSelectedNode.NodeValue, mRecentSelectedNode.Text));


                RISDataStore.getInstance().updateLookupTable(dsDynamicWLConfig);
                RISDataStore.getInstance().loadLookupTable(dsDynamicWLConfig);

                if (Logger.IsDebugEnabled)

                    Logger.Debug("Upload DynamicWLConfig lookup data set to DB, and reload it.");

                // The column object formats as its name, so a node value of 15 gives
                // "DYNAMIC_WL_CONFIG_KEY=15". The first matching spec row is the one updated.
                DynamicWLSpec.WORKLIST_SPECRow[] foundRowNMO = (DynamicWLSpec.WORKLIST_SPECRow[])dsDynamicWLSpec.WORKLIST_SPEC.Select
                (dsDynamicWLSpec.WORKLIST_SPEC.DYNAMIC_WL_CONFIG_KEYColumn + "=" + (decimal)mRecentSelectedNode.NodeValue);

                DynamicWLSpec.WORKLIST_SPECRow dynamicWLSpecRow = foundRowNMO[0];
                if (Logger.IsDebugEnabled)

                    Logger.Debug(string.Format("Find the WORKLIST_SPEC lookup Row which present {0}-{1} node, and start update it's data.",
                        mRecentSelectedNode.NodeValue, mRecentSelectedNode.Text));

                dynamicWLSpecRow.ACTIVE = "Y";
                dynamicWLSpecRow.FILTER_BY_ORG_STRUCTURE = "Y";

                if (radioBtnSelectChoice.Checked && !((string)gbOrganizationInSearchDef.Tag).IsNullEmptyOrSpaces())
                {
                    dynamicWLSpecRow.FILTER_BY_ORG_STRUCTURE_KEY = Convert.ToDecimal(gbOrganizationInSearchDef.Tag);
                }
                else
                {
                    dynamicWLSpecRow.SetFILTER_BY_ORG_STRUCTURE_KEYNull();
                }

                if (sAutomaticRefresh == "Y")
                {
                    dynamicWLSpecRow.SetREFRESH_INTERVALNull();
                }
                else
                {
                    dynamicWLSpecRow.REFRESH_INTERVAL = 0;
                }

                // Only the title follows the display name, while WORKLIST_NAME keeps its original
                // generated value across edits.
                dynamicWLSpecRow.WORKLIST_TITLE = txtBoxTabDisplayName.Text;

                if (Logger.IsDebugEnabled)

                    Logger.Debug(string.Format("Finish to update WORKLIST_SPEC lookup Row which present {0}-{1} node data.",
                        mRecentSelectedNode.NodeValue, mRecentSelectedNode.Text));

                // The spec dataset is saved and reloaded the same way as the config dataset above,
                // so the form reload that follows sees both updated tables.
                RISDataStore.getInstance().updateLookupTable(dsDynamicWLSpec);
                RISDataStore.getInstance().loadLookupTable(dsDynamicWLSpec);

                if (Logger.IsDebugEnabled)

                    Logger.Debug("Upload the DynamicWLSpec lookup to DB, and Reload it.");

            }

            // Reloading uses newWLKEY so a newly created worklist can be located in the rebuilt
            // trees. The query tab is cleared only afterwards.
            reloadFormAndRestoreTrees(currentNode, newWLKEY);

            tabbedControlSearchQuery.Clear();

            // The return value is chosen in this order: the new config key from this save, then
            // the value of the node passed in, then an empty string.
            if (newWLKEY != null)
            {
                if (Logger.IsDebugEnabled)

                    Logger.Debug("SaveDSChanges end.");

                return newWLKEY;
            }
            else if (currentNode != null)
            {
                if (Logger.IsDebugEnabled)

                    Logger.Debug("SaveDSChanges end.");

                return currentNode.NodeValue.ToString();
            }
            else
            {
                if (Logger.IsDebugEnabled)

                    Logger.Debug("SaveDSChanges end.");

                return string.Empty;
            }

        }

        /// <summary>
        /// Moves focus to the first empty field, checking them in the same order as isFieldsValid.
        /// A name that is not blank but fails the pattern check gets no focus change here.
        /// </summary>
        private void markNotValidField()
        {
            if (txtBoxTabDisplayName.Text.IsNullEmptyOrSpaces())
            {
                this.txtBoxTabDisplayName.Focus();
                this.txtBoxTabDisplayName.SelectAll();
            }
            else if (comboBoxSelectWLForResults.Text == string.Empty)
            {
                comboBoxSelectWLForResults.SelectAll();
                comboBoxSelectWLForResults.Focus();
            }
            else if (comboBoxSelectNavigationBar.Text == string.Empty)
            {
                comboBoxSelectNavigationBar.SelectAll();
                comboBoxSelectNavigationBar.Focus();
            }
        }
    }
}
