// Part of the Infragistics stand-in: a tool tip provider for controls (title and text per control), over a WinForms ToolTip.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolTip
{
    public class UltraToolTipManager : Component
    {
        private readonly ToolTip mToolTip = new ToolTip();
        private readonly Dictionary<Control, UltraToolTipInfo> mInfos = new Dictionary<Control, UltraToolTipInfo>();

        public UltraToolTipManager()
        {
        }

        public UltraToolTipManager(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public Control ContainingControl { get; set; }
        public ToolTipDisplayStyle DisplayStyle { get; set; }
        public bool Enabled { get { return mToolTip.Active; } set { mToolTip.Active = value; } }
        public int InitialDelay { get { return mToolTip.InitialDelay; } set { mToolTip.InitialDelay = value; } }
        public int AutoPopDelay { get { return mToolTip.AutoPopDelay; } set { mToolTip.AutoPopDelay = value; } }
        public string StyleSetName { get; set; }

        public void ShowToolTip(Control control)
        {
            UltraToolTipInfo info;
            if (mInfos.TryGetValue(control, out info)) mToolTip.Show(info.ToolTipText ?? string.Empty, control, 0, control.Height);
        }

        public void ShowToolTip(Control control, Point screenLocation)
        {
            UltraToolTipInfo info;
            if (mInfos.TryGetValue(control, out info)) mToolTip.Show(info.ToolTipText ?? string.Empty, control, control.PointToClient(screenLocation));
        }

        private void Apply(Control control, UltraToolTipInfo info)
        {
            bool enabled = info.Enabled != DefaultableBoolean.False && !string.IsNullOrEmpty(info.ToolTipText);
            mToolTip.SetToolTip(control, enabled ? info.ToolTipText : null);
            if (!string.IsNullOrEmpty(info.ToolTipTitle)) mToolTip.ToolTipTitle = info.ToolTipTitle;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) mToolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    public class UltraToolTipInfo
    {
        private string mText, mTitle;
        private DefaultableBoolean mEnabled;

        public UltraToolTipInfo()
        {
        }

        public UltraToolTipInfo(string toolTipText, ToolTipImage toolTipImage, string toolTipTitle, DefaultableBoolean enabled)
        {
            mText = toolTipText;
            ToolTipImage = toolTipImage;
            mTitle = toolTipTitle;
            mEnabled = enabled;
        }

        internal event System.EventHandler Changed;

        public string ToolTipText { get { return mText; } set { mText = value; OnChanged(); } }
        public string ToolTipTitle { get { return mTitle; } set { mTitle = value; OnChanged(); } }
        public DefaultableBoolean Enabled { get { return mEnabled; } set { mEnabled = value; OnChanged(); } }
        public ToolTipImage ToolTipImage { get; set; }
        public Appearance Appearance { get; set; }

        private void OnChanged()
        {
            if (Changed != null) Changed(this, System.EventArgs.Empty);
        }
    }
}
