/*
 * Walks up from a control to the nearest SplitterPanel and gives that panel's SplitContainer one
 * small arrow button. Clicking the button collapses or restores that panel. A static list
 * remembers which containers already have a button, so later calls for the same container do
 * nothing. A container leaves the list when it is disposed. The button sits on the container's
 * parent, and UpdateButton moves and relabels it after every click, splitter move and resize.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Utils
{
    /// <summary>
    /// Adds a small button to the splitter of the SplitContainer that holds a control, so that the
    /// user can collapse that control's panel with one click and bring it back with another.
    /// A SplitContainer gets the button only once.
    /// </summary>
    public static class ResizableSpliterButtons
    {
        /// <summary>
        /// Shared by all calls on every form.
        /// </summary>
        private static readonly List<SplitContainer> mPrepared = new List<SplitContainer>();

        public static void MakeMySpliterResizable(Control aControl)
        {
            SplitterPanel panel = null;
            // The search starts at aControl itself, and the first SplitterPanel found decides
            // which panel collapses.
            for (Control c = aControl; c != null; c = c.Parent)
            {
                panel = c as SplitterPanel;
                if (panel != null)
                {
                    break;
                }
            }
            if (panel == null)
            {
                return;
            }
            SplitContainer container = panel.Parent as SplitContainer;
            // A control outside any SplitterPanel, a panel whose parent is not a SplitContainer,
            // or a container that already has a button is left alone.
            if (container == null || mPrepared.Contains(container))
            {
                return;
            }
            mPrepared.Add(container);
            // Removing the container on Disposed drops it from the shared list, so a newly created
            // container can get its own button.
            container.Disposed += delegate { mPrepared.Remove(container); };

            // The panel the button toggles is fixed here by the panel that was found.
            bool first = panel == container.Panel1;
            Button button = new Button();
            // The short side spans the splitter plus 8 pixels and the long side is 24, so a
            // 4-pixel vertical splitter gets a 12x24 button.
            button.Size = container.Orientation == Orientation.Vertical ? new Size(container.SplitterWidth + 8, 24) : new Size(24, container.SplitterWidth + 8);
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            // A 6-point font keeps the arrow character inside the small button.
            button.Font = new Font(container.Font.FontFamily, 6f);
            button.TabStop = false;
            button.Cursor = Cursors.Hand;
            // Placed and labelled once now; the handlers below keep it in step afterwards.
            UpdateButton(container, button, first);
            button.Click += delegate
            {
                if (first)
                {
                    container.Panel1Collapsed = !container.Panel1Collapsed;
                }
                else
                {
                    container.Panel2Collapsed = !container.Panel2Collapsed;
                }
                UpdateButton(container, button, first);
            };
            container.SplitterMoved += delegate { UpdateButton(container, button, first); };
            container.Resize += delegate { UpdateButton(container, button, first); };

            // The button lives on the form so that it stays visible when a panel is collapsed.
            Control host = container.Parent ?? container;
            // When the container has no parent, the button is placed inside the container, and
            // UpdateButton then measures from the container's own origin.
            host.Controls.Add(button);
            // BringToFront keeps the button above the container it overlaps.
            button.BringToFront();
        }

        private static void UpdateButton(SplitContainer aContainer, Button aButton, bool aFirst)
        {
            bool collapsed = aFirst ? aContainer.Panel1Collapsed : aContainer.Panel2Collapsed;
            bool vertical = aContainer.Orientation == Orientation.Vertical;
            // the arrow points the way the panel will move
            if (vertical)
            {
                // In a vertical split an open Panel1 gives true, so the arrow is "<"; once Panel1
                // is collapsed the arrow is ">". Panel2 shows the opposite arrows.
                aButton.Text = (aFirst ^ collapsed) ? "<" : ">";
            }
            else
            {
                aButton.Text = (aFirst ^ collapsed) ? "^" : "v";
            }
            // The button's coordinates are in the parent's space, so the container's Location is
            // added. A button inside the container uses an origin of zero.
            Point origin = aContainer.Parent == null ? Point.Empty : aContainer.Location;
            // A collapsed Panel1 puts the splitter at 0, and a collapsed Panel2 puts it at the far
            // edge minus the splitter width; otherwise SplitterDistance is used. For example,
            // width 400, splitter width 4 and Panel2 collapsed give 396.
            int splitter = collapsed ? (aFirst ? 0 : (vertical ? aContainer.Width : aContainer.Height) - aContainer.SplitterWidth)
                                     : aContainer.SplitterDistance;
            if (vertical)
            {
                // The button is centred along the splitter and shifted back 4 pixels so that it
                // straddles the splitter.
                aButton.Location = new Point(origin.X + splitter - 4, origin.Y + (aContainer.Height - aButton.Height) / 2);
            }
            else
            {
                aButton.Location = new Point(origin.X + (aContainer.Width - aButton.Width) / 2, origin.Y + splitter - 4);
            }
        }
    }
}
