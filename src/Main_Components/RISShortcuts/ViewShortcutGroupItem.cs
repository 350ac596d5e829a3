/*
 * User control holding one expandable group box whose inner panel carries the content; the box
 * resizes to fit that content only while it is expanded.
 */
using System;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.RISShortcuts
{
    public partial class ViewShortcutGroupItem : UserControl
    {
        public ViewShortcutGroupItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// AutoSize follows Expanded, so an open box grows with its content and a closed box keeps
        /// a fixed size.
        /// </summary>
        private void ultraExpandableGroupBox1_ExpandedStateChanged(object sender, EventArgs e)
        {
            if (ultraExpandableGroupBox.Expanded)
            {
                ultraExpandableGroupBox.AutoSize = true;
            }
            else
            {
                ultraExpandableGroupBox.AutoSize = false;
            }
        }
    }
}
