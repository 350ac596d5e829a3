// Part of the Infragistics stand-in: a status bar of panels (text, time or a hosted control; fixed or spring width), shown as a StatusStrip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinStatusBar
{
    public enum PanelSizingMode { Default, Fixed, Automatic, Adjustable, Spring }

    public enum PanelStyle { Default, Text, AutoStatusText, Button, StateButton, Date, Time, Progress, ControlContainer, KeyState, MDIList, CursorPosition, Marquee, LinkLabel, ZoomSlider }

    public enum Direction { Left, Right, Up, Down }

    /// <summary>Scrolling-text settings of a marquee panel.</summary>
    public class MarqueeInfo
    {
        public Direction MarqueeDirection { get; set; }
        public int Delay { get; set; } = 100;
    }

    /// <summary>
    /// Unlike the library's UltraStatusBar, which is its own control that draws its panels, this
    /// stub is a WinForms StatusStrip whose items are rebuilt from the panels, so StatusStrip
    /// members such as Items and SizingGrip show through.
    /// </summary>
    public class UltraStatusBar : StatusStrip, ISupportInitialize
    {
        private readonly StatusPanelsCollection mPanels;
        private readonly Timer mClock = new Timer { Interval = 1000 };
        private int mInit;

        public UltraStatusBar()
        {
            mPanels = new StatusPanelsCollection(this);
            mClock.Tick += delegate { UpdateClock(); };
            ShowItemToolTips = true;
        }

        public StatusPanelsCollection Panels { get { return mPanels; } }
        public ScaleImage ScaleImages { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public string StyleSetName { get; set; }
        public DefaultableBoolean SizeGripVisible { get { return SizingGrip ? DefaultableBoolean.True : DefaultableBoolean.False; } set { SizingGrip = value != DefaultableBoolean.False; } }

        public void BeginInit()
        {
            mInit++;
        }

        public void EndInit()
        {
            if (mInit > 0) mInit--;
            if (mInit == 0) Rebuild();
        }

        /// <summary>Makes a status item for each panel.</summary>
        internal void Rebuild()
        {
            if (mInit > 0) return;
            SuspendLayout();
            Items.Clear();
            bool clock = false;
            foreach (UltraStatusPanel p in mPanels)
            {
                ToolStripItem item;
                // Every style other than a ControlContainer holding a control becomes a plain text
                // label: Progress, Button, StateButton, Marquee and the other styles get no bar,
                // button or scrolling text here, unlike in the library.
                if (p.Style == PanelStyle.ControlContainer && p.Control != null) item = new ToolStripControlHost(p.Control);
                else item = new ToolStripStatusLabel { TextAlign = ContentAlignment.MiddleLeft, BorderSides = ToolStripStatusLabelBorderSides.Right };
                item.AutoSize = p.SizingMode != PanelSizingMode.Fixed && p.SizingMode != PanelSizingMode.Default && p.SizingMode != PanelSizingMode.Spring;
                if (!item.AutoSize && p.Width > 0) item.Width = p.Width;
                ToolStripStatusLabel label = item as ToolStripStatusLabel;
                if (label != null && p.SizingMode == PanelSizingMode.Spring) label.Spring = true;
                item.Visible = p.Visible;
                item.Tag = p;
                p.Item = item;
                p.Apply();
                clock |= p.Style == PanelStyle.Time || p.Style == PanelStyle.Date;
                Items.Add(item);
            }
            if (clock) { UpdateClock(); mClock.Start(); } else mClock.Stop();
            ResumeLayout();
        }

        private void UpdateClock()
        {
            foreach (UltraStatusPanel p in mPanels)
            {
                if (p.Item == null) continue;
                if (p.Style == PanelStyle.Time) p.Item.Text = DateTime.Now.ToShortTimeString();
                else if (p.Style == PanelStyle.Date) p.Item.Text = DateTime.Now.ToShortDateString();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) mClock.Dispose();
            base.Dispose(disposing);
        }
    }

    public class UltraStatusPanel : IKeyedSubObject
    {
        private string mText;
        private bool mVisible = true;
        private Appearance mAppearance;
        internal UltraStatusBar mBar;

        public string Key { get; set; }
        public PanelStyle Style { get; set; }
        public PanelSizingMode SizingMode { get; set; }
        public int Width { get; set; } = 100;
        /// <summary>
        /// MinWidth and MarqueeInfo are only stored and never applied to the status item, whereas
        /// the library enforces a panel's minimum width and scrolls marquee text.
        /// </summary>
        public int MinWidth { get; set; }
        public Control Control { get; set; }
        public object Tag { get; set; }
        public string ToolTipText { get; set; }
        public MarqueeInfo MarqueeInfo { get; } = new MarqueeInfo();
        internal ToolStripItem Item { get; set; }

        public string Text
        {
            get { return mText ?? string.Empty; }
            set { mText = value; Apply(); }
        }

        public bool Visible
        {
            get { return mVisible; }
            set { mVisible = value; if (Item != null) Item.Visible = value; }
        }

        public Appearance Appearance
        {
            get
            {
                if (mAppearance == null)
                {
                    mAppearance = new Appearance();
                    mAppearance.PropertyChanged += delegate { Apply(); };
                }
                return mAppearance;
            }
            set { mAppearance = value; if (value != null) value.PropertyChanged += delegate { Apply(); }; Apply(); }
        }

        internal void Apply()
        {
            if (Item == null) return;
            if (Style != PanelStyle.Time && Style != PanelStyle.Date && !(Item is ToolStripControlHost)) Item.Text = Text;
            Item.ToolTipText = ToolTipText;
            if (mAppearance != null)
            {
                if (!mAppearance.ForeColor.IsEmpty) Item.ForeColor = mAppearance.ForeColor;
                if (!mAppearance.BackColor.IsEmpty && mAppearance.BackColor.A == 255) Item.BackColor = mAppearance.BackColor;
                if (mBar != null) Item.Font = mAppearance.FontData.CreateFont(mBar.Font);
                Image img = mAppearance.GetImage(null);
                if (img != null) Item.Image = img;
            }
        }
    }

    public class StatusPanelsCollection : KeyedCollectionBase<UltraStatusPanel>
    {
        private readonly UltraStatusBar mBar;

        internal StatusPanelsCollection(UltraStatusBar bar)
        {
            mBar = bar;
        }

        public UltraStatusPanel Add(string key)
        {
            return Add(key, PanelStyle.Default);
        }

        public UltraStatusPanel Add(string key, PanelStyle style)
        {
            UltraStatusPanel p = new UltraStatusPanel { Key = key, Style = style };
            Add(p);
            return p;
        }

        public int Add(UltraStatusPanel panel)
        {
            panel.mBar = mBar;
            InternalAdd(panel);
            mBar.Rebuild();
            return Count - 1;
        }

        public void AddRange(UltraStatusPanel[] panels)
        {
            foreach (UltraStatusPanel p in panels)
            {
                p.mBar = mBar;
                InternalAdd(p);
            }
            mBar.Rebuild();
        }

        public void Insert(int index, UltraStatusPanel panel)
        {
            panel.mBar = mBar;
            InternalInsert(index, panel);
            mBar.Rebuild();
        }

        public void Remove(UltraStatusPanel panel)
        {
            if (InternalRemove(panel)) mBar.Rebuild();
        }

        public void RemoveAt(int index)
        {
            Remove(this[index]);
        }

        public void Clear()
        {
            InternalClear();
            mBar.Rebuild();
        }
    }
}
