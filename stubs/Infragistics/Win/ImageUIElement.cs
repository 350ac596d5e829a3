// Part of the Infragistics stand-in: an element that shows a picture.
using System.Drawing;

namespace Infragistics.Win
{
    public class ImageUIElement : UIElement
    {
        public ImageUIElement(UIElement parent, Image image) : base(parent)
        {
            Image = image;
        }

        public Image Image { get; set; }

        /// <summary>The area the picture takes: its own size at the element's corner, clipped to nothing.</summary>
        public Rectangle ImageRect
        {
            get { return Image == null ? Rect : new Rectangle(Rect.Location, Image.Size); }
        }
    }

    /// <summary>The cell part that renders an image value; its child is an ImageUIElement.</summary>
    public class EmbeddableImageRendererUIElement : UIElement
    {
        public EmbeddableImageRendererUIElement(UIElement parent, object context) : base(parent, context)
        {
        }
    }

    /// <summary>The text part of an editor or appointment.</summary>
    public class EditorWithTextDisplayTextUIElement : UIElement
    {
        public EditorWithTextDisplayTextUIElement(UIElement parent, object context, string text) : base(parent, context)
        {
            Text = text;
        }
    }
}
