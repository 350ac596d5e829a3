/*
 * Forces each group box header element to a fixed height once its child elements exist, leaving
 * the default creation of child elements in place.
 */
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    public class CreatingTextUIElement : IUIElementCreationFilter
    {
        /// <summary>
        /// Header height in pixels; the header's X, Y and width keep their laid-out values.
        /// </summary>
        private const int HEIGHT_OF_RECTANGLE = 31;

        public void AfterCreateChildElements(UIElement parent)
        {
            GroupBoxHeaderUIElement groupBoxHeaderUIElement = parent as GroupBoxHeaderUIElement;

            // Any other element type passes through unchanged.
            if (groupBoxHeaderUIElement != null)
                groupBoxHeaderUIElement.Rect = new Rectangle(groupBoxHeaderUIElement.Rect.X,
                                                             groupBoxHeaderUIElement.Rect.Y,
                                                             groupBoxHeaderUIElement.Rect.Width,
                                                             HEIGHT_OF_RECTANGLE);
        }

        public bool BeforeCreateChildElements(UIElement parent)
        {
            // Returning false keeps the default creation of child elements.
            return false;
        }
    }
}
