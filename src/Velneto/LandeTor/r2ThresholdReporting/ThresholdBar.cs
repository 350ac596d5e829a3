/*
 * Holds the state of one threshold bar: an integer value, a color and a focus flag. Each write to
 * Value, including the one each constructor makes, notifies subscribers of a single static event
 * shared by all bars, passing the bar as sender and null arguments.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.ComponentModel;

namespace Velneto.LandeTor.r2ThresholdReporting
{
    /// <summary>
    /// class that represents a displayable bar for threshold reporting
    /// </summary>
    public class ThresholdBar : IDisposable
    {
        #region private members
        private Color mColor = default(Color);
        private int mValue = 0;
        private bool mHasFocus = false;
        #endregion
        #region ThresholdBar events
        /// <summary>
        /// Static, so one subscription covers every bar, and handlers tell bars apart by the
        /// sender.
        /// </summary>
        public static event EventHandler OnThresholdChange;
        #endregion
        /// <summary>
        /// constructor for ThresholdBar class
        /// </summary>
        public ThresholdBar(int aValue, Color aColor)
        {
            // Set through the property, so subscribers are notified before the color below is
            // assigned.
            Value = aValue;
            mColor = aColor;
            mHasFocus = false;
        }

        public ThresholdBar()
        {
            // The color keeps its default, empty value here.
            Value = 0;
            mHasFocus = false;
        }

        #region public accessors

        /// <summary>
        /// Hidden from designer serialization, so the value is not written into generated designer
        /// code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Value
        {
            get
            {
                return mValue;
            }

            set
            {
                mValue = value;
                // Fires even when the new value equals the old one.
                if (OnThresholdChange != null)
                    OnThresholdChange(this, null);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool hasFocus
        {
            get
            {
                return mHasFocus;
            }

            set
            {
                mHasFocus = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BarColor
        {
            get
            {
                return mColor;
            }

            set
            {
                mColor = value;
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
