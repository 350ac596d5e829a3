// Part of the Infragistics stand-in: the shared (per key) and instance (per placement) properties of a tool.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public class SharedProps
    {
        private string mCaption;
        private bool mEnabled = true, mVisible = true;
        private readonly AppearancesHolder mAppearancesLarge, mAppearancesSmall;

        internal event EventHandler Changed;

        internal SharedProps()
        {
            mAppearancesLarge = new AppearancesHolder(OnChanged);
            mAppearancesSmall = new AppearancesHolder(OnChanged);
        }

        public string Caption { get { return mCaption; } set { mCaption = value; OnChanged(); } }
        public bool Enabled { get { return mEnabled; } set { mEnabled = value; OnChanged(); } }
        public bool Visible { get { return mVisible; } set { mVisible = value; OnChanged(); } }
        public string AccessibleName { get; set; }
        public string AccessibleDescription { get; set; }
        public string ToolTipText { get; set; }
        public string ToolTipTitle { get; set; }
        public string Category { get; set; }
        public int Width { get; set; }
        public Shortcut Shortcut { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public object Tag { get; set; }
        public AppearancesHolder AppearancesLarge { get { return mAppearancesLarge; } }
        public AppearancesHolder AppearancesSmall { get { return mAppearancesSmall; } }

        internal void CopyFrom(SharedProps other)
        {
            mCaption = other.mCaption;
            mEnabled = other.mEnabled;
            mVisible = other.mVisible;
            AccessibleName = other.AccessibleName;
            ToolTipText = other.ToolTipText;
        }

        internal void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }

    public class InstanceProps
    {
        private readonly AppearancesHolder mAppearancesLarge, mAppearancesSmall;

        internal event EventHandler Changed;

        internal InstanceProps()
        {
            mAppearancesLarge = new AppearancesHolder(OnChanged);
            mAppearancesSmall = new AppearancesHolder(OnChanged);
        }

        public RibbonToolSize PreferredSizeOnRibbon { get; set; }
        public RibbonToolSize MinimumSizeOnRibbon { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; }
        public DefaultableBoolean Visible { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public AppearancesHolder AppearancesLarge { get { return mAppearancesLarge; } }
        public AppearancesHolder AppearancesSmall { get { return mAppearancesSmall; } }

        private void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }

    /// <summary>The appearance of a tool at one image size.</summary>
    public class AppearancesHolder
    {
        private readonly AppearanceHolder mAppearance;

        internal AppearancesHolder(Action onChanged)
        {
            mAppearance = new AppearanceHolder(onChanged);
        }

        public Appearance Appearance { get { return mAppearance.Value; } set { mAppearance.Value = value; } }
        public Appearance PressedAppearance { get; set; }
        internal Appearance AppearanceOrNull { get { return mAppearance.ValueOrNull; } }

        internal Image GetImage()
        {
            Appearance a = mAppearance.ValueOrNull;
            return a == null ? null : a.GetImage(null);
        }
    }
}
