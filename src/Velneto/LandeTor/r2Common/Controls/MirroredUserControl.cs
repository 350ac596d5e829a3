using System;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.r2Common.Controls
{
    /// <summary>
    /// A user control that, when first shown, translates its captions and lays itself out right
    /// to left when the user prefers it.
    /// </summary>
    public class MirroredUserControl : UserControl
    {
        private bool mMirrored = true;

        /// <summary>
        /// Whether the control follows the user's right-to-left preference (true by default);
        /// its captions are translated either way.
        /// </summary>
        public bool Mirrored
        {
            get { return mMirrored; }
            set { mMirrored = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!DesignTime.Check)
            {
                if (mMirrored)
                {
                    Localize(this);
                }
                else
                {
                    Translate(this);
                }
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// Translates the captions of the control and of everything in it (text boxes and the
        /// like keep their contents) and applies the user's right-to-left preference.
        /// </summary>
        public static void Localize(Control aControl)
        {
            if (UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                aControl.RightToLeft = RightToLeft.Yes;
                Form form = aControl as Form;
                if (form != null)
                {
                    form.RightToLeftLayout = true;
                }
            }
            Translate(aControl);
        }

        private static void Translate(Control aControl)
        {
            if (aControl is Label || aControl is ButtonBase || aControl is GroupBox || aControl is TabPage || aControl is Form)
            {
                aControl.Text = GUIIntercept.ApplyTranslation(aControl.Text, true);
            }
            ToolStrip strip = aControl as ToolStrip;
            if (strip != null)
            {
                foreach (ToolStripItem item in strip.Items)
                {
                    TranslateItem(item);
                }
            }
            foreach (Control child in aControl.Controls)
            {
                if (!(child is TextBoxBase) && !(child is ListControl))
                {
                    Translate(child);
                }
            }
        }

        private static void TranslateItem(ToolStripItem aItem)
        {
            if (!(aItem is ToolStripTextBox) && !(aItem is ToolStripComboBox))
            {
                aItem.Text = GUIIntercept.ApplyTranslation(aItem.Text, true);
                aItem.ToolTipText = GUIIntercept.ApplyTranslation(aItem.ToolTipText);
            }
            ToolStripDropDownItem dropDown = aItem as ToolStripDropDownItem;
            if (dropDown != null)
            {
                foreach (ToolStripItem child in dropDown.DropDownItems)
                {
                    TranslateItem(child);
                }
            }
        }
    }
}
