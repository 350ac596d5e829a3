// Stand-in for the ColorProgressBar control: a progress bar drawn in one colour, filled solid or in dashes,
// with a border. Its callers name it without a namespace, so it is declared in the global namespace.
using System;
using System.Drawing;
using System.Windows.Forms;

public class ColorProgressBar : Control
{
    public enum FillStyles
    {
        Solid,
        Dashed
    }

    private int mMinimum;
    private int mMaximum = 100;
    private int mValue;
    private Color mBarColor = Color.FromArgb(255, 128, 128);
    private Color mBorderColor = Color.Black;

    public ColorProgressBar()
    {
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        Step = 10;
        FillStyle = FillStyles.Solid;
    }

    public int Minimum
    {
        get { return mMinimum; }
        set
        {
            mMinimum = value;
            if (mMaximum < mMinimum) mMaximum = mMinimum;
            Value = mValue;
        }
    }

    public int Maximum
    {
        get { return mMaximum; }
        set
        {
            mMaximum = value;
            if (mMinimum > mMaximum) mMinimum = mMaximum;
            Value = mValue;
        }
    }

    /// <summary>
    /// Kept between Minimum and Maximum.
    /// </summary>
    public int Value
    {
        get { return mValue; }
        set
        {
            mValue = Math.Max(mMinimum, Math.Min(mMaximum, value));
            Invalidate();
        }
    }

    public int Step { get; set; }

    public FillStyles FillStyle { get; set; }

    public Color BarColor
    {
        get { return mBarColor; }
        set
        {
            mBarColor = value;
            Invalidate();
        }
    }

    public Color BorderColor
    {
        get { return mBorderColor; }
        set
        {
            mBorderColor = value;
            Invalidate();
        }
    }

    /// <summary>
    /// Moves Value on by Step, stopping at Maximum.
    /// </summary>
    public void PerformStep()
    {
        Value = mValue + Step;
    }

    public void Increment(int value)
    {
        Value = mValue + value;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        Rectangle inner = new Rectangle(1, 1, Math.Max(0, Width - 2), Math.Max(0, Height - 2));
        int range = mMaximum - mMinimum;
        int filled = range <= 0 ? 0 : (int)((long)inner.Width * (mValue - mMinimum) / range);
        using (Brush brush = new SolidBrush(mBarColor))
        {
            if (FillStyle == FillStyles.Solid)
            {
                e.Graphics.FillRectangle(brush, inner.X, inner.Y, filled, inner.Height);
            }
            else
            {
                int dash = Math.Max(2, inner.Height);
                for (int x = 0; x < filled; x += dash + 2)
                {
                    e.Graphics.FillRectangle(brush, inner.X + x, inner.Y, Math.Min(dash, filled - x), inner.Height);
                }
            }
        }
        if (mBorderColor.A > 0)
        {
            using (Pen pen = new Pen(mBorderColor))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
