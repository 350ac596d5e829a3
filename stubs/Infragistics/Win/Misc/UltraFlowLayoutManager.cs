// Part of the Infragistics stand-in: a component that lays the visible children of its container out in rows, left to right, wrapping at the edge.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraFlowLayoutManager : Component, ISupportInitialize
    {
        private Control mContainer;
        private int mInit;

        public UltraFlowLayoutManager()
        {
        }

        public UltraFlowLayoutManager(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public int HorizontalGap { get; set; } = 5;
        public int VerticalGap { get; set; } = 5;
        public bool WrapItems { get; set; } = true;
        public Orientation Orientation { get; set; } = Orientation.Horizontal;

        public Control ContainerControl
        {
            get { return mContainer; }
            set
            {
                if (mContainer != null) mContainer.Layout -= OnContainerLayout;
                mContainer = value;
                if (mContainer != null)
                {
                    mContainer.Layout += OnContainerLayout;
                    mContainer.PerformLayout();
                }
            }
        }

        public void BeginInit()
        {
            mInit++;
        }

        public void EndInit()
        {
            if (mInit > 0) mInit--;
            if (mInit == 0 && mContainer != null) mContainer.PerformLayout();
        }

        private void OnContainerLayout(object sender, LayoutEventArgs e)
        {
            if (mInit > 0 || mContainer == null) return;
            Rectangle area = mContainer.DisplayRectangle;
            int x = area.Left + HorizontalGap, y = area.Top + VerticalGap, lineExtent = 0;
            foreach (Control c in mContainer.Controls)
            {
                if (!c.Visible || c.Dock != DockStyle.None) continue;
                if (Orientation == Orientation.Horizontal)
                {
                    if (WrapItems && x > area.Left + HorizontalGap && x + c.Width > area.Right)
                    {
                        x = area.Left + HorizontalGap;
                        y += lineExtent + VerticalGap;
                        lineExtent = 0;
                    }
                    c.Location = new Point(x, y);
                    x += c.Width + HorizontalGap;
                    lineExtent = Math.Max(lineExtent, c.Height);
                }
                else
                {
                    if (WrapItems && y > area.Top + VerticalGap && y + c.Height > area.Bottom)
                    {
                        y = area.Top + VerticalGap;
                        x += lineExtent + HorizontalGap;
                        lineExtent = 0;
                    }
                    c.Location = new Point(x, y);
                    y += c.Height + VerticalGap;
                    lineExtent = Math.Max(lineExtent, c.Width);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && mContainer != null) mContainer.Layout -= OnContainerLayout;
            base.Dispose(disposing);
        }
    }
}
