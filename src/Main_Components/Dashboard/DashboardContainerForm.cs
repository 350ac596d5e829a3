namespace Velneto.LandeTor.UI.Main_Components.Dashboard
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using Infragistics.Win.UltraWinTabControl;
    using Velneto.LandeTor.Configuration;
    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Lib.LogWriter;
    using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;
    using Velneto.LandeTor.r2Common.Controls;
    using Velneto.LandeTor.r2Common.ControlIntercept;
    using Velneto.LandeTor.r2Common.Forms;
    using Velneto.LandeTor.r2Common.Utils;
    using Velneto.LandeTor.r2Dashboard;
    using Velneto.LandeTor.r2Dashboard.Factory;
    using Velneto.LandeTor.r2Dashboard.Forms;
    using Velneto.LandeTor.UI.Main_Components.Base;
    using Velneto.LandeTor.UI.Views;
    using log4net;

    /// <summary>
    /// Form that contains the dashboard form.
    /// </summary>
    public partial class DashboardContainerForm : RISForm
    {
        /// <summary>
        /// Gets the logger.
        /// </summary>
        public static readonly ILog Logger = LogManager.GetCachedLogger("r2ui.Dashboard");

        /// <summary>
        /// Factory Identifier.
        /// </summary>
        public static readonly string FactoryIdentifier = "DashboardContainerForm";

        /// <summary>
        /// Location and identifier dictionary.
        /// </summary>
        private Dictionary<string, string> dicWidgetLocationAndIdentifier;

        /// <summary>
        /// Gets or sets the widget clipboard.
        /// </summary>
        public XElement WidgetClipboard
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the bitness.
        /// </summary>
        public static int Bitness => IntPtr.Size * 8;

        // Strings used in the tab closing workflow
        /// <summary>
        /// Closing tab title
        /// </summary>
        private string mCloseTabTitle = "Closing Dashboard Tab";

        /// <summary>
        /// Closing tab body.
        /// </summary>
        private string mCloseTabBody = "Are you sure you want to close the tab {0}? \nAll KPIs on this tab will be lost.";

        // Strings used when a tab cannot be made
        /// <summary>
        /// Used to explain why a tab cannot be created.
        /// </summary>
        private string mCantCreateTabMsgDetails = "The available memory on this 32-bit workstation is insufficient to run a large number of dashboard tabs.\nYou must use a 64-bit workstation to add extra dashboard tabs.";

        /// <summary>
        /// Displayed when we cannot create a new tab.
        /// </summary>
        private string mCantCreateTabMsgBody = "You are not able to add another tab to the dashboard on this workstation.";

        /// <summary>
        /// Cannot make new tab title
        /// </summary>
        private string mCantCreateTabMsgTitle = "Dashboard Restriction";

        /// <summary>
        /// Newly made dashboard tab title.
        /// </summary>
        private string mPreset = "New Dashboard";

        /// <summary>
        /// Internal counter for naming the tabs
        /// </summary>
        private int mInternalTabCounter = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardContainerForm"/> class.
        /// </summary>
        public DashboardContainerForm()
        {
            // The widget factory is not queried in the designer, so the dictionary stays null
            // there.
            if (!DesignTime.Check)
            {
                dicWidgetLocationAndIdentifier = new Dictionary<string, string>();
                PopulateWidgetLocationDictionary();
            }
           

            // The feature licence "RIS_BI" is checked before the controls are built.
            if (!RISDataStore.getInstance().IsFeatureLicenseValid("RIS_BI"))
            {
                MessageBoxCS.Show(RISShellView.getInstance(), "You must have a license to use RIS Dashboard.","Missing License", true);
                this.Close();
            }


            InitializeComponent();
            ultraTabControl1.DrawFilter = new NoFocusRect(); // Removes the dotted line at the top left when focusing through tabbing
            ultraTabControl1.MouseClick += this.UltraTabControl1_MouseClick;
            NavBarTag = "Dashboard Form Container";
            mShowNavBar = false;
            // Translation runs after InitializeComponent because the designer sets the texts being
            // translated.
            this.Text = GUIIntercept.ApplyTranslation(this.Text);
            renameToolStripMenuItem.Text = GUIIntercept.ApplyTranslation(renameToolStripMenuItem.Text);
            // mPreset is translated here, before any tab is created with it as its title.
            mPreset = GUIIntercept.ApplyTranslation(mPreset);
            mCantCreateTabMsgDetails = GUIIntercept.ApplyTranslation(mCantCreateTabMsgDetails);
            mCantCreateTabMsgBody = GUIIntercept.ApplyTranslation(mCantCreateTabMsgBody);
            mCantCreateTabMsgTitle = GUIIntercept.ApplyTranslation(mCantCreateTabMsgTitle);
            mCloseTabBody = GUIIntercept.ApplyTranslation(mCloseTabBody);
            mCloseTabTitle = GUIIntercept.ApplyTranslation(mCloseTabTitle);
        }

        /// <summary>
        /// Called when we load the dashboard.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void DashboardFormContainer_Load(object sender, EventArgs e)
        {
            this.RestoreDashboard();
        }

        /// <summary>
        /// Called when the new tab button is clicked.
        /// </summary>
        /// <param name="sender">Sender Object.</param>
        /// <param name="e">Event arguments.</param>
        private void ultraTabControl1_AfterNewTabButtonClicked(object sender, TabEventArgs e)
        {
            // The last tab is treated as the one the new-tab button just added, so Count - 1
            // leaves it out of the limit check and it is the tab removed on refusal. With a limit
            // of 5 and five older tabs, Count is 6, 5 < 5 is false, and the new tab is removed.
            if (Bitness == 32 && !(ultraTabControl1.Tabs.Count - 1 < GUIConfiguration.getInstance().DashboardTabLimitOn32BitClient))
            {
                ultraTabControl1.Tabs.RemoveAt(ultraTabControl1.Tabs.Count - 1);
                using (DashboardMessageBox DBMB = new DashboardMessageBox(mCantCreateTabMsgBody, mCantCreateTabMsgTitle, mCantCreateTabMsgDetails))
                {
                    DBMB.ShowDialog();
                }

                if (Logger.IsDebugEnabled)
                {
                    Logger.Debug("The user attempted to create a new tab but the resulting tab creation will exceed the number of allowed tabs as specified by the configuration DashboardTabLimitOn32BitClient\nCreation of new tab canceled");
                }
            }
            else
            {
                // No bManuallyAddedTab here, so CreateNewTab fills the tab the button already
                // added instead of adding a second one.
                this.CreateNewTab(mPreset);
            }
        }

        /// <summary>
        ///  Maps the location of each widget in the tree to its identifier.
        /// </summary>
        private void PopulateWidgetLocationDictionary()
        {
            List<string> identifierList = WidgetFactory.getWidgets();

            foreach (string identifier in identifierList)
            {
                IWidget newWidget = WidgetFactory.getWidget(identifier);
                // When two widgets share a tree location, the first identifier listed wins and
                // later ones are ignored.
                if (!dicWidgetLocationAndIdentifier.ContainsKey(newWidget.LocationInTree))
                {
                    dicWidgetLocationAndIdentifier.Add(newWidget.LocationInTree, identifier);
                }
            }
        }

        /// <summary>
        /// Creates a new dashboard tab.
        /// </summary>
        /// <param name="TabText">Tab text.</param>
        /// <param name="bManuallyAddedTab">Whether a new tab must be added rather than reusing the last one.</param>
        /// <returns>The new Dashboard control.</returns>
        private DashboardControl CreateNewTab(string TabText, bool bManuallyAddedTab = false)
        {
            int tabIndex = this.ultraTabControl1.Tabs.Count - 1;
            // With no tabs, or when a caller asks for a new tab, one is added. Otherwise the last
            // tab is reused and only gets a fresh key.
            if (tabIndex < 0 | bManuallyAddedTab)
            {
                // The counter only grows, so keys stay unique ("Tab0", "Tab1", ...) even after
                // tabs are closed. Tab text may repeat.
                this.ultraTabControl1.Tabs.Add("Tab" + mInternalTabCounter++, TabText);
                tabIndex = this.ultraTabControl1.Tabs.Count - 1;
            }
            else
            {
                this.ultraTabControl1.Tabs[tabIndex].Key = "Tab" + mInternalTabCounter++;
            }

            DashboardControl ctrl = CreateDashboardControl();
            ultraTabControl1.Tabs[tabIndex].Text = TabText;
            // Docked to fill through CreateDashboardControl, so the control takes the whole tab
            // page.
            this.ultraTabControl1.Tabs[tabIndex].TabPage.Controls.Add(ctrl);   
            return ctrl;
        }

        /// <summary>
        /// Called when we begin to close a tab.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void ultraTabControl1_TabClosing(object sender, TabClosingEventArgs e)
        {
            string message = string.Format(mCloseTabBody, e.Tab.Text);
            // Only Yes disposes the tab, and No cancels the close. Any other result does neither.
            DialogResult dialogResult = MessageBoxCS.Show(tabControlDashboard, message, mCloseTabTitle, MessageBoxButtons.YesNo, false);

            if (dialogResult == DialogResult.Yes)
            {
                e.Tab.Dispose();
            }
            else if (dialogResult == DialogResult.No) 
            {
                e.Cancel = true;
            }  
        }

        /// <summary>
        /// Create a new dashboard control.
        /// </summary>
        /// <returns>The dashboard control.</returns>
        private DashboardControl CreateDashboardControl()
        {
            DashboardControl dashboardControl = new DashboardControl(this.dicWidgetLocationAndIdentifier);
            dashboardControl.Dock = DockStyle.Fill;
            return dashboardControl;
        }

        /// <summary>
        /// Custom context menu.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void UltraTabControl1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // This is shown on any right-click, and the Opening handler decides whether it
                // stays open.
                tabContextMenu.Show(ultraTabControl1, e.Location);
            }
        }

        /// <summary>
        /// Called when the context menu strip is attempting to open.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void tabContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The menu opens only when the cursor is over a tab header. That tab is selected
            // first, so Rename acts on the clicked tab rather than the one previously selected.
            System.Drawing.Point mouse = this.ultraTabControl1.PointToClient(Cursor.Position);
            for (int i = 0; i < this.ultraTabControl1.Tabs.Count; i++)
            {
                UltraTab tab = this.ultraTabControl1.Tabs[i];
                Infragistics.Win.UIElement ele = this.ultraTabControl1.UIElement.GetDescendant(typeof(Infragistics.Win.UltraWinTabs.TabItemUIElement), tab);
                if (ele != null)
                {
                    if (ele.Rect.Contains(mouse))
                    {
                        this.ultraTabControl1.SelectedTab = tab;
                        return;
                    }
                }
            }

            // A right-click on empty space shows no menu.
            e.Cancel = true;
        }

        /// <summary>
        /// Context menu item clicked.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UltraTab tab = this.ultraTabControl1.SelectedTab;
            if (tab != null)
            {
                using (GenericRenameForm frm = new GenericRenameForm("Tab Name:", tab.Text))
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        tab.Text = frm.SelectedText;
                    }
                }
            }
        }

        /// <summary>
        /// Restore last dashboard that the user had.
        /// </summary>
        private void RestoreDashboard()
        {
            try
            {
                string tabXML = UserPreferenceContainer.getInstance().DashboardPreset;

                // XElement.Value joins the text of all descendants, so a layout with no text
                // content counts as empty and gives one fresh tab. A null preset makes Parse throw
                // and lands in the catch.
                if (tabXML == string.Empty || XElement.Parse(tabXML).Value == string.Empty)
                {
                    this.CreateNewTab(mPreset, true);
                }
                else
                {
                    XElement root = XElement.Parse(tabXML);
                    IEnumerable<XElement> tabs = root.Elements();

                    foreach (XElement tabElement in tabs)
                    {
                        // A tab without a Name attribute throws here. Tabs restored before that
                        // point stay, and the catch adds one more preset tab.
                        DashboardControl newTab = this.CreateNewTab(tabElement.Attribute("Name").Value, true);
                        newTab.LoadXML(tabElement);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // Whatever failed, the form is never left without a tab.
                this.CreateNewTab(mPreset, true);
            }
        }

        /// <summary>
        /// Save the current dashboard.
        /// </summary>
        private void SaveDashboard()
        {
            UserPreferenceContainer.getInstance().DashboardPreset = this.BuildXml();
            UserPreferenceContainer.getInstance().saveUserPreferences(true);
        }

        /// <summary>
        /// Build the XML for the current dashboard.
        /// </summary>
        /// <returns>Xml.</returns>
        public string BuildXml()
        {
            XElement dashboardXml = new XElement("Dashboard");
            foreach (UltraTab tab in this.ultraTabControl1.Tabs)
            {
                // Each tab page holds exactly the one DashboardControl added in CreateNewTab. Any
                // other first control makes this cast throw.
                DashboardControl dashboardCtrl = (DashboardControl)tab.TabPage.Controls[0];
                XElement tabXml = dashboardCtrl.BuildXML();
                // RestoreDashboard reads this attribute back as the tab text.
                tabXml.SetAttributeValue("Name", tab.Text);
                dashboardXml.Add(tabXml);
            }

            return dashboardXml.ToString();
        }

        /// <summary>
        /// Called when this form is closed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">EventArgs.</param>
        private void DashboardContainerForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The layout is saved only when the form closes, so changes are kept only through a
            // normal close.
            this.SaveDashboard();
        }

        /// <summary>
        /// Loads a new tab in the dashboard.
        /// </summary>
        /// <param name="dashboardTabXml">The XML for the dashboard tab.</param>
        public void LoadNewTabFromXML(XElement dashboardTabXml)
        {
            // No tab has been added yet on this path, so the full Count is compared. With a limit
            // of 5, five open tabs refuse the load.
            if (Bitness == 32 && !(ultraTabControl1.Tabs.Count < GUIConfiguration.getInstance().DashboardTabLimitOn32BitClient))
            {
                using (DashboardMessageBox DBMB = new DashboardMessageBox(mCantCreateTabMsgBody, mCantCreateTabMsgTitle, mCantCreateTabMsgDetails))
                {
                    DBMB.ShowDialog();
                }

                if (Logger.IsDebugEnabled)
                {
                    Logger.Debug("The user attempted to create a new tab but the resulting tab creation will exceed the number of allowed tabs as specified by the configuration DashboardTabLimitOn32BitClient\nCreation of new tab canceled");
                }
            }
            else
            {
                DashboardControl tabCtrl = this.CreateNewTab(mPreset, true);
                // The new tab is last, so selecting the last tab brings the loaded layout into
                // view.
                if (tabCtrl != null)
                {
                    tabCtrl.LoadXML(dashboardTabXml);
                    ultraTabControl1.Tabs[ultraTabControl1.Tabs.Count - 1].Selected = true;
                }
            }
        }
    }
}
