/*
 * On first display, closes the docked panes holding reportingHelper, patientHistoryContainer1 and
 * the "PatientHistoryDWC" control pane, reopens the NavigationExplorerBar pane and its dock area,
 * and installs a creation filter on the MDI manager. Any dock change that starts backs up the dock
 * layout and raises mIsLayoutRecentlyChanged, while dock changes to the navigation pane are
 * cancelled. The settings menu is placed against the active MDI tab's form. Dispose resets the
 * toolbar display style, disposes the designer components, then detaches the SizeChanged handler
 * before the base dispose.
 */
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Views
{
    partial class RISShellView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set to true by ultraDockManager1_BeforeDockChangeStart each time a dock change starts,
        /// including one that is cancelled; nothing here resets it.
        /// </summary>
        public bool mIsLayoutRecentlyChanged;

        private void RISShellView_Shown(object sender, System.EventArgs e)
        {
            Infragistics.Win.UltraWinDock.DockableControlPane hsDockControlPane;
            Infragistics.Win.UltraWinDock.DockableControlPane ehrDockControlPane;
            Infragistics.Win.UltraWinDock.DockableControlPane patHistDWCControlPane;

            // Each pane is looked up once and checked for null, so a control that is not hosted in
            // a pane is skipped rather than closed.
            hsDockControlPane = this.ultraDockManager1.PaneFromControl(this.reportingHelper);
            ehrDockControlPane = this.ultraDockManager1.PaneFromControl(this.patientHistoryContainer1);
            // Checking Contains before the indexer keeps a missing key from being read; the
            // missing pane is logged and left alone.
            if (this.ultraDockManager1.ControlPanes.Contains("PatientHistoryDWC"))
            {
                patHistDWCControlPane = this.ultraDockManager1.ControlPanes["PatientHistoryDWC"];
            }
            else
            {
                patHistDWCControlPane = null;
                if (UI.Main_Components.UniqueLayout.UniqueLayoutManager.SavingLayoutLogger.IsErrorEnabled)
                    UI.Main_Components.UniqueLayout.UniqueLayoutManager.SavingLayoutLogger.Error("RISShellView_Shown PatientHistoryDWC is missing from ultraDockManager1 - ignoring it");            
            }
            if (hsDockControlPane != null)
            {
                hsDockControlPane.Closed = true;
            }

            if (ehrDockControlPane != null)
            {
                ehrDockControlPane.Closed = true;
            }

            if (patHistDWCControlPane != null)
            {
                patHistDWCControlPane.Closed = true;
            }

            // The pane is looked up again for each access, so both the pane and the dock area that
            // contains it are reopened.
            if (this.ultraDockManager1.PaneFromControl(this.NavigationExplorerBar) != null)
            {
                this.ultraDockManager1.PaneFromControl(this.NavigationExplorerBar).Closed = false;
                this.ultraDockManager1.PaneFromControl(this.NavigationExplorerBar).DockAreaPane.Closed = false;
            }

            this.ultraMdiManager.CreationFilter = new UI.Main_Components.RISShell.UltraMdiManagerUIElement();            
        }        
        
        /// <summary>
        /// ShowSettingMdiMenu
        /// </summary>
        public void ShowSettingMdiMenu()
        {
            System.Windows.Forms.Form activeForm = getInstance().ultraMdiManager.ActiveTab.Form;
            System.Drawing.Point ctrlLocation = activeForm.PointToScreen(System.Drawing.Point.Empty);
            contextMenuSettings.Visible = true;
            if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                // In right-to-left layout, the menu is moved left of the form's screen origin by
                // the form's width, 3 pixels below its top.
                this.contextMenuSettings.Show(new System.Drawing.Point(ctrlLocation.X - activeForm.Width, ctrlLocation.Y + 3));
            }
            else
            {
                // Aligns the menu's right edge with the form's right edge: form at screen (100,
                // 50), 800 wide, menu 200 wide gives (700, 53).
                this.contextMenuSettings.Show(new System.Drawing.Point(ctrlLocation.X + activeForm.Width - contextMenuSettings.Width, ctrlLocation.Y + 3));
            }
        }

        private void ultraDockManager1_BeforeDockChangeStart(object sender, Infragistics.Win.UltraWinDock.CancelablePaneEventArgs e)
        {
            // Checks for null and blank keys before comparing, so a pane without a key is never
            // cancelled.
            if (e != null && e.Pane != null && (!e.Pane.Key.IsNullEmptyOrSpaces()) && (e.Pane.Key.Equals("NavigationExplorerBar")))
            {
                    e.Cancel = true;
            }
            // The layout is backed up and the flag is set even when the change was just cancelled.
            UI.Main_Components.UniqueLayout.UniqueLayoutManager.getInstance().BackupUltraDockMngerLayout(this);
            this.mIsLayoutRecentlyChanged = true;
        }

        /// <summary>
        /// Adds item at the specified index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="button"></param>
        /// <exception cref="ArgumentOutOfRangeException">The <paramref name="index"/> parameter is less than 0 or greater than <see cref="System.Collections.IList.Count"/>.</exception>
        /// <exception cref="ArgumentNullException">The <paramref name="button"/> parameter is null.</exception>
        public void AddItemToToolStrip(int index, System.Windows.Forms.ToolStripItem button)
        {
            toolStrip1.Items.Insert(index, button);
        }        

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {            
            Logging.Logger.Log(101102);

            // The toolbar display style is set before base.Dispose runs, while the toolbars
            // manager is still in place.
            this.ultraToolbarsManager1.FormDisplayStyle = Infragistics.Win.UltraWinToolbars.FormDisplayStyle.ToolCaptionOnly;            

            if (disposing && this.components != null)
            {
                // The designer container is disposed only on an explicit dispose, not from a
                // finalizer.
                this.components.Dispose();
            }

            // The handler is removed on both paths, before the base dispose.
            this.SizeChanged -= RISShellView_SizeChanged;
            base.Dispose(disposing);
        }

    }
}
