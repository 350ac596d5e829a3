// Part of the Infragistics stand-in: a list of tools: the manager's root tools, or the placements in a group, menu or menu area.
using System;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinToolbars
{
    public class ToolsCollection : KeyedCollectionBase<ToolBase>
    {
        private readonly UltraToolbarsManager mManager;
        private readonly ToolBase mOwnerTool;
        internal Func<UltraToolbarsManager> ManagerSource;

        internal ToolsCollection(UltraToolbarsManager manager, ToolBase ownerTool)
        {
            mManager = manager;
            mOwnerTool = ownerTool;
        }

        internal UltraToolbarsManager Manager
        {
            get { return mManager ?? (mOwnerTool != null ? mOwnerTool.Manager : ManagerSource != null ? ManagerSource() : null); }
        }

        internal ToolBase OwnerTool { get { return mOwnerTool; } }
        private bool IsRootCollection { get { return mManager != null; } }

        public ToolBase Add(ToolBase tool)
        {
            Attach(tool);
            InternalAdd(tool);
            Changed();
            return tool;
        }

        public void AddRange(ToolBase[] tools)
        {
            foreach (ToolBase t in tools)
            {
                Attach(t);
                InternalAdd(t);
            }
            Changed();
        }

        public void Insert(int index, ToolBase tool)
        {
            Attach(tool);
            InternalInsert(index, tool);
            Changed();
        }

        /// <summary>Places an instance of the manager's tool with this key.</summary>
        public ToolBase AddTool(string key)
        {
            return InsertTool(Count, key);
        }

        public ToolBase InsertTool(int index, string key)
        {
            UltraToolbarsManager m = Manager;
            ToolBase root = m == null ? null : m.Tools.Find(key);
            if (root == null) throw new ArgumentException("No tool with the key '" + key + "' exists in the manager's Tools.", "key");
            ToolBase instance = root.CreateInstance();
            instance.SharedPropsInternal.CopyFrom(root.SharedPropsInternal);
            Insert(index, instance);
            return instance;
        }

        public void AddToolRange(string[] keys)
        {
            foreach (string key in keys) AddTool(key);
        }

        /// <summary>Removes the tool, or the placement with its key; a root tool's removal also removes its placements.</summary>
        public void Remove(ToolBase tool)
        {
            if (tool == null) return;
            ToolBase item = Contains(tool) ? tool : Find(tool.Key);
            if (item == null) return;
            InternalRemove(item);
            if (IsRootCollection) mManager.RemovePlacements(item.Key);
            Changed();
        }

        public void Remove(string key)
        {
            Remove(Find(key));
        }

        public void RemoveAt(int index)
        {
            Remove(this[index]);
        }

        public void Clear()
        {
            InternalClear();
            Changed();
        }

        private void Attach(ToolBase tool)
        {
            if (IsRootCollection) tool.mManager = mManager;
            else tool.mOwnerCollection = this;
        }

        private void Changed()
        {
            UltraToolbarsManager m = Manager;
            if (m != null) m.InvalidateUI();
        }
    }
}
