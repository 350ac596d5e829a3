// Part of the Infragistics stand-in: the custom form frame manager; the form keeps its native frame, and the frame dock areas take no room.
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinForm
{
    public enum UltraFormStyle { Default, Office2007, Office2010, Office2013, Windows7 }

    public enum DockedPosition { Left, Right, Top, Bottom }

    public class UltraFormManager : Component, ISupportInitialize
    {
        public UltraFormManager()
        {
        }

        public UltraFormManager(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public Form Form { get; set; }
        public FormStyleSettings FormStyleSettings { get; } = new FormStyleSettings();
        public string StyleSetName { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public bool UseAppStyling { get; set; } = true;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class FormStyleSettings
    {
        public UltraFormStyle Style { get; set; }
        public Appearance CaptionAreaAppearance { get; set; }
        public Appearance CaptionAreaActiveAppearance { get; set; }
    }

    public class UltraFormDockArea : Control
    {
        private DockedPosition mPosition;

        public UltraFormManager FormManager { get; set; }
        public string StyleSetName { get; set; }
        public int InitialResizeAreaExtent { get; set; }

        /// <summary>Docks the area on its edge with no extent (the native frame is used).</summary>
        public DockedPosition DockedPosition
        {
            get { return mPosition; }
            set
            {
                mPosition = value;
                Dock = value == DockedPosition.Left ? DockStyle.Left : value == DockedPosition.Right ? DockStyle.Right : value == DockedPosition.Top ? DockStyle.Top : DockStyle.Bottom;
                Size = new System.Drawing.Size(0, 0);
            }
        }

        /// <summary>
        /// Zeroes the thickness on every bounds change, so a Top area set to height 30 gets height
        /// 0, while the library's areas are as thick as the frame they draw.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (mPosition == DockedPosition.Left || mPosition == DockedPosition.Right) width = 0;
            else height = 0;
            base.SetBoundsCore(x, y, width, height, specified);
        }
    }
}
