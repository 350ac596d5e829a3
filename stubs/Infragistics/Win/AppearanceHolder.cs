// Part of the Infragistics stand-in: keeps an Appearance property of a control and re-applies it whenever it is replaced or changed.
using System;

namespace Infragistics.Win
{
    internal sealed class AppearanceHolder
    {
        private readonly Action mApply;
        private Appearance mValue;

        public AppearanceHolder(Action apply)
        {
            mApply = apply;
        }

        public bool HasValue { get { return mValue != null; } }

        public Appearance Value
        {
            get
            {
                if (mValue == null) Value = new Appearance();
                return mValue;
            }
            set
            {
                if (mValue != null) mValue.PropertyChanged -= OnChanged;
                mValue = value;
                if (mValue != null) mValue.PropertyChanged += OnChanged;
                mApply();
            }
        }

        public Appearance ValueOrNull { get { return mValue; } }

        private void OnChanged(object sender, EventArgs e)
        {
            mApply();
        }
    }
}
