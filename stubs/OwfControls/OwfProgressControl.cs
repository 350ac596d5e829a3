// Stand-in for Owf's OwfProgressControl: a "busy" indicator that draws its title text and a row of circles,
// one lit after the other while it runs (Start/Stop); its owner shows and hides it.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Owf.Controls
{
    public class OwfProgressControl : Control
    {
        private readonly Timer mTimer = new Timer();
        private int mLit;
        private int mNoOfCircles = 3;

        public OwfProgressControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            CirclesColor = Color.Black;
            TitileText = string.Empty;
            AnimationSpeed = 75;
            mTimer.Tick += Timer_Tick;
        }

        public OwfProgressControl(IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// Milliseconds between two animation steps.
        /// </summary>
        public short AnimationSpeed
        {
            get { return (short)mTimer.Interval; }
            set { mTimer.Interval = Math.Max(1, (int)value); }
        }

        public Color CirclesColor { get; set; }

        public int NoOfCircles
        {
            get { return mNoOfCircles; }
            set
            {
                mNoOfCircles = Math.Max(1, value);
                Invalidate();
            }
        }

        /// <summary>
        /// The text drawn beside the circles (the name is spelt as the callers spell it).
        /// </summary>
        public string TitileText
        {
            get { return Text; }
            set
            {
                Text = value;
                Invalidate();
            }
        }

        public bool IsRunning
        {
            get { return mTimer.Enabled; }
        }

        public void Start()
        {
            mLit = 0;
            mTimer.Start();
            Invalidate();
        }

        public void Stop()
        {
            mTimer.Stop();
            Invalidate();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            mLit = (mLit + 1) % mNoOfCircles;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int diameter = Math.Max(4, Math.Min(Height / 3, 14));
            int gap = diameter / 2;
            int top = (Height - diameter) / 2;
            int left = 4;
            for (int i = 0; i < mNoOfCircles; i++)
            {
                int alpha = mTimer.Enabled && i == mLit ? 255 : 90;
                using (Brush brush = new SolidBrush(Color.FromArgb(alpha, CirclesColor)))
                {
                    e.Graphics.FillEllipse(brush, left + i * (diameter + gap), top, diameter, diameter);
                }
            }
            int textLeft = left + mNoOfCircles * (diameter + gap);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(textLeft, 0, Math.Max(0, Width - textLeft), Height), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
