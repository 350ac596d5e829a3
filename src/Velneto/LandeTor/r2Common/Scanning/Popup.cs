using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.LandeTor.r2Common.Scanning
{
    /// <summary>
    /// A popup that shows a control (a scan document preview) below another one, fading in over
    /// AnimationSpeed milliseconds, with a border of BorderColor. It goes away when the user clicks
    /// elsewhere, closing the form it shows, and when that form closes; closed, it is disposed.
    /// </summary>
    public class Popup : ToolStripDropDown
    {
        /// <summary>
        /// How the popup lines up with the control it belongs to: not at all (where the content
        /// was placed), or with the control's left or right edge.
        /// </summary>
        public enum ePlacement
        {
            None,
            Left,
            Right
        }

        private readonly Control mContent;
        private readonly Control mParent;
        private Timer mFadeTimer;

        public int AnimationSpeed { get; set; }

        public Color BorderColor { get; set; }

        public ePlacement HorizontalPlacement { get; set; }

        public Popup(Control aContent, Control aParent)
        {
            mContent = aContent;
            mParent = aParent;
            BorderColor = SystemColors.WindowFrame;
            HorizontalPlacement = ePlacement.Left;
            AutoSize = false;
            Padding = new Padding(1);
            ToolStripControlHost host = new ToolStripControlHost(aContent) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty, Size = aContent.Size };
            Items.Add(host);
            Size = new Size(aContent.Width + 2, aContent.Height + 2);
            aContent.Disposed += (s, e) => { if (!IsDisposed) Close(); };
        }

        public new void Show()
        {
            Point location = mContent.Location;
            if (mParent != null && HorizontalPlacement != ePlacement.None)
            {
                Rectangle parent = mParent.RectangleToScreen(mParent.ClientRectangle);
                location = new Point(HorizontalPlacement == ePlacement.Left ? parent.Left : parent.Right - Width, parent.Bottom);
            }
            if (AnimationSpeed > 0)
            {
                Opacity = 0;
                mFadeTimer = new Timer { Interval = 25 };
                mFadeTimer.Tick += (s, e) =>
                {
                    Opacity = Math.Min(1.0, Opacity + 25.0 / AnimationSpeed);
                    if (Opacity >= 1.0)
                    {
                        mFadeTimer.Stop();
                    }
                };
                mFadeTimer.Start();
            }
            base.Show(location);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(BorderColor))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }

        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            if (mFadeTimer != null)
            {
                mFadeTimer.Dispose();
                mFadeTimer = null;
            }
            Form form = mContent as Form;
            if (form != null && !form.IsDisposed)
            {
                form.Close();
            }
            base.OnClosed(e);
            if (IsHandleCreated && !IsDisposed)
            {
                BeginInvoke(new MethodInvoker(Dispose));
            }
        }
    }
}
