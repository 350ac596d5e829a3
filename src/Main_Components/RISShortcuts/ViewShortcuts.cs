/*
 * Shows the saved keyboard shortcuts from the shortcut lookup table as expandable groups, each
 * built from a ViewShortcutGroupItem holding a two-column table. On load, the dataset is fetched
 * and DisplayShortcuts picks a view. A single view is used when the active MDI tab is context
 * aware, or when exactly one non-empty group exists besides the Shortcut group. Otherwise every
 * remaining group gets its own box. addGroupControl filters rows by group, merges any RisPacs
 * session shortcuts, sorts them and builds the box. In the multi-group view,
 * m_currentExpandedGroup keeps at most one box open at a time.
 */
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Lib.LogWriter;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;
using Infragistics.Win.Misc;
using Velneto.LandeTor.Lib.util;
using System.Data;

namespace Velneto.LandeTor.UI.Main_Components.RISShortcuts
{
    public partial class ViewShortcuts : Velneto.LandeTor.UI.Main_Components.Base.RISForm
    {
        private static readonly ILog Logger = LogManager.GetCachedLogger(ShortcutsEnums.ShortcutLoggers.logSHORTCUT.DisplayName());

        RISShortcut dsRISShortcut;
        /// <summary>
        /// The box most recently expanded in the multi-group view; null until the first expansion.
        /// </summary>
        UltraExpandableGroupBox m_currentExpandedGroup = null;
        
        public ViewShortcuts()
        {
            InitializeComponent();          
            // This empty dataset only supplies DataSetName, which Load uses as the key to fetch
            // the populated table from the data store.
            dsRISShortcut = new RISShortcut();
        }

        private void ViewShortcuts_Load(object sender, EventArgs e)
        {
            // Replaces the placeholder with the store's table; every later filter in this form
            // reads this instance.
            dsRISShortcut = (RISShortcut)Velneto.LandeTor.Datastore.RISDataStore.getInstance().getLookupTable(dsRISShortcut.DataSetName);

            // False means no group box was added, so a message label takes the place of the
            // groups.
            if (!DisplayShortcuts())
            {
                string message = "No shortcuts have been assigned.";
                // The wording depends on the same test DisplayShortcuts uses to choose the single,
                // context-bound view.
                if (RISShellView.getInstance().ultraMdiManager.ActiveTab.Form as DataWindowViewers.ContextAwareForm != null)
                {
                    message = "No shortcuts have been assigned in this form.";
                }
                Label label = new Label()
                {
                    Text = GUIIntercept.ApplyTranslation(message),
                    AutoSize = true,
                    Padding = new Padding(3),
                    Font = new Font("Microsoft Sans Serif", 10, FontStyle.Bold)
                };
                flowLayoutPanelGroups.Controls.Add(label);
            }

            // The scroll settings are applied with AutoScroll switched off, then AutoScroll is
            // turned back on so the form still scrolls its content.
            this.HorizontalScroll.Maximum = 0;
            this.AutoScroll = false;
            this.VerticalScroll.Visible = false;
            this.AutoScroll = true;

            // The designer's border is dropped once the content is in place.
            flowLayoutPanelGroups.BorderStyle = System.Windows.Forms.BorderStyle.None;
        }

        /// <summary>
        /// Returns true when at least one group box was added. The single-view path returns
        /// addGroupControl's result directly, so this method never sets bAdded on that path.
        /// </summary>
        public bool DisplayShortcuts()
        {
            Logger.Debug("DisplayShortcuts Started");
            bool bAdded = false;

            if (RISShellView.getInstance().ultraMdiManager.ActiveTab.Form as DataWindowViewers.ContextAwareForm != null)
            {
                // The inner "', '" turns two names into one IN list once addGroupControl wraps
                // them. For example, context group X and generic name G give "X', 'G", and the
                // filter becomes IN ('X', 'G').
                string groupName = String.Format("{0}', '{1}", 
                                                    ShortcutManager.getInstance().getGroupNameByCurrentContext(RISShellView.getInstance().ultraMdiManager.ActiveTab.Form as ContextAwareForm), 
                                                    ShortcutsEnums.ShortcutGroup.Generic.DisplayName());
                return addGroupControl(groupName, true);
            }
            else
            {
                // Distinct group names across all rows, so each group yields at most one box.
                List<string> listGroupNames = (from row in dsRISShortcut.RIS_SHORTCUT.Cast<RISShortcut.RIS_SHORTCUTRow>()
                                               select row.SHORTCUT_GROUP).Distinct().ToList();
                // The Shortcut group is never listed on its own in the multi-group view; it is
                // only shown through the context-bound single view.
                listGroupNames.Remove(ShortcutsEnums.ShortcutGroup.Shortcut.DisplayName());

                // One remaining non-empty name is shown as a single view. A lone empty name falls
                // through to the loop below instead.
                if (listGroupNames != null && listGroupNames.Count() == 1 && !listGroupNames.First().Equals(string.Empty))
                {
                    return addGroupControl(listGroupNames.First(), true);
                }

                // Sorting the names orders the boxes alphabetically, because each call below
                // appends to the flow panel.
                listGroupNames.Sort();

                foreach (var groupName in listGroupNames)
                {
                    // Groups whose filter matches no rows add nothing. The result is true if any
                    // one group succeeded.
                    if (addGroupControl(groupName, false))
                    {
                        bAdded = true;
                    }
                }
            }

            Logger.Debug("DisplayShortcuts Ended");
            return bAdded;
        }

        /// <summary>
        /// Copies the group's rows into a new list. It appends rows from the RisPacsSessionView
        /// group only when the RisPacs helper is started and the active form's type is relevant.
        /// </summary>
        private List<RISShortcut.RIS_SHORTCUTRow> addRisPacsIntegrationShortcuts(RISShortcut.RIS_SHORTCUTRow[] shortcutsListWithoutPacs)
        {
            List<RISShortcut.RIS_SHORTCUTRow> shortcutsList = new List<RISShortcut.RIS_SHORTCUTRow>();
            if (shortcutsList != null)
            {
                shortcutsList.AddRange(shortcutsListWithoutPacs);

                //RisPacs session view uses only 3 shortcuts:
                //This code is used to add the shortcuts only if needed and not mix with the other shortcuts in the DB.
                //the shortcuts are added as long as the RisPacs interaction feature is enabled
                Form dataWindow = RISShellView.getInstance().ultraMdiManager.ActiveTab.Form;
                // Both checks must pass. Otherwise the returned list holds only the caller's rows.
                if (RisPacsCommunicationHelper.Instance.HelperStarted() && RisPacsCommunicationHelper.Instance.FormTypeIsRelevant(dataWindow))
                {
                    string strRisPacsShortcuts = string.Format("{0} IN ('{1}')", dsRISShortcut.RIS_SHORTCUT.SHORTCUT_GROUPColumn, ShortcutsEnums.ShortcutGroup.RisPacsSessionView.DisplayName());
                    RISShortcut.RIS_SHORTCUTRow[] RisPacsshortcutsArr = (RISShortcut.RIS_SHORTCUTRow[])dsRISShortcut.RIS_SHORTCUT.Select(strRisPacsShortcuts);
                    if (RisPacsshortcutsArr != null)
                    {
                        foreach (var item in RisPacsshortcutsArr)
                        {
                            //filter out of the list the shortcuts that are not supported for this session's form.
                            string actionName = item.ACTION_NAME;
                            // A name with no matching action yields null, which equals none of the
                            // three actions below, so that row is skipped.
                            ShortcutsEnums.ShortcutAction? action = ShortcutsEnums.GetShortcutActionEnumByDisplayName(actionName);
                            // Each of the three actions has its own permission check against the
                            // active form. A row is added only when its action's check passes.
                            if ((action == ShortcutsEnums.ShortcutAction.AddStudyImage && RisPacsCommunicationHelper.Instance.IsSessionAddImagesFormPHAllowed(dataWindow as ContextAwareForm)) ||
                                (action == ShortcutsEnums.ShortcutAction.LocateExistingPatient && RisPacsCommunicationHelper.Instance.IsLocatePatientFormPHAllowed(dataWindow as ContextAwareForm)) ||
                                (action == ShortcutsEnums.ShortcutAction.LoadStudy && RisPacsCommunicationHelper.Instance.IsLoadStudyFormPHAllowed(dataWindow as ContextAwareForm)))
                            {
                                shortcutsList.Add(item);
                            }

                        }

                    }
                }
            }

            return shortcutsList;
        }

        /// <summary>
        /// Returns false, and adds nothing, when the filter plus any RisPacs rows give an empty
        /// list. Otherwise it appends exactly one box to flowLayoutPanelGroups.
        /// </summary>
        private bool addGroupControl(string groupName, bool isSingleView)
        {
            // groupName is placed inside the quoted IN list as is, so the combined string from
            // DisplayShortcuts filters two groups at once.
            string strFilter = String.Format("{0} IN ('{1}')", dsRISShortcut.RIS_SHORTCUT.SHORTCUT_GROUPColumn, groupName);
            var shortcutsListWithoutPacs = (RISShortcut.RIS_SHORTCUTRow[])dsRISShortcut.RIS_SHORTCUT.Select(strFilter);
            
            List<RISShortcut.RIS_SHORTCUTRow> shortcutsList = addRisPacsIntegrationShortcuts(shortcutsListWithoutPacs);

            // Rows are ordered by action name with string.CompareTo, which is culture-sensitive,
            // before the table is built.
            shortcutsList.Sort( (RISShortcut.RIS_SHORTCUTRow x, RISShortcut.RIS_SHORTCUTRow y) => { return x.ACTION_NAME.CompareTo(y.ACTION_NAME); });

            if (shortcutsList != null && shortcutsList.Count() > 0)
            {
                ViewShortcutGroupItem GroupItemControl = new ViewShortcutGroupItem();
                GroupItemControl.UltraExpandableGroupBoxPanel.Controls.Add(BuildShortcutTableLayoutPanel(shortcutsList));
                if (isSingleView)
                {
                    // For the Shortcut group the header shows the active form's title as "title
                    // (Shortcut name)", or just the group name when the title is empty. This
                    // branch casts the active form to ContextAwareGeneric.
                    if (groupName.Contains(ShortcutsEnums.ShortcutGroup.Shortcut.DisplayName()))
                    {
                        var title = ((RISShellView.getInstance().ultraMdiManager.ActiveTab.Form as DataWindowViewers.ContextAwareGeneric).getTitleName());
                        GroupItemControl.UltraExpandableGroupBox.Text = title.Equals(string.Empty) ? ShortcutsEnums.ShortcutGroup.Shortcut.DisplayName() : String.Format("{0} ({1})", title, ShortcutsEnums.ShortcutGroup.Shortcut.DisplayName());
                    }
                    else
                    {
                        // Strips the joining characters and the generic name from the combined
                        // string. Tracing "X', 'G": removing ", " gives "X''G", removing quotes
                        // gives "XG", and removing G leaves "X".
                        GroupItemControl.UltraExpandableGroupBox.Text = groupName.Replace(", ", "").Replace("'", "").Replace(String.Format("{0}", ShortcutsEnums.ShortcutGroup.Generic.DisplayName()), "");
                    }
                    GroupItemControl.UltraExpandableGroupBox.Text = GUIIntercept.ApplyTranslation(GroupItemControl.UltraExpandableGroupBox.Text);
                    GroupItemControl.UltraExpandableGroupBox.Text += Environment.NewLine + "Hidden text"; //hide the box panel with visible text, instead of expading it. This solution allows to expand it on mouse hover (like others in this module)
                    GroupItemControl.UltraExpandableGroupBox.WrapText = false;
                    // The header image, themed background and border are made transparent so the
                    // single box reads as a plain title.
                    GroupItemControl.UltraExpandableGroupBox.HeaderAppearance.ImageAlpha = Infragistics.Win.Alpha.Transparent;

                    GroupItemControl.UltraExpandableGroupBox.HeaderAppearance.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
                    GroupItemControl.UltraExpandableGroupBox.HeaderAppearance.BorderAlpha = Infragistics.Win.Alpha.Transparent;
                                        

                    GroupItemControl.UltraExpandableGroupBox.ShowFocus = false;
                    // In the single view this handler forces every state change back to expanded,
                    // so the only group stays open.
                    GroupItemControl.UltraExpandableGroupBox.ExpandedStateChanged += UltraExpandableGroupBox_ExpandedStateChangedSingleGroupView;
                    // The form stops sizing itself while the flow panel grows and shrinks with the
                    // box.
                    this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    this.AutoSize = false;
                    flowLayoutPanelGroups.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    flowLayoutPanelGroups.AutoSize = true;
                    flowLayoutPanelGroups.Controls.Add(GroupItemControl);
                }
                else
                {
                    GroupItemControl.UltraExpandableGroupBox.Text = GUIIntercept.ApplyTranslation(groupName);
                    GroupItemControl.UltraExpandableGroupBox.Text += Environment.NewLine + "Hidden text"; //hide the box panel with visible text, instead of expading it. This solution allows to expand it on mouse hover (like others in this module)
                    GroupItemControl.UltraExpandableGroupBox.WrapText = false;                  
                    GroupItemControl.UltraExpandableGroupBox.ExpandedStateChanged += UltraExpandableGroupBox_ExpandedStateChangedMultiGroupsView;
                    flowLayoutPanelGroups.Controls.Add(GroupItemControl);
                }
                // Set after the handlers are attached. A single-view box is immediately
                // re-expanded by its handler, while multi-view boxes start collapsed.
                GroupItemControl.UltraExpandableGroupBox.Expanded = false;
                return true;
            }

            return false;
        }

        void UltraExpandableGroupBox_ExpandedStateChangedSingleGroupView(object sender, EventArgs e)
        {
            (sender as UltraExpandableGroupBox).Expanded = true;
        }

        /// <summary>
        /// Only expansions are handled. Opening box B while A is recorded collapses A and then
        /// records B, whereas collapse events leave the field unchanged.
        /// </summary>
        void UltraExpandableGroupBox_ExpandedStateChangedMultiGroupsView(object sender, EventArgs e)
        {
            if ((sender as UltraExpandableGroupBox).Expanded)
            {
                if (m_currentExpandedGroup != null)
                {
                    if (((UltraExpandableGroupBox)sender) != m_currentExpandedGroup)
                    {
                        m_currentExpandedGroup.Expanded = false;
                    }
                }
                m_currentExpandedGroup = ((UltraExpandableGroupBox)sender);
            }
        }

        /// <summary>
        /// Builds a two-column table with a bold header row, then one 30-pixel row per shortcut, in
        /// list order.
        /// </summary>
        public TableLayoutPanel BuildShortcutTableLayoutPanel(List<RISShortcut.RIS_SHORTCUTRow> shortcutsList)
        {
            Logger.Debug("BuildShortcutTableLayoutPanel Started");
            TableLayoutPanel tableLayoutPanel = new TableLayoutPanel();
            tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            tableLayoutPanel.Top = 10;
            tableLayoutPanel.Left = 20;
            tableLayoutPanel.AutoSize = true;
            tableLayoutPanel.ColumnCount = 2;

            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            // Row 0 is the header, so RowCount starts at 1.
            tableLayoutPanel.RowCount = 1;
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));

            Label ActionNameTitleLabel = new Label() { Text = GUIIntercept.ApplyTranslation("Action Name"), Font = new Font("Microsoft Sans Serif", 9, FontStyle.Bold), AutoSize = true };
            Label ShortcutTitleLabel = new Label() { Text = GUIIntercept.ApplyTranslation("Shortcut"), Font = new Font("Microsoft Sans Serif", 9, FontStyle.Bold), AutoSize = true };
           
            tableLayoutPanel.Controls.Add(ActionNameTitleLabel, 0, 0);
            tableLayoutPanel.Controls.Add(ShortcutTitleLabel, 1, 0);

            foreach (RISShortcut.RIS_SHORTCUTRow shortcutRow in shortcutsList)
            {
                // Only the exact value "Y" counts as a pressed modifier; any other value is
                // treated as not pressed.
                bool ctrl = shortcutRow.SAVED_SHORTCUT_CTRL.Equals("Y");
                bool alt = shortcutRow.SAVED_SHORTCUT_ALT.Equals("Y");
                bool shift = shortcutRow.SAVED_SHORTCUT_SHIFT.Equals("Y");
                // A null key becomes an empty string, so the shortcut text can still be built from
                // the modifiers alone.
                string key = shortcutRow.IsSAVED_SHORTCUT_KEYNull() ? "" : shortcutRow.SAVED_SHORTCUT_KEY.ToString();
                Label ActionNameLabel = new Label() { Text = GUIIntercept.ApplyTranslation(shortcutRow.ACTION_NAME.ToString()), AutoSize = true };
                Label ShortcutLabel = new Label() { Text = new RISAppShortcut(ctrl, alt, shift, key).ToString(), AutoSize = true };
                             
                // Each row grows RowCount first and then fills index RowCount - 1. The first
                // shortcut lands in row 1, the third in row 3.
                tableLayoutPanel.RowCount++;
                tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
                tableLayoutPanel.Controls.Add(ActionNameLabel, 0, tableLayoutPanel.RowCount - 1);
                tableLayoutPanel.Controls.Add(ShortcutLabel, 1, tableLayoutPanel.RowCount - 1);
            }

            Logger.Debug("BuildShortcutTableLayoutPanel Ended");

            return tableLayoutPanel;
        }
    }
}
