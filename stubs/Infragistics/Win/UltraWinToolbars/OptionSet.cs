// Part of the Infragistics stand-in: option sets: groups of state buttons of which one at a time is checked.
using System.Collections.Generic;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinToolbars
{
    public class OptionSet : IKeyedSubObject
    {
        private readonly UltraToolbarsManager mManager;

        internal OptionSet(UltraToolbarsManager manager, string key, bool allowAllUp)
        {
            mManager = manager;
            Key = key;
            AllowAllUp = allowAllUp;
            Tools = new OptionSetToolsCollection(this);
        }

        public string Key { get; private set; }
        public bool AllowAllUp { get; set; }
        public OptionSetToolsCollection Tools { get; private set; }
        internal UltraToolbarsManager Manager { get { return mManager; } }

        /// <summary>Unchecks the other buttons of the set when one is checked.</summary>
        internal void OnChecked(StateButtonTool tool)
        {
            foreach (string key in Tools.Keys)
            {
                StateButtonTool other = mManager.Tools.Find(key) as StateButtonTool;
                if (other != null && other != tool && other.Checked) other.SetCheckedCore(false);
            }
        }
    }

    public class OptionSetToolsCollection
    {
        private readonly OptionSet mSet;
        internal readonly List<string> Keys = new List<string>();

        internal OptionSetToolsCollection(OptionSet set)
        {
            mSet = set;
        }

        public int Count { get { return Keys.Count; } }

        /// <summary>Puts the manager's state buttons with these keys into the set.</summary>
        public void AddToolRange(string[] keys)
        {
            foreach (string key in keys) AddTool(key);
        }

        public void AddTool(string key)
        {
            if (!Keys.Contains(key)) Keys.Add(key);
            StateButtonTool tool = mSet.Manager.Tools.Find(key) as StateButtonTool;
            if (tool != null) tool.OptionSetKey = mSet.Key;
        }

        public void Remove(string key)
        {
            Keys.Remove(key);
        }
    }

    public class OptionSetsCollection : KeyedCollectionBase<OptionSet>
    {
        private readonly UltraToolbarsManager mManager;

        internal OptionSetsCollection(UltraToolbarsManager manager)
        {
            mManager = manager;
        }

        /// <summary>Adds a set and returns its index.</summary>
        public int Add(bool allowAllUp, string key)
        {
            OptionSet set = Find(key);
            if (set == null)
            {
                set = new OptionSet(mManager, key, allowAllUp);
                InternalAdd(set);
            }
            return IndexOf(set);
        }

        public OptionSet Add(string key)
        {
            return this[Add(false, key)];
        }
    }
}
