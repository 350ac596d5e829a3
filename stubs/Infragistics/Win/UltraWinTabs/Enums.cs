// Part of the Infragistics stand-in: tab strip settings shared by the tab control and the tabbed MDI manager.
namespace Infragistics.Win.UltraWinTabs
{
    public enum TabOrientation { Default, TopLeft, TopRight, BottomLeft, BottomRight, LeftTop, LeftBottom, RightTop, RightBottom }

    public enum TabCloseButtonVisibility { Default, Always, Never, WhenSelected, WhenSelectedOrHotTracked }

    public enum TabCloseButtonLocation { Default, None, HeaderArea, Tab }

    public enum NewTabButtonLocation { Default, None, AfterLastTab, Right }
}
