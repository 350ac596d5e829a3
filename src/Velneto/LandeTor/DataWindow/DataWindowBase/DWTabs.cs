using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;

namespace Velneto.LandeTor.DataWindow.DataWindowBase
{
    /// <summary>
    /// The tabs of a DWContainer: one page per DataWindow, titled from its layout.
    /// </summary>
    public class DWTabs : UserControl
    {
        /// <summary>While false, loading data and showing the container leave the selected tab alone.</summary>
        public static bool mActivationEnabled = true;

        public MnemonicTabControl tabControl1;

        /// <summary>The tab titles, in tab order.</summary>
        public List<string> tabs = new List<string>();

        private bool mActivateOnLoad = true;

        public event EventHandler TabChanged;

        public DWTabs()
        {
            tabControl1 = new MnemonicTabControl();
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.SelectedIndexChanged += delegate(object sender, EventArgs e) { if (TabChanged != null) TabChanged(this, e); };
            Controls.Add(tabControl1);
            Load += DWTabs_Load;
        }

        public void AddTab(string aTitle, Control aContent)
        {
            TabPage page = new TabPage(aTitle);
            page.AutoScroll = true;
            aContent.Dock = DockStyle.Fill;
            page.Controls.Add(aContent);
            tabControl1.TabPages.Add(page);
            tabs.Add(aTitle);
        }

        private void DWTabs_Load(object sender, EventArgs e)
        {
            if (mActivateOnLoad && mActivationEnabled && tabControl1.TabCount > 0)
            {
                tabControl1.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Keeps the tabs from selecting the first page when they are shown.
        /// </summary>
        public void UnRegisterLoad()
        {
            mActivateOnLoad = false;
            Load -= DWTabs_Load;
        }
    }
}
