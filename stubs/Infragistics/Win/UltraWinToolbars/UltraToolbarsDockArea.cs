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
        private int mOpenMenus, mBuiltWidth;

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

        /// <summary>The ribbon's groups are laid out for the width.</summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Width != mBuiltWidth && mDockedPosition == DockedPosition.Top && mManager != null && mManager.Ribbon.Visible) ScheduleRebuild();
        }

        /// <summary>While one of its menus is open, the strip that holds it stays; the rebuild waits for the menu to close.</summary>
        private void TrackOpenMenu(ToolStripDropDownItem item)
        {
            item.DropDownOpened += delegate { mOpenMenus++; };
            item.DropDownClosed += delegate
            {
                mOpenMenus = Math.Max(0, mOpenMenus - 1);
                if (mOpenMenus == 0 && mDirty) ScheduleRebuild();
            };
        }

        /// <summary>Rebuilds the shown items from the manager's tools, ribbon and toolbars.</summary>
        private void Rebuild()
        {
            mRebuildPosted = false;
            if (IsDisposed || mManager == null || mOpenMenus > 0) return;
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
                    ToolStrip strip = new AreaStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = IsVertical ? DockStyle.Left : DockStyle.Top };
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
                foreach (ToolStripItem item in new List<ToolStripItem>(EnumerateItems(ts)))
                {
                    ToolStripControlHost host = item as ToolStripControlHost;
                    if (host == null || host.Control == null) continue;
                    // A host disposes its control with it: it leaves the strip first.
                    ts.Items.Remove(host);
                    if (host.Control.Parent == ts) ts.Controls.Remove(host.Control);
                }
            }
            foreach (Control child in new List<Control>(EnumerateChildren(c))) ReleaseAndDispose(child);
            if (!c.IsDisposed) c.Dispose();
        }

        private static IEnumerable<Control> EnumerateChildren(Control c)
        {
            foreach (Control child in c.Controls) yield return child;
        }

        private static IEnumerable<ToolStripItem> EnumerateItems(ToolStrip ts)
        {
            foreach (ToolStripItem item in ts.Items) yield return item;
        }

        private bool IsVertical { get { return mDockedPosition == DockedPosition.Left || mDockedPosition == DockedPosition.Right; } }

        /// <summary>
        /// The ribbon's quick access toolbar is never drawn here, though its Tools collection is
        /// kept; the library's ribbon shows it next to the tabs.
        /// </summary>
        private int BuildRibbon()
        {
            Ribbon ribbon = mManager.Ribbon;
            RibbonTab selected = ribbon.SelectedTab;
            ToolStrip header = new AreaStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top, Height = HeaderHeight, RenderMode = ToolStripRenderMode.System };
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
            TrackOpenMenu(appMenu);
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
                // Only ShowMinimizeRibbonMenuItem is acted on. The stub never shows the quick
                // access toolbar items that the library's toolbar list menu offers, whatever the
                // other two flags say.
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
                FlowLayoutPanel body = new FlowLayoutPanel { Dock = DockStyle.Top, Height = BodyHeight, WrapContents = false, AutoScroll = true, BackColor = SystemColors.ControlLightLight };
                List<RibbonGroup> groups = new List<RibbonGroup>();
                List<Panel> panels = new List<Panel>();
                foreach (RibbonGroup group in selected.Groups)
                {
                    if (!group.Visible) continue;
                    groups.Add(group);
                    panels.Add(BuildGroup(group, true));
                }
                // As a ribbon does, the widest group of large tools shows small ones until the groups fit the width.
                List<int> large = new List<int>();
                for (int i = 0; i < panels.Count; i++) if (panels[i] != null) large.Add(i);
                // The library's ribbon can also collapse a group into a single drop-down button.
                // This stub stops at small tools, and any width still left over is reached through
                // the body's scrolling.
                while (large.Count > 0 && WidthOf(panels) > Width)
                {
                    int widest = large[0];
                    foreach (int i in large) if (panels[i].Width > panels[widest].Width) widest = i;
                    large.Remove(widest);
                    panels[widest].Dispose();
                    panels[widest] = BuildGroup(groups[widest], false);
                }
                foreach (Panel panel in panels) if (panel != null) body.Controls.Add(panel);
                Controls.Add(body);
                height += BodyHeight;
            }
            Controls.Add(header);
            mBuiltWidth = Width;
            return height;
        }

        private static int WidthOf(List<Panel> panels)
        {
            int width = 0;
            foreach (Panel panel in panels) if (panel != null) width += panel.Width + panel.Margin.Horizontal;
            return width + 8;
        }

        /// <summary>A group's tools, in columns of as many as the group's height holds: large tools one a column, small ones three.</summary>
        private Panel BuildGroup(RibbonGroup group, bool large)
        {
            ToolStrip strip = new AreaStrip
            {
                GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Fill, ImageScalingSize = large ? new Size(32, 32) : new Size(16, 16),
                RenderMode = ToolStripRenderMode.System, BackColor = SystemColors.ControlLightLight, CanOverflow = false, LayoutStyle = ToolStripLayoutStyle.Flow
            };
            ((FlowLayoutSettings)strip.LayoutSettings).FlowDirection = FlowDirection.TopDown;
            foreach (ToolBase t in group.Tools) AddItem(strip.Items, t, false, large);
            int width = 0, column = 0, rows = 0, height = BodyHeight - 6 - 16 - strip.Padding.Vertical;
            foreach (ToolStripItem item in strip.Items)
            {
                if (!item.Available) continue;
                item.Margin = new Padding(0, 0, 0, 1);
                Size size = item.GetPreferredSize(Size.Empty) + item.Margin.Size;
                // A large tool's image stands above its text: it fills a column; a small tool's image widens it.
                if (item.Image != null && item.TextImageRelation == TextImageRelation.ImageAboveText) size.Height = height;
                else if (item.Image != null) size.Width += strip.ImageScalingSize.Width + 4;
                if (rows > 0 && (rows + 1) * size.Height > height)
                {
                    width += column;
                    column = rows = 0;
                }
                column = Math.Max(column, size.Width + 10);
                rows++;
            }
            width += column;
            if (width == 0)
            {
                strip.Dispose();
                return null;
            }
            Label caption = new Label { Text = group.Caption, Dock = DockStyle.Bottom, Height = 16, TextAlign = ContentAlignment.MiddleCenter, ForeColor = SystemColors.GrayText };
            Panel panel = new Panel { Height = BodyHeight - 6, Margin = new Padding(2, 2, 6, 2) };
            panel.Controls.Add(strip);
            panel.Controls.Add(caption);
            panel.Width = Math.Max(width + strip.Padding.Horizontal + 4, TextRenderer.MeasureText(group.Caption ?? string.Empty, Font).Width + 10);
            return panel;
        }

        /// <summary>Makes the WinForms item for one tool placement; its click performs the tool.</summary>
        private ToolStripItem AddItem(ToolStripItemCollection items, ToolBase tool, bool inMenu, bool allowLarge = true)
        {
            SharedProps sp = tool.SharedProps;
            InstanceProps ip = tool.InstanceProps;
            bool large = allowLarge && !inMenu && (ip.PreferredSizeOnRibbon == RibbonToolSize.Large || ip.MinimumSizeOnRibbon == RibbonToolSize.Large);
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
                TrackOpenMenu(dd);
                item = dd;
            }
            else if (container != null)
            {
                Control c = container.Control;
                if (c == null) return null;
                // The tool shows the control it hosts, whatever the control's own Visible said.
                c.VisibleChanged -= KeepHostedControlShown;
                c.VisibleChanged += KeepHostedControlShown;
                c.Layout -= FitHostedControl;
                c.Layout += FitHostedControl;
                c.Visible = true;
                ToolStripControlHost host = new ToolStripControlHost(c) { AutoSize = false };
                host.Size = new Size(Math.Max(ip.Width > 0 ? ip.Width : sp.Width > 0 ? sp.Width : c.Width, c.GetPreferredSize(Size.Empty).Width), Math.Min(c.Height, HeaderHeight - 3));
                c.Size = host.Size;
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

        private void KeepHostedControlShown(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            ToolStripControlHost host = HostOf(c);
            if (!c.Visible && host != null && ((ToolBase)host.Tag).VisibleResolved) c.Visible = true;
        }

        /// <summary>The tool grows with what its control shows (a tool strip whose texts change).</summary>
        private void FitHostedControl(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            ToolStripControlHost host = HostOf(c);
            if (host == null) return;
            host.Width = Math.Max(host.Width, c.GetPreferredSize(Size.Empty).Width);
            if (c.Width != host.Width) c.Width = host.Width;
        }

        private ToolStripControlHost HostOf(Control c)
        {
            ToolStrip strip = c.Parent as ToolStrip;
            if (strip == null || strip.Parent != this) return null;
            foreach (ToolStripItem item in strip.Items)
            {
                ToolStripControlHost host = item as ToolStripControlHost;
                if (host != null && host.Control == c) return host;
            }
            return null;
        }

        /// <summary>A strip of the dock area: when it goes, it lets go of the keyboard that its menus took.</summary>
        private class AreaStrip : ToolStrip
        {
            protected override void Dispose(bool disposing)
            {
                if (disposing) ProcessDialogKey(Keys.Escape);
                base.Dispose(disposing);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && mManager != null) mManager.UnregisterDockArea(this);
            base.Dispose(disposing);
        }
    }
}
