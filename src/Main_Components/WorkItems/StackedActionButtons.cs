using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// Shows two rows of action buttons in the place of one: the form's own buttons on top and
    /// their alternatives (such as "Sign &amp; Finalize") below. Disposing it puts the top buttons
    /// back where they were.
    /// </summary>
    public class StackedActionButtons : UserControl
    {
        private FlowLayoutPanel mTopPanel;
        private FlowLayoutPanel mBottomPanel;
        private List<ActionButton> mTopButtons = new List<ActionButton>();
        private Dictionary<ActionButton, Control> mOriginalParents = new Dictionary<ActionButton, Control>();

        public StackedActionButtons()
        {
            mTopPanel = new FlowLayoutPanel { Dock = DockStyle.Top, WrapContents = false, Margin = new Padding(0), AutoSize = true };
            mBottomPanel = new FlowLayoutPanel { Dock = DockStyle.Top, WrapContents = false, Margin = new Padding(0), AutoSize = true };
            Controls.Add(mBottomPanel);
            Controls.Add(mTopPanel);
            Name = "StackedActionButtons";
        }

        /// <summary>
        /// Moves aTopButtons (from wherever they are) into the upper row and aBottomButtons into
        /// the lower row; aBottomSize is the size of the lower row.
        /// </summary>
        public void Initialize(List<ActionButton> aTopButtons, List<ActionButton> aBottomButtons, Size aBottomSize)
        {
            int topWidth = 0;
            int topHeight = 0;
            foreach (ActionButton button in aTopButtons)
            {
                if (button == null)
                {
                    continue;
                }
                mOriginalParents[button] = button.Parent;
                mTopButtons.Add(button);
                mTopPanel.Controls.Add(button);
                topWidth += button.Width + button.Margin.Horizontal;
                topHeight = System.Math.Max(topHeight, button.Height + button.Margin.Vertical);
            }
            foreach (ActionButton button in aBottomButtons)
            {
                if (button != null)
                {
                    mBottomPanel.Controls.Add(button);
                }
            }
            Size = new Size(System.Math.Max(topWidth, aBottomSize.Width), topHeight + aBottomSize.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The top buttons belong to the form: hand them back before this control goes.
                Control parent = Parent;
                int index = parent != null ? parent.Controls.IndexOf(this) : -1;
                foreach (ActionButton button in mTopButtons)
                {
                    if (button.IsDisposed)
                    {
                        continue;
                    }
                    Control original;
                    mOriginalParents.TryGetValue(button, out original);
                    Control target = original ?? parent;
                    mTopPanel.Controls.Remove(button);
                    if (target != null && !target.IsDisposed)
                    {
                        target.Controls.Add(button);
                        if (target == parent && index >= 0)
                        {
                            target.Controls.SetChildIndex(button, index++);
                        }
                    }
                }
                mTopButtons.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
