// Part of the Infragistics stand-in: the tool kinds (button, state button, popup menu, label, control container, combo box, text box).
using System;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key) { }
        internal override ToolBase CreateInstance() { return new ButtonTool(Key); }
    }

    public class StateButtonTool : ToolBase
    {
        private bool mChecked;

        public StateButtonTool(string key) : base(key) { }
        public StateButtonTool(string key, string optionSetKey) : base(key) { OptionSetKey = optionSetKey; }

        public string OptionSetKey { get; set; }

        public bool Checked
        {
            get { StateButtonTool root = RootTool as StateButtonTool; return root != null && root != this ? root.mChecked : mChecked; }
            set
            {
                StateButtonTool root = RootTool as StateButtonTool;
                if (root != null && root != this) root.Checked = value;
                else
                {
                    if (mChecked == value) return;
                    if (!value && !AllowsAllUp) return;
                    SetCheckedCore(value);
                    OptionSet set = OptionSetOf(this);
                    if (value && set != null) set.OnChecked(this);
                }
            }
        }

        internal void SetCheckedCore(bool value)
        {
            mChecked = value;
            OnToolChanged();
        }

        private bool AllowsAllUp
        {
            get { OptionSet set = OptionSetOf(this); return set == null || set.AllowAllUp; }
        }

        private static OptionSet OptionSetOf(StateButtonTool tool)
        {
            UltraToolbarsManager m = tool.Manager;
            return m == null || string.IsNullOrEmpty(tool.OptionSetKey) ? null : m.OptionSets.Find(tool.OptionSetKey);
        }

        /// <summary>A click toggles the state before the click events.</summary>
        protected override void OnBeforeClick()
        {
            Checked = !Checked;
        }

        internal override ToolBase CreateInstance() { return new StateButtonTool(Key, OptionSetKey); }
    }

    public class PopupMenuTool : ToolBase
    {
        private readonly ToolsCollection mTools;

        public PopupMenuTool(string key) : base(key)
        {
            mTools = new ToolsCollection(null, this);
        }

        /// <summary>The menu's tools (those of the root tool, so that every placement shows the same menu).</summary>
        public ToolsCollection Tools
        {
            get
            {
                PopupMenuTool root = RootTool as PopupMenuTool;
                return root != null && root != this && mTools.Count == 0 ? root.mTools : mTools;
            }
        }

        public PopupMenuSettings Settings { get; } = new PopupMenuSettings();

        public event EventHandler BeforeToolDropdown;

        internal void OnDropDown()
        {
            if (BeforeToolDropdown != null) BeforeToolDropdown(this, EventArgs.Empty);
        }

        internal override ToolBase CreateInstance() { return new PopupMenuTool(Key); }
    }

    public class PopupMenuSettings
    {
        /// <summary>
        /// The dock area never reads this setting, so menu items always get small images, while in
        /// the library it makes the popup menu show its items with large images.
        /// </summary>
        public bool UseLargeImages { get; set; }
    }

    public class LabelTool : ToolBase
    {
        public LabelTool(string key) : base(key) { }
        internal override ToolBase CreateInstance() { return new LabelTool(Key); }
    }

    public class ControlContainerTool : ToolBase
    {
        private Control mControl;

        public ControlContainerTool(string key) : base(key) { }

        /// <summary>Name of the form's control to host (resolved in the manager's container).</summary>
        public string ControlName { get; set; }

        public Control Control
        {
            get
            {
                if (mControl != null) return mControl;
                ControlContainerTool root = RootTool as ControlContainerTool;
                if (root != null && root != this && root.mControl != null) return root.mControl;
                string name = ControlName ?? (root == null ? null : root.ControlName);
                UltraToolbarsManager m = Manager;
                if (m != null && m.DockWithinContainer != null && !string.IsNullOrEmpty(name))
                {
                    Control[] found = m.DockWithinContainer.Controls.Find(name, true);
                    if (found.Length > 0) mControl = found[0];
                }
                return mControl;
            }
            set { mControl = value; OnToolChanged(); }
        }

        internal override ToolBase CreateInstance() { return new ControlContainerTool(Key) { ControlName = ControlName }; }
    }

    public class ComboBoxTool : ToolBase
    {
        public ComboBoxTool(string key) : base(key) { }
        public ValueList ValueList { get; } = new ValueList();
        /// <summary>
        /// Setting Value here only stores it. A rebuilt combo box starts with nothing selected,
        /// while the library's combo tool shows the item that holds this value.
        /// </summary>
        public object Value { get; set; }
        public string Text { get; set; }
        internal override ToolBase CreateInstance() { return new ComboBoxTool(Key); }
    }

    public class TextBoxTool : ToolBase
    {
        public TextBoxTool(string key) : base(key) { }
        public string Text { get; set; }
        internal override ToolBase CreateInstance() { return new TextBoxTool(Key); }
    }
}
