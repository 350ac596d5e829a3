using Infragistics.Win;
using System.Drawing;

namespace Velneto.LandeTor.UI.Views
{
	/// <summary>
	///  Creates tooltip elements when images are clipped.
	/// </summary>
	public class FlagToolTipItem : IToolTipItem
	{
		Infragistics.Win.ToolTipInfo IToolTipItem.GetToolTipInfo(System.Drawing.Point mousePosition, UIElement element, UIElement previousToolTipElement, ToolTipInfo toolTipInfoDefault)
		{
			// Only image elements get the image tooltip; anything else returns the default info
			// untouched.
			if (element is ImageUIElement)
			{
				toolTipInfoDefault.CustomToolTipImage = ((ImageUIElement)element).Image;
				toolTipInfoDefault.ToolTipImage = ToolTipImage.Custom;
				// A single space title and text keep the tooltip content stable, and the tiny font
				// keeps the text area small beside the image.
				toolTipInfoDefault.Title = " "; // prevents image from changing when tooltip changes.
				toolTipInfoDefault.ToolTipText = " ";
				toolTipInfoDefault.Font = new Font("Arial", 0.5f);
				// Anchors the tooltip over the element itself rather than at the mouse position.
				toolTipInfoDefault.Location = element.Control.PointToScreen(element.Rect.Location);
			}
			else
				System.Diagnostics.Debug.Fail("Unknown Element");
			return toolTipInfoDefault;
		}
	} // end class FlagToolTipItem
}
