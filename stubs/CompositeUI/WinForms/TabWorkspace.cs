// Stand-in for CAB's TabWorkspace: a TabControl that shows each smart part (a control) on its own tab.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace Microsoft.Practices.CompositeUI.WinForms
{
    public class TabWorkspace : TabControl, IWorkspace
    {
        private readonly Dictionary<Control, TabPage> mPages = new Dictionary<Control, TabPage>();
        private readonly List<Control> mOrder = new List<Control>();

        public TabWorkspace()
        {
            SelectedIndexChanged += TabWorkspace_SelectedIndexChanged;
        }

        public event EventHandler<WorkspaceEventArgs> SmartPartActivated;

        public event EventHandler<WorkspaceCancelEventArgs> SmartPartClosing;

        /// <summary>
        /// A copy: callers may close smart parts while they walk it.
        /// </summary>
        public ReadOnlyCollection<object> SmartParts
        {
            get { return new ReadOnlyCollection<object>(mOrder.ConvertAll(c => (object)c)); }
        }

        public object ActiveSmartPart
        {
            get
            {
                TabPage page = SelectedTab;
                foreach (KeyValuePair<Control, TabPage> pair in mPages)
                {
                    if (pair.Value == page)
                    {
                        return pair.Key;
                    }
                }
                return null;
            }
        }

        public void Show(object smartPart)
        {
            Show(smartPart, null);
        }

        public void Show(object smartPart, ISmartPartInfo smartPartInfo)
        {
            Control control = AsControl(smartPart);
            TabPage page;
            if (!mPages.TryGetValue(control, out page))
            {
                string title = smartPartInfo != null && !string.IsNullOrEmpty(smartPartInfo.Title)
                    ? smartPartInfo.Title
                    : (string.IsNullOrEmpty(control.Text) ? control.Name : control.Text);
                page = new TabPage(title);
                if (smartPartInfo != null && !string.IsNullOrEmpty(smartPartInfo.Description))
                {
                    page.ToolTipText = smartPartInfo.Description;
                }
                Form form = control as Form;
                if (form != null)
                {
                    form.TopLevel = false;
                    form.FormBorderStyle = FormBorderStyle.None;
                }
                control.Dock = DockStyle.Fill;
                page.Controls.Add(control);
                control.Visible = true;
                mPages[control] = page;
                mOrder.Add(control);
            }
            else if (smartPartInfo != null && !string.IsNullOrEmpty(smartPartInfo.Title))
            {
                page.Text = smartPartInfo.Title;
            }
            Activate(control);
        }

        public void Activate(object smartPart)
        {
            Control control = AsControl(smartPart);
            TabPage page;
            if (!mPages.TryGetValue(control, out page))
            {
                throw new ArgumentException("The smart part is not in this workspace.");
            }
            if (!TabPages.Contains(page))
            {
                TabPages.Add(page);
            }
            if (SelectedTab != page)
            {
                SelectedTab = page;
            }
            else
            {
                SmartPartActivated?.Invoke(this, new WorkspaceEventArgs(control));
            }
        }

        /// <summary>
        /// Takes the smart part's tab away; Show or Activate brings it back.
        /// </summary>
        public void Hide(object smartPart)
        {
            TabPage page;
            if (mPages.TryGetValue(AsControl(smartPart), out page) && TabPages.Contains(page))
            {
                TabPages.Remove(page);
            }
        }

        /// <summary>
        /// Removes the smart part and its tab and disposes it, unless a SmartPartClosing handler cancels.
        /// </summary>
        public void Close(object smartPart)
        {
            Control control = AsControl(smartPart);
            TabPage page;
            if (!mPages.TryGetValue(control, out page))
            {
                return;
            }
            WorkspaceCancelEventArgs args = new WorkspaceCancelEventArgs(control);
            SmartPartClosing?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }
            mPages.Remove(control);
            mOrder.Remove(control);
            page.Controls.Remove(control);
            if (TabPages.Contains(page))
            {
                TabPages.Remove(page);
            }
            page.Dispose();
            control.Dispose();
        }

        private void TabWorkspace_SelectedIndexChanged(object sender, EventArgs e)
        {
            object active = ActiveSmartPart;
            if (active != null)
            {
                SmartPartActivated?.Invoke(this, new WorkspaceEventArgs(active));
            }
        }

        private static Control AsControl(object smartPart)
        {
            Control control = smartPart as Control;
            if (control == null)
            {
                throw new ArgumentException("A smart part of a TabWorkspace must be a control.");
            }
            return control;
        }
    }
}
