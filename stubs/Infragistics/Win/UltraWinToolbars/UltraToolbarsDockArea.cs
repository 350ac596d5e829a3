// Part of the Infragistics stand-in: a toolbars dock area on a form edge; the top one draws the ribbon (application menu, tabs, groups of tools) and the toolbars.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public class UltraToolbarsDockArea : Control
    {
        private const int HeaderHeight = 28;
        private const int BodyHeight = 96;
        private UltraToolbarsManager mManager;
        private DockedPosition mDockedPosition;
        private bool mRebuildPosted, mDirty = true;

        public UltraToolbarsDockArea()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        public UltraToolbarsDockArea(UltraToolbarsManager manager, DockedPosition position) : this()
        {
            DockedPosition = position;
            ToolbarsManager = manager;
        }

        public int InitialResizeAreaExtent { get; set; }

        public DockedPosition DockedPosition
        {
            get { return mDockedPosition; }
            set
            {
                mDockedPosition = value;
                Dock = value == DockedPosition.Left ? DockStyle.Left : value == DockedPosition.Right ? DockStyle.Right
                    : value == DockedPosition.Bottom ? DockStyle.Bottom : DockStyle.Top;
            }
        }

        public UltraToolbarsManager ToolbarsManager
        {
            get { return mManager; }
            set
            {
                if (mManager != null) mManager.UnregisterDockArea(this);
                mManager = value;
                if (mManager != null) mManager.RegisterDockArea(this);
            }
        }

        internal void ScheduleRebuild()
        {
            mDirty = true;
            if (mRebuildPosted || !IsHandleCreated || IsDisposed) return;
            mRebuildPosted = true;
            BeginInvoke(new Action(Rebuild));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (mDirty) ScheduleRebuild();
        }

        /// <summary>Rebuilds the shown items from the manager's tools, ribbon and toolbars.</summary>
        private void Rebuild()
        {
            mRebuildPosted = false;
            if (IsDisposed || mManager == null) return;
            mDirty = false;
            SuspendLayout();
            try
            {
                List<Control> old = new List<Control>();
                foreach (Control c in Controls) old.Add(c);
                Controls.Clear();
                foreach (Control c in old) ReleaseAndDispose(c);
                int extent = 0;
                if (mDockedPosition == DockedPosition.Top && mManager.Ribbon.Visible) extent += BuildRibbon();
                foreach (UltraToolbar tb in mManager.Toolbars)
                {
                    if (!tb.Visible || tb.DockedPosition != mDockedPosition) continue;
                    ToolStrip strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = IsVertical ? DockStyle.Left : DockStyle.Top };
                    if (IsVertical) strip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
                    foreach (ToolBase t in tb.Tools) AddItem(strip.Items, t, false);
                    Controls.Add(strip);
                    strip.BringToFront();
                    extent += IsVertical ? strip.Width : strip.Height;
                }
                if (IsVertical) Width = extent;
                else Height = extent;
            }
            finally
            {
                ResumeLayout(true);
            }
        }

        /// <summary>Takes hosted program controls out of an old strip, then disposes the strip.</summary>
        private static void ReleaseAndDispose(Control c)
        {
            ToolStrip ts = c as ToolStrip;
            if (ts != null)
            {
                foreach (ToolStripItem item in ts.Items)
                {
                    ToolStripControlHost host = item as ToolStripControlHost;
                    if (host != null && host.Control != null && host.Control.Parent == ts) ts.Controls.Remove(host.Control);
                }
            }
            foreach (Control child in new List<Control>(EnumerateChildren(c))) ReleaseAndDispose(child);
            if (!c.IsDisposed) c.Dispose();
        }

        private static IEnumerable<Control> EnumerateChildren(Control c)
        {
            foreach (Control child in c.Controls) yield return child;
        }

        private bool IsVertical { get { return mDockedPosition == DockedPosition.Left || mDockedPosition == DockedPosition.Right; } }

        private int BuildRibbon()
        {
            Ribbon ribbon = mManager.Ribbon;
            RibbonTab selected = ribbon.SelectedTab;
            ToolStrip header = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top, Height = HeaderHeight, RenderMode = ToolStripRenderMode.System };
            ToolStripDropDownButton appMenu = new ToolStripDropDownButton("File") { ShowDropDownArrow = false, Font = new Font(Font, FontStyle.Bold) };
            appMenu.DropDownOpening += delegate
            {
                appMenu.DropDownItems.Clear();
                if (!mManager.OnBeforeApplicationMenuDropDown()) return;
                foreach (ToolBase t in ribbon.ApplicationMenu.ToolAreaLeft.Tools) AddItem(appMenu.DropDownItems, t, true);
                if (ribbon.ApplicationMenu.ToolAreaRight.Tools.Count > 0 && appMenu.DropDownItems.Count > 0) appMenu.DropDownItems.Add(new ToolStripSeparator());
                foreach (ToolBase t in ribbon.ApplicationMenu.ToolAreaRight.Tools) AddItem(appMenu.DropDownItems, t, true);
            };
            appMenu.DropDownItems.Add(new ToolStripMenuItem(string.Empty));
            header.Items.Add(appMenu);
            foreach (RibbonTab tab in ribbon.Tabs)
            {
                if (!tab.Visible) continue;
                RibbonTab captured = tab;
                ToolStripButton b = new ToolStripButton(tab.Caption) { Checked = tab == selected, Tag = tab, AccessibleName = tab.Settings.Tag as string };
                b.Click += delegate
                {
                    if (ribbon.IsMinimized) ribbon.IsMinimized = false;
                    ribbon.SelectedTab = captured;
                };
                b.DoubleClick += delegate { ribbon.IsMinimized = !ribbon.IsMinimized; };
                b.DoubleClickEnabled = true;
                header.Items.Add(b);
            }
            foreach (ToolBase t in ribbon.TabItemToolbar.Tools)
            {
                ToolStripItem item = AddItem(header.Items, t, false);
                if (item != null) item.Alignment = ToolStripItemAlignment.Right;
            }
            header.MouseUp += delegate (object s, MouseEventArgs e)
            {
                if (e.Button != MouseButtons.Right) return;
                BeforeToolbarListDropdownEventArgs be = new BeforeToolbarListDropdownEventArgs();
                mManager.OnBeforeToolbarListDropdown(be);
                if (be.Cancel || !be.ShowMinimizeRibbonMenuItem) return;
                ContextMenuStrip menu = new ContextMenuStrip();
                ToolStripMenuItem minimize = new ToolStripMenuItem(Resources.Customizer.GetString("MinimizeRibbon", "Minimize the Ribbon")) { Checked = ribbon.IsMinimized };
                minimize.Click += delegate { ribbon.IsMinimized = !ribbon.IsMinimized; };
                menu.Items.Add(minimize);
                menu.Show(header, e.Location);
            };
            int height = HeaderHeight;
            if (!ribbon.IsMinimized && selected != null)
            {
                FlowLayoutPanel body = new FlowLayoutPanel { Dock = DockStyle.Top, Height = BodyHeight, WrapContents = false, AutoScroll = false, BackColor = SystemColors.ControlLightLight };
                foreach (RibbonGroup group in selected.Groups)
                {
                    if (!group.Visible) continue;
                    Panel groupPanel = BuildGroup(group);
                    if (groupPanel != null) body.Controls.Add(groupPanel);
                }
                Controls.Add(body);
                height += BodyHeight;
            }
            Controls.Add(header);
            return height;
        }

        private Panel BuildGroup(RibbonGroup group)
        {
            ToolStrip strip = new ToolStrip
            {
                GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Fill, ImageScalingSize = new Size(32, 32),
                RenderMode = ToolStripRenderMode.System, BackColor = SystemColors.ControlLightLight, CanOverflow = false
            };
            foreach (ToolBase t in group.Tools) AddItem(strip.Items, t, false);
            bool anyVisible = false;
            foreach (ToolStripItem item in strip.Items) anyVisible |= item.Available;
            if (!anyVisible)
            {
                strip.Dispose();
                return null;
            }
            Label caption = new Label { Text = group.Caption, Dock = DockStyle.Bottom, Height = 16, TextAlign = ContentAlignment.MiddleCenter, ForeColor = SystemColors.GrayText };
            Panel panel = new Panel { Height = BodyHeight - 6, Margin = new Padding(2, 2, 6, 2) };
            panel.Controls.Add(strip);
            panel.Controls.Add(caption);
            int width = 8;
            foreach (ToolStripItem item in strip.Items)
            {
                if (item.Available) width += item.GetPreferredSize(Size.Empty).Width + 4;
            }
            panel.Width = Math.Max(width, TextRenderer.MeasureText(group.Caption ?? string.Empty, Font).Width + 10);
            return panel;
        }

        /// <summary>Makes the WinForms item for one tool placement; its click performs the tool.</summary>
        private ToolStripItem AddItem(ToolStripItemCollection items, ToolBase tool, bool inMenu)
        {
            SharedProps sp = tool.SharedProps;
            InstanceProps ip = tool.InstanceProps;
            bool large = !inMenu && (ip.PreferredSizeOnRibbon == RibbonToolSize.Large || ip.MinimumSizeOnRibbon == RibbonToolSize.Large);
            Image image = (large ? ip.AppearancesLarge.GetImage() ?? sp.AppearancesLarge.GetImage() : null)
                ?? ip.AppearancesSmall.GetImage() ?? sp.AppearancesSmall.GetImage() ?? ip.AppearancesLarge.GetImage() ?? sp.AppearancesLarge.GetImage();
            string caption = tool.CaptionResolved;
            ToolStripItem item;
            PopupMenuTool popup = tool as PopupMenuTool;
            ControlContainerTool container = tool as ControlContainerTool;
            if (popup != null)
            {
                ToolStripDropDownItem dd = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem(caption, image) : new ToolStripDropDownButton(caption, image);
                dd.DropDownItems.Add(new ToolStripMenuItem(string.Empty));
                dd.DropDownOpening += delegate
                {
                    popup.OnDropDown();
                    dd.DropDownItems.Clear();
                    foreach (ToolBase t in popup.Tools) AddItem(dd.DropDownItems, t, true);
                };
                item = dd;
            }
            else if (container != null)
            {
                Control c = container.Control;
                if (c == null) return null;
                ToolStripControlHost host = new ToolStripControlHost(c) { AutoSize = false };
                host.Size = new Size(ip.Width > 0 ? ip.Width : sp.Width > 0 ? sp.Width : c.Width, Math.Min(c.Height, HeaderHeight - 3));
                item = host;
            }
            else if (tool is LabelTool)
            {
                item = new ToolStripLabel(caption, image);
            }
            else if (tool is ComboBoxTool)
            {
                ComboBoxTool combo = (ComboBoxTool)tool;
                ToolStripComboBox cb = new ToolStripComboBox();
                foreach (ValueListItem vi in combo.ValueList.ValueListItems) cb.Items.Add(vi);
                cb.SelectedIndexChanged += delegate
                {
                    ValueListItem vi = cb.SelectedItem as ValueListItem;
                    combo.Value = vi == null ? null : vi.DataValue;
                    combo.Text = cb.Text;
                    combo.PerformClick();
                };
                item = cb;
            }
            else if (tool is TextBoxTool)
            {
                TextBoxTool tb = (TextBoxTool)tool;
                ToolStripTextBox box = new ToolStripTextBox { Text = tb.Text ?? string.Empty };
                box.TextChanged += delegate { tb.Text = box.Text; };
                box.KeyDown += delegate (object s, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) tb.PerformClick(); };
                item = box;
            }
            else
            {
                ToolStripItem b = inMenu ? (ToolStripItem)new ToolStripMenuItem(caption, image) : new ToolStripButton(caption, image);
                StateButtonTool state = tool as StateButtonTool;
                if (state != null)
                {
                    if (b is ToolStripMenuItem) ((ToolStripMenuItem)b).Checked = state.Checked;
                    else ((ToolStripButton)b).Checked = state.Checked;
                }
                if (inMenu && sp.Shortcut != Shortcut.None) ((ToolStripMenuItem)b).ShortcutKeys = (Keys)sp.Shortcut;
                b.Click += delegate { tool.PerformClick(); };
                item = b;
            }
            if (!inMenu && !(item is ToolStripControlHost))
            {
                item.DisplayStyle = image == null ? ToolStripItemDisplayStyle.Text : sp.DisplayStyle == ToolDisplayStyle.ImageOnlyOnToolbars ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
                item.TextImageRelation = large ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText;
                if (large) item.ImageScaling = ToolStripItemImageScaling.SizeToFit;
            }
            item.Tag = tool;
            item.Name = tool.Key;
            item.AccessibleName = sp.AccessibleName;
            item.ToolTipText = mManager.ShowToolTips ? sp.ToolTipText : null;
            item.Enabled = sp.Enabled;
            item.Available = tool.VisibleResolved;
            items.Add(item);
            return item;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && mManager != null) mManager.UnregisterDockArea(this);
            base.Dispose(disposing);
        }
    }
}
