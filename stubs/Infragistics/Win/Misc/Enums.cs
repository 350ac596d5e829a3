// Part of the Infragistics stand-in: group box and split button settings.
namespace Infragistics.Win.Misc
{
    public enum GroupBoxBorderStyle { Default, None, Rectangle3D, RectangleInset, RectangleRaised, RectangleSolid, RectangleRounded, Header, HeaderDoubleSolid, HeaderSolid }

    public enum GroupBoxCaptionAlignment { Default, Near, Center, Far, Leftmost }

    public enum GroupBoxExpansionIndicator { Default, None, Near, Far }

    public enum GroupBoxHeaderClickAction { Default, None, ToggleExpansion }

    public enum GroupBoxHeaderPosition { Default, TopInsideBorder, TopOnBorder, TopOutsideBorder, TopRight, BottomInsideBorder, BottomOnBorder, BottomOutsideBorder, LeftInsideBorder, LeftOnBorder, LeftOutsideBorder, RightInsideBorder, RightOnBorder, RightOutsideBorder }

    public enum GroupBoxViewStyle { Default, Standard, XP, Office2003, VisualStudio2005, Office2007, Office2010 }

    public enum SplitButtonDisplayStyle { Normal, DropDownButtonOnly }
}
