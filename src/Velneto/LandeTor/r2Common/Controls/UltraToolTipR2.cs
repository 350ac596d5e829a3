using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Common.Controls
{
    /// <summary>
    /// Tool tips with a title for the controls of a screen; made beside the screen's tool tip
    /// manager (which it keeps as its owner). Titles and texts are translated.
    /// </summary>
    public class UltraToolTipR2
    {
        private readonly Dictionary<Control, ToolTip> mToolTips = new Dictionary<Control, ToolTip>();

        public UltraToolTipR2(object aToolTipManager)
        {
            Manager = aToolTipManager;
        }

        public object Manager { get; private set; }

        public void AddToolTip(Control aControl, string aTitle, string aText)
        {
            if (aControl == null)
            {
                return;
            }
            ToolTip tip;
            if (!mToolTips.TryGetValue(aControl, out tip))
            {
                tip = new ToolTip { ShowAlways = true };
                mToolTips[aControl] = tip;
                aControl.Disposed += delegate
                {
                    mToolTips.Remove(aControl);
                    tip.Dispose();
                };
            }
            tip.ToolTipTitle = GUIIntercept.ApplyTranslation(aTitle ?? string.Empty);
            tip.SetToolTip(aControl, GUIIntercept.ApplyTranslation(aText ?? string.Empty));
        }
    }
}
