// Part of the Infragistics stand-in: a date (and time) editor: a text box that takes a nullable value, with a drop-down calendar.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraDateTimeEditor : Control, ISupportInitialize
    {
        private readonly TextBox mText;
        private readonly Button mButton;
        private readonly EditorButtonsCollection mButtonsRight = new EditorButtonsCollection();
        private object mValue;
        private string mMaskInput;
        private ToolStripDropDown mDropDown;
        private bool mSyncing;

        public UltraDateTimeEditor()
        {
            mText = new TextBox { Dock = DockStyle.Fill, BorderStyle = System.Windows.Forms.BorderStyle.None };
            mButton = new Button { Dock = DockStyle.Right, Width = 18, Text = "\u25BE", FlatStyle = FlatStyle.Flat, TabStop = false };
            mButton.FlatAppearance.BorderSize = 0;
            mButton.Click += delegate { DropDown(); };
            mText.Leave += delegate { CommitText(); };
            mText.KeyDown += delegate (object s, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter) CommitText();
                else if (e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down)) DropDown();
                OnKeyDown(e);
            };
            mText.TextChanged += delegate { if (!mSyncing) OnTextChanged(EventArgs.Empty); };
            Controls.Add(mText);
            Controls.Add(mButton);
            Height = 21;
            Padding = new Padding(2);
            BackColor = SystemColors.Window;
        }

        public event EventHandler ValueChanged;
        public event EventHandler BeforeDropDown;
        public event EventHandler AfterDropDown;
        public event EventHandler AfterCloseUp;

        public DateTime MinDate { get; set; } = new DateTime(1753, 1, 1);
        public DateTime MaxDate { get; set; } = new DateTime(9998, 12, 31);
        public UIElementBorderStyle BorderStyle { get; set; }
        /// <summary>
        /// DropDownButtonDisplayStyle is only stored: the drop-down button always shows, unlike
        /// Infragistics, where this setting decides when the button shows.
        /// </summary>
        public ButtonDisplayStyle DropDownButtonDisplayStyle { get; set; }
        /// <summary>
        /// Buttons added to ButtonsRight are kept but never drawn or clicked here, unlike
        /// Infragistics, which shows them at the editor's right edge.
        /// </summary>
        public EditorButtonsCollection ButtonsRight { get { return mButtonsRight; } }
        public bool UseAppStyling { get; set; } = true;
        public string StyleSetName { get; set; }
        public string FormatString { get; set; }
        public bool ReadOnly { get { return mText.ReadOnly; } set { mText.ReadOnly = value; mButton.Enabled = !value; } }

        /// <summary>"{date}", "{date} {time}" or a .NET date format; decides what the text shows.</summary>
        public string MaskInput
        {
            get { return mMaskInput; }
            // MaskInput only picks the display format in this stub: the text box takes free
            // typing, parsed only on Enter or on leaving, whereas Infragistics masks the input
            // while it is typed.
            set { mMaskInput = value; ShowValue(); }
        }

        /// <summary>The date, or null when empty.</summary>
        public object Value
        {
            get { return mValue; }
            set
            {
                object v = value is DBNull ? null : value;
                if (v is string) v = Parse((string)v);
                if (v != null && !(v is DateTime)) v = Convert.ToDateTime(v, CultureInfo.CurrentCulture);
                if (Equals(v, mValue)) { ShowValue(); return; }
                mValue = v;
                ShowValue();
                if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>The date as a DateTime (today when empty).</summary>
        public DateTime DateTime
        {
            get { return mValue is DateTime ? (DateTime)mValue : System.DateTime.Today; }
            set { Value = value; }
        }

        public override string Text
        {
            get { return mText.Text; }
            set { mText.Text = value; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>Opens the calendar below the editor.</summary>
        public void DropDown()
        {
            if (mDropDown != null && mDropDown.Visible) return;
            if (BeforeDropDown != null) BeforeDropDown(this, EventArgs.Empty);
            MonthCalendar calendar = new MonthCalendar { MaxSelectionCount = 1, MinDate = MinDate, MaxDate = MaxDate };
            DateTime current = DateTime;
            if (current >= MinDate && current <= MaxDate) calendar.SetDate(current);
            calendar.DateSelected += delegate (object s, DateRangeEventArgs e)
            {
                DateTime picked = e.Start.Date;
                if (mValue is DateTime) picked = picked.Add(((DateTime)mValue).TimeOfDay);
                Value = picked;
                mDropDown.Close();
            };
            mDropDown = new ToolStripDropDown { Padding = Padding.Empty };
            mDropDown.Items.Add(new ToolStripControlHost(calendar) { Margin = Padding.Empty, Padding = Padding.Empty });
            mDropDown.Closed += delegate
            {
                if (AfterCloseUp != null) AfterCloseUp(this, EventArgs.Empty);
            };
            mDropDown.Show(this, new Point(0, Height));
            if (AfterDropDown != null) AfterDropDown(this, EventArgs.Empty);
        }

        public void CloseUp()
        {
            if (mDropDown != null) mDropDown.Close();
        }

        private void CommitText()
        {
            string text = mText.Text.Trim();
            if (text.Length == 0)
            {
                Value = null;
                return;
            }
            object parsed = Parse(text);
            if (parsed != null) Value = parsed;
            else ShowValue();
        }

        private static object Parse(string text)
        {
            DateTime d;
            if (string.IsNullOrWhiteSpace(text)) return null;
            return System.DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d) ? (object)d : null;
        }

        private string Format
        {
            get
            {
                DateTimeFormatInfo f = CultureInfo.CurrentCulture.DateTimeFormat;
                // FormatString wins over MaskInput here even while editing, whereas Infragistics
                // applies FormatString only when the editor is not in edit mode.
                if (!string.IsNullOrEmpty(FormatString)) return FormatString;
                if (string.IsNullOrEmpty(mMaskInput)) return f.ShortDatePattern;
                if (mMaskInput.Contains("{date}") || mMaskInput.Contains("{time}") || mMaskInput.Contains("{longtime}"))
                {
                    return mMaskInput.Replace("{date}", f.ShortDatePattern).Replace("{longtime}", f.LongTimePattern).Replace("{time}", f.ShortTimePattern);
                }
                return mMaskInput.Replace("mm/dd/yyyy", "MM/dd/yyyy").Replace("dd/mm/yyyy", "dd/MM/yyyy");
            }
        }

        private void ShowValue()
        {
            mSyncing = true;
            try { mText.Text = mValue is DateTime ? ((DateTime)mValue).ToString(Format, CultureInfo.CurrentCulture) : string.Empty; }
            finally { mSyncing = false; }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            BackColor = Enabled ? SystemColors.Window : SystemColors.Control;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Any BorderStyle other than None draws the same thin solid border here, unlike
            // Infragistics, which draws each border style differently.
            if (BorderStyle != UIElementBorderStyle.None) ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }

    /// <summary>An extra button at an editor's edge (stored with its key).</summary>
    public class EditorButtonBase
    {
        protected EditorButtonBase(string key)
        {
            Key = key;
        }

        public string Key { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
        public Appearance Appearance { get; set; }
    }

    public class DropDownEditorButton : EditorButtonBase
    {
        public DropDownEditorButton() : base(null) { }
        public DropDownEditorButton(string key) : base(key) { }
        public Control Control { get; set; }
    }

    public class EditorButton : EditorButtonBase
    {
        public EditorButton() : base(null) { }
        public EditorButton(string key) : base(key) { }
    }

    public class EditorButtonsCollection : System.Collections.Generic.List<EditorButtonBase>
    {
    }
}
