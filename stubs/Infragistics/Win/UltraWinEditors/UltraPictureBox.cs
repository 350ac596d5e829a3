// Part of the Infragistics stand-in: a picture box that raises MouseEnterElement/MouseLeaveElement for its image.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraPictureBox : PictureBox, System.ComponentModel.ISupportInitialize
    {
        private UIElement mImageElement;

        public UltraPictureBox()
        {
            SizeMode = PictureBoxSizeMode.Zoom;
        }

        public event UIElementEventHandler MouseEnterElement;
        public event UIElementEventHandler MouseLeaveElement;

        /// <summary>
        /// BorderShadowColor is only stored, and any border style other than None or Default
        /// becomes one single line, unlike Infragistics, which draws each style.
        /// </summary>
        public Color BorderShadowColor { get; set; }
        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = value == UIElementBorderStyle.None || value == UIElementBorderStyle.Default ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        /// <summary>
        /// The picture shown (an Image; other values show nothing).
        /// </summary>
        public new object Image
        {
            get { return base.Image; }
            set { base.Image = value as Image; }
        }
        public string StyleSetName { get; set; }
        public bool UseAppStyling { get; set; } = true;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Only one element, the image, is reported, once per entry into the control, unlike
            // Infragistics, which raises MouseEnterElement for each UI element the pointer
            // crosses.
            mImageElement = new ImageUIElement(new UIElement(null, this) { Control = this, Rect = ClientRectangle }, base.Image) { Rect = ClientRectangle };
            if (MouseEnterElement != null) MouseEnterElement(this, new UIElementEventArgs(mImageElement));
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (MouseLeaveElement != null && mImageElement != null) MouseLeaveElement(this, new UIElementEventArgs(mImageElement));
            mImageElement = null;
        }
    }
}
