// Part of the Infragistics stand-in: a toolbar tool. Tools with one key share their SharedProps (held by the manager's root tool); each placement is an instance.
using System;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinToolbars
{
    public abstract class ToolBase : IKeyedSubObject
    {
        private readonly string mKey;
        private readonly SharedProps mSharedProps = new SharedProps();
        private readonly InstanceProps mInstanceProps = new InstanceProps();
        internal UltraToolbarsManager mManager;
        internal ToolsCollection mOwnerCollection;

        protected ToolBase(string key)
        {
            mKey = key;
            mSharedProps.Changed += delegate { OnToolChanged(); };
            mInstanceProps.Changed += delegate { OnToolChanged(); };
        }

        public event ToolClickEventHandler ToolClick;

        public string Key { get { return mKey; } }
        public object Tag { get; set; }

        /// <summary>The properties of all tools with this key (those of the manager's root tool).</summary>
        public SharedProps SharedProps
        {
            get
            {
                ToolBase root = RootTool;
                return root != null && root != this ? root.mSharedProps : mSharedProps;
            }
        }

        /// <summary>This tool's own shared-property store (as the designer fills it).</summary>
        public SharedProps SharedPropsInternal { get { return mSharedProps; } }
        public InstanceProps InstanceProps { get { return mInstanceProps; } }

        public UltraToolbarsManager Manager
        {
            get { return mManager ?? (mOwnerCollection == null ? null : mOwnerCollection.Manager); }
        }

        /// <summary>The manager's tool with this key.</summary>
        public ToolBase RootTool
        {
            get
            {
                UltraToolbarsManager m = Manager;
                return m == null ? null : m.Tools.Find(mKey);
            }
        }

        public ToolBase OwnerTool { get { return mOwnerCollection == null ? null : mOwnerCollection.OwnerTool; } }

        public string CaptionResolved
        {
            get { return InstanceProps.Caption ?? SharedProps.Caption ?? mKey; }
        }

        public bool VisibleResolved
        {
            get { return SharedProps.Visible && mInstanceProps.Visible != DefaultableBoolean.False; }
        }

        /// <summary>Clicks the tool: raises its ToolClick, the root tool's, then the manager's.</summary>
        public virtual void PerformClick()
        {
            if (!SharedProps.Enabled) return;
            OnBeforeClick();
            ToolClickEventArgs e = new ToolClickEventArgs(this, null);
            if (ToolClick != null) ToolClick(this, e);
            ToolBase root = RootTool;
            if (root != null && root != this && root.ToolClick != null) root.ToolClick(root, e);
            UltraToolbarsManager m = Manager;
            if (m != null) m.OnToolClick(e);
        }

        protected virtual void OnBeforeClick()
        {
        }

        /// <summary>A new placement of this tool (same type and key).</summary>
        internal abstract ToolBase CreateInstance();

        internal void OnToolChanged()
        {
            UltraToolbarsManager m = Manager;
            if (m != null) m.InvalidateUI();
        }

        public override string ToString()
        {
            return mKey;
        }
    }

    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool, ListToolItem listToolItem)
        {
            Tool = tool;
            ListToolItem = listToolItem;
        }

        public ToolBase Tool { get; private set; }
        public ListToolItem ListToolItem { get; private set; }
    }

    public class ListToolItem
    {
        public string Key { get; set; }
        public string Text { get; set; }
    }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);
}
