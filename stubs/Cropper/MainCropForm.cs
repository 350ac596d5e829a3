// Stand-in for Cropper's crop window: a see-through window, shown as soon as it is made, at the configured
// place; the framed area inside it (the configured crop size, with a margin of the window's own around it)
// is captured with Enter into the output folder. It can be dragged with the mouse; Escape hides it.
using System;
using System.Drawing;
using System.Windows.Forms;
using Fusion8.Cropper.Core;

namespace Fusion8.Cropper
{
    public class MainCropForm : Form
    {
        private const int Margin_ = 60;
        private Point mDragStart;
        private bool mDragging;

        public MainCropForm()
        {
            Settings settings = Configuration.Current;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            KeyPreview = true;
            BackColor = Color.White;
            Opacity = 0.5;
            TopMost = settings.AlwaysOnTop;
            Location = settings.Location;
            ClientSize = new Size(settings.UserSize.Width + 2 * Margin_, settings.UserSize.Height + 2 * Margin_);
            Text = "Cropper";
            Show();
        }

        /// <summary>
        /// The crop area in screen coordinates.
        /// </summary>
        public Rectangle CropArea
        {
            get
            {
                Size crop = new Size(Math.Max(1, ClientSize.Width - 2 * Margin_), Math.Max(1, ClientSize.Height - 2 * Margin_));
                return new Rectangle(PointToScreen(new Point(Margin_, Margin_)), crop);
            }
        }

        /// <summary>
        /// Hides the window, captures the crop area and shows the window again.
        /// </summary>
        public void TakeCapture()
        {
            Rectangle area = CropArea;
            double opacity = Opacity;
            Opacity = 0;
            Application.DoEvents();
            try
            {
                new ImageCapture().Capture(area);
            }
            finally
            {
                Opacity = opacity;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || (e.KeyCode == Keys.PrintScreen && Configuration.Current.TrapPrintScreen))
            {
                TakeCapture();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                Hide();
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            mDragging = e.Button == MouseButtons.Left;
            mDragStart = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (mDragging)
            {
                Location = new Point(Location.X + e.X - mDragStart.X, Location.Y + e.Y - mDragStart.Y);
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            mDragging = false;
            base.OnMouseUp(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            TakeCapture();
            base.OnMouseDoubleClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle frame = new Rectangle(Margin_ - 1, Margin_ - 1, ClientSize.Width - 2 * Margin_ + 1, ClientSize.Height - 2 * Margin_ + 1);
            using (Pen pen = new Pen(Color.Black, 1))
            {
                e.Graphics.DrawRectangle(pen, frame);
            }
            TextRenderer.DrawText(e.Graphics, string.Format("{0} x {1}", frame.Width - 1, frame.Height - 1), Font, new Point(Margin_, Margin_ - Font.Height - 4), Color.Black);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        /// <summary>
        /// Keeps the window's place and crop size in the configuration file.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Settings settings = Configuration.Current;
            settings.Location = Location;
            settings.UserSize = new Size(ClientSize.Width - 2 * Margin_, ClientSize.Height - 2 * Margin_);
            Configuration.Save();
            base.OnFormClosed(e);
        }
    }
}
