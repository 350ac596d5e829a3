// Part of the Infragistics stand-in: the tool tip manager that screens create, over a WinForms ToolTip.
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolTip
{
    public class UltraToolTipManager : Component
    {
        private readonly ToolTip mToolTip = new ToolTip();

        public UltraToolTipManager()
        {
        }

        public UltraToolTipManager(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public Control ContainingControl { get; set; }
        /// <summary>
        /// Stored only: the WinForms ToolTip never sees it, so the library's tip styles do not
        /// apply here.
        /// </summary>
        public ToolTipDisplayStyle DisplayStyle { get; set; }
        public bool Enabled { get { return mToolTip.Active; } set { mToolTip.Active = value; } }
        public int InitialDelay { get { return mToolTip.InitialDelay; } set { mToolTip.InitialDelay = value; } }
        public int AutoPopDelay { get { return mToolTip.AutoPopDelay; } set { mToolTip.AutoPopDelay = value; } }
        public string StyleSetName { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing) mToolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
