// Part of the Infragistics stand-in: docking settings.
namespace Infragistics.Win.UltraWinDock
{
    public enum DockedLocation { Floating, DockedLeft, DockedRight, DockedTop, DockedBottom }

    public enum AnimationSpeed { Default, None, StandardSpeed, Slow, Medium, Fast, UltraFast }

    public enum CaptionGrabHandleStyle { Default, None, Standard }

    public enum PaneDoubleClickAction { Default, None, Float, ToggleDockState }

    public enum DragWindowStyle { Default, Standard, Layered, LayeredWithIndicators, LayeredWindowWithIndicators, OutlineWithIndicators }

    public enum ChildPaneStyle { Default, HorizontalSplit, VerticalSplit, TabGroup, SlidingGroup }

    public enum PaneButton { Close, Pin, Maximize, Minimize, Menu }
}
