// Part of the Infragistics stand-in: the element of one tab header (its Rect is the header's area on the control).
namespace Infragistics.Win.UltraWinTabs
{
    public class TabItemUIElement : UIElement
    {
        public TabItemUIElement(UIElement parent, object tab) : base(parent, tab)
        {
        }
    }
}
