/*
 * Moves keyboard focus to a control whose name is given by the "ClientArea" initialisation
 * argument. It first searches the active tab page's control tree for an exact name match, also
 * checking ToolStrip items without regard to case. If that finds nothing, it searches every pane
 * of the shell's dock manager without regard to case, and selects the TabPage that holds the
 * match. A found Control is made a tab stop and focused, while a found ToolStripItem is clicked.
 * With an empty name, DoAction does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions.ReportActions
{
    class SetFocusToWindowArea : IShellAction
    {
        /// <summary>
        /// Stays empty unless Initialize receives a "ClientArea" entry; empty disables DoAction.
        /// </summary>
        private string mClientArea = String.Empty;

        #region IShellAction Members

        public void Initialize(Dictionary<string, string> aArgs)
        {
            if (aArgs.ContainsKey("ClientArea"))
            {
                mClientArea = aArgs["ClientArea"];
            }
        }

        public void DoAction(List<RISContext> contexts)
        {
            throw new NotSupportedException();
        }

        public void DoAction(RISContext context)
        {
            throw new NotSupportedException();
        }

        public void DoAction(bool bDoGetData)
        {
            throw new NotSupportedException();
        }

        public void DoAction()
        {
            var currentForm = RISShellView.getInstance().getActiveTabPage();

            if(!string.IsNullOrEmpty(mClientArea))
            {
                // Control names must match exactly, including case; only ToolStrip items are
                // compared ignoring case.
                object control = SearchControls(currentForm, mClientArea);

                if (control == null)
                {
                    // In the fallback, each pane's own control is inserted at index 0, so it is
                    // checked before its descendants. The break only leaves the inner loop, so
                    // later panes are still searched.
                    foreach (DockableControlPane pane in RISShellView.getInstance().ultraDockManager1.ControlPanes.All)
                    {
                        // The pane's own control is searched too (the navigation bar is one).
                        ArrayList paneControls = ControlHelper.GetControls(pane.Control);
                        if (pane.Control != null)
                        {
                            paneControls.Insert(0, pane.Control);
                        }
                        foreach (Control control2 in paneControls)
                        {
                            if (control2.Name.ToUpper().Equals(mClientArea.ToUpper()))
                            {
                                //parent tab page...
                                Control comparentTabPage = control2.Parent;

                                // Walks up the Parent chain until it reaches a TabPage, or null if
                                // there is none.
                                for (; comparentTabPage != null; comparentTabPage = comparentTabPage.Parent)
                                {
                                    if (comparentTabPage is TabPage)
                                    {
                                        break;
                                    }
                                }
                                Control comparentTabCtrol = comparentTabPage;
                                //find the parent of parenttabpage- it should be tabcontrol
                                if (comparentTabPage != null)
                                {
                                    // Continues upward from that TabPage to the first TabControl
                                    // ancestor.
                                    for (; comparentTabCtrol != null; comparentTabCtrol = comparentTabCtrol.Parent)
                                    {
                                        if (comparentTabCtrol is TabControl)
                                        {
                                            break;
                                        }
                                    }
                                }
                                // Selecting the tab makes a hidden page visible before focusing.
                                // If either ancestor is missing, focus is still attempted.
                                if (comparentTabCtrol != null && comparentTabPage != null)
                                {
                                    TabControl tabCtrolObj = comparentTabCtrol as TabControl;
                                    TabPage tabPageObj = comparentTabPage as TabPage;
                                    tabCtrolObj.SelectedTab = tabPageObj;
                                }
                                control2.Focus();
                                control2.Select();
                                control2.BringToFront();
                                control = control2;
                                break;
                            }
                        }
                    }
                }

                if (control != null)
                {
                    //if it is a control then place the cursor in it.
                    if (control is Control)
                    {
                        Control ctrl = control as Control;
                        // TabStop is forced on because SelectNextControl below is called with
                        // tabStopOnly set to true.
                        if (!ctrl.TabStop)
                        {
                            ctrl.TabStop = true;
                        }
                        // This moves to the control after ctrl in the form's tab order, wrapping
                        // around; Focus is the fallback when nothing can be selected.
                        if (!currentForm.SelectNextControl(ctrl, true, true, true, true))
                        {
                            ctrl.Focus();
                        }

                        // Focus is taken back onto ctrl regardless of what SelectNextControl
                        // chose.
                        ctrl.Focus();
                        if (ctrl is FlowLayoutPanel)
                        {
                            // Starting from the panel itself, this moves focus into the panel's
                            // first tab-stop child.
                            ctrl.SelectNextControl(control as Control, true, true, true, true);
                        }
                    }
                        // do a click if it is a button of sort
                    if (control is ToolStripItem)
                    {
                        // Only SearchControls can return a ToolStripItem; PerformClick raises its
                        // Click event.
                        ToolStripItem ctrl = control as ToolStripItem;
                        ctrl.PerformClick();
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search. For each child it checks the name first, then recurses if the child
        /// has controls. A ToolStrip's items are checked only when the strip has no child controls.
        /// </summary>
        private object SearchControls(object aControl, string asName)
        {
            if (aControl is Control)
            {
                // Search through all controls 
                foreach (Control ctrl in (aControl as Control).Controls)
                {
                    if (ctrl.Name == asName) 
                    {
                        return ctrl; 
                    }
                    else if (ctrl.Controls.Count > 0) 
                    {
                        object objReturn = SearchControls(ctrl, asName);
                        if (objReturn != null)
                            return objReturn; 
                    }
                    else if (ctrl is ToolStrip)
                    {
                        foreach (ToolStripItem item in (ctrl as ToolStrip).Items)
                        {
                            if (item.Name.ToLower().Equals(asName.ToLower()))
                            {
                                return item;
                            }
                        }
                    }
                }
            }
            // Returns null when aControl is not a Control or no match is found.
            return null;
        }
        #endregion
    }
}
