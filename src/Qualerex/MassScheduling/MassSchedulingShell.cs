/*
 * A Mass Scheduling window that hosts views in a tab workspace, draws each tab itself, and shows a
 * close image on every tab except the first. A mouse-up over the selected tab's close image closes
 * that view and removes its tab. On activation it hands key handling away from the main
 * RISShellView and hides its navigation pane; on deactivation it gives key handling back. A timer
 * asks the active view to refresh its data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Qualerex.CompositeUI.Common;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Properties;

namespace Qualerex.MassScheduling
{
    public partial class MassSchedulingShell : RISForm, ICompositElement
    {
        // holds the action to perform when this element is activated
        public Action ElementActivatedAction { get; set; }

        /// <summary>
        /// Set true on Activated and false on Deactivate.
        /// </summary>
        public bool IsElementActivated { get; set; }
        public bool IsElementClosing { get; set; }
        /// <summary>
        /// Starts true, so the first activation only clears it; ElementActivatedAction runs from
        /// the second activation on.
        /// </summary>
        private bool IsFirstLoad { get; set; }

        protected decimal mScreeningGroupTypeKey = -1;
        public decimal ScreeningGroupTypeKey
        {
            get { return mScreeningGroupTypeKey; }
            set { mScreeningGroupTypeKey = value; }
        }

        /// <summary>
        /// Used as the tab padding and to place the close image. _imgHitArea sets where clicks are
        /// tested, so keep the two in step.
        /// </summary>
        private Point _imageLocation = new Point(16, 3);
        private Point _imgHitArea = new Point(16, 3);

        public MassSchedulingShell()
        {
            InitializeComponent();
            // The configured value is in seconds and replaces the designer's interval: 300 becomes
            // 300000 ms.
            refreshTimer.Interval = (int)(((SystemConfiguration)GUIConfiguration.getInstance()).MassSchedulingAdminRefresh * 1000);
            mShowNavBar = false;
            NavBarTag = "";
            IsFirstLoad = true;

            // DrawItem is only raised in owner-draw mode. The padding widens each tab to leave
            // room for the close image.
            MainWorkspace.DrawMode = TabDrawMode.OwnerDrawFixed;
            MainWorkspace.Padding = _imageLocation;
            MainWorkspace.DrawItem += new DrawItemEventHandler(MainWorkspace_DrawItem);

            MainWorkspace.MouseUp += new MouseEventHandler(MainWorkspace_MouseUp);
        }

        private void MainWorkspace_DrawItem(object sender, DrawItemEventArgs e)
        {
            Image newImage = Resources.close_16;
            Rectangle tabRect = e.Bounds;
            tabRect = MainWorkspace.GetTabRect(e.Index);
            tabRect.Offset(2, 2);
            Brush textBrush = new SolidBrush(Color.Black);
            if (MainWorkspace.SelectedIndex == e.Index)
            {
                e.Graphics.FillRectangle(new SolidBrush(SystemColors.Highlight), e.Bounds);
                textBrush = new SolidBrush(SystemColors.HighlightText);
            }
            Font tabFont = this.Font;
            string tabName = this.MainWorkspace.TabPages[e.Index].Text;
            e.Graphics.DrawString(tabName, tabFont, textBrush, new PointF(tabRect.X, tabRect.Y));
            // Tab 0 gets no close image, which matches the early return in MainWorkspace_MouseUp.
            if (e.Index != 0)
            {
                // For a tab with X=100 and Width=80, tabRect.X is 102 after the offset, so the
                // image goes at 102+80-16-3=163. Y is fixed at 6.
                e.Graphics.DrawImage(newImage, new Point(tabRect.X + (MainWorkspace.GetTabRect(e.Index).Width - _imageLocation.X - 3), _imageLocation.Y + 3));
            }
        }

        private void MainWorkspace_MouseUp(object sender, MouseEventArgs e)
        {
            TabControl tabs = (TabControl)sender;

            //Looking at if they clicked the first tab, which cannot be closed.  
            if (tabs.SelectedIndex == 0) return;

            Point p = e.Location;
            int pointeroffset = 0;

            // The 16x16 hit box starts Width-16 to the right of the tab's left edge and 3 below
            // its top. For X=100 and Width=80 it covers x 164–180.
            pointeroffset = MainWorkspace.GetTabRect(tabs.SelectedIndex).Width - _imgHitArea.X;

            Rectangle r = MainWorkspace.GetTabRect(tabs.SelectedIndex);
            r.Offset(pointeroffset, _imgHitArea.Y);
            r.Width = 16;
            r.Height = 16;

            if (r.Contains(p))
            {
                int prev = tabs.SelectedIndex;

                try
                {
                    tabs.SuspendLayout();
                    TabPage tabPage = tabs.TabPages[tabs.SelectedIndex];
                    if (prev > 0)
                    {
                        // Moves to the right-hand neighbour if there is one, otherwise the left.
                        // With 3 tabs, closing index 2 selects 1 and closing index 1 selects 2.
                        // Index 0 is never selected here.
                        int next = tabs.TabPages.Count - 1 > prev ? prev + 1 : prev - 1;
                        if (next != 0)
                        {
                            tabs.SelectedIndex = next;
                        }
                    }
                    // Close the control first, then remove the tabpage. 
                    MainWorkspace.Close(tabPage.Controls[0]);

                    tabs.TabPages.Remove(tabPage);
                }
                finally
                {
                    tabs.ResumeLayout();
                }
            }
        }

        private void MassSchedulingShell_Activated(object sender, EventArgs e)
        {
            RISShellView.getInstance().DeregisterKeyPress();
            IsElementActivated = true;
            // Closes the shell's navigation explorer pane each time this window gains focus.
            RISShellView.getInstance().ultraDockManager1.ControlPanes[RISShellView.getInstance().NavigationExplorerBar].Close();

            if (ElementActivatedAction != null && IsFirstLoad == false)
            {
                ElementActivatedAction();
            }
            else
            {
                IsFirstLoad = false;
            }
        }

        private void MassSchedulingShell_Deactivate(object sender, EventArgs e)
        {
            IsElementActivated = false;
            // Pairs with DeregisterKeyPress in Activated.
            RISShellView.getInstance().RegisterKeyPress();
        }

        private void MassSchedulingShell_FormClosing(object sender, FormClosingEventArgs e)
        {
            IsElementClosing = true;

            // Closes every hosted view when the window closes.
            foreach (object control in MainWorkspace.SmartParts)
            {
                this.MainWorkspace.Close(control);
            }
        }
        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            System.Console.WriteLine("refreshTimer_Tick");
            // Only a view that implements ICustomView is refreshed; any other active view is
            // skipped.
            ICustomView element = MainWorkspace.ActiveSmartPart as ICustomView;
            if (element != null)
                element.RefreshData();
        }
    }
}
