/*
 * After the grid builds an image renderer's children, this widens the image element to the image's
 * own width and attaches a shared, lazily created tooltip item when that width exceeds the cell,
 * so a clipped flag can still be seen whole.
 */
using Infragistics.Win;
using System.Drawing;

namespace Velneto.LandeTor.UI.Views
{
	/// <summary>
	/// Creates a filter to add tooltip text onto flag elements when they are clipped
	/// </summary>
	public class FlagCreationFilter : IUIElementCreationFilter
	{
		private IToolTipItem toolTipItem = null;

		private IToolTipItem ToolTipItem
		{
			get
			{
				if (toolTipItem == null)
					toolTipItem = new FlagToolTipItem();
				return toolTipItem;
			}
		}

		public void AfterCreateChildElements(UIElement parent)
		{
			if (parent is Infragistics.Win.EmbeddableImageRendererUIElement)
			{
				ImageUIElement imageElement = parent.GetDescendant(typeof(Infragistics.Win.ImageUIElement)) as Infragistics.Win.ImageUIElement;
				if (imageElement != null)
				{
					// For example, a 40-pixel image in a 16-pixel rect becomes 40 wide, while a
					// null Image keeps the old width.
					imageElement.Rect = new System.Drawing.Rectangle(imageElement.Rect.X,
							imageElement.Rect.Y,
							imageElement.Image == null ? imageElement.Rect.Width : imageElement.Image.Width,
							imageElement.Rect.Height);
				}
				else
				{
					return;
				}

				if (imageElement.ImageRect.Width > parent.Rect.Width)
				{
					imageElement.ToolTipItem = ToolTipItem;
				}
				else
				{
					// Clearing here removes a tooltip left from an earlier layout once the image
					// fits.
					imageElement.ToolTipItem = null;
				}
			}
		} // end AfterCreateChildElements

		public bool BeforeCreateChildElements(UIElement parent)
		{
			return false;
		}
	} // end class FlagCreationFilter
}
