// Part of the Infragistics stand-in: the small enums of Infragistics.Win that the program sets on controls.
namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }

    public enum HAlign { Default, Left, Center, Right }

    public enum VAlign { Default, Top, Middle, Bottom }

    public enum UIElementBorderStyle { Default, None, Solid, Dotted, Dashed, Inset, Raised, Etched, InsetSoft, RaisedSoft, Rounded1, Rounded4, TwoColor, WindowsVista }

    public enum GradientStyle { Default, None, Vertical, Horizontal, BackwardDiagonal, ForwardDiagonal, Elliptical, Rectangular, Circular, VerticalBump, HorizontalBump, GlassTop37, GlassTop50 }

    public enum GradientAlignment { Default, Element, Client, Container, Form }

    public enum HeaderStyle { Default, Standard, WindowsXPCommand, XPThemed, Office2007, Office2010 }

    public enum TextTrimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }

    public enum Alpha { Default, UseAlphaLevel, Opaque, Transparent }

    public enum ImageBackgroundStyle { Default, Centered, Stretched, Tiled }

    public enum ImageBackgroundOrigin { Default, Client, Container, Form }

    public enum ToolTipDisplayStyle { Default, Standard, BalloonTip, Office2007, MultipleFormatted }

    [System.Flags]
    public enum DrawPhase { None = 0, BeforeDrawElement = 1, BeforeDrawBackColor = 2, AfterDrawBackColor = 4, BeforeDrawImageBackground = 8, BeforeDrawBorders = 16, BeforeDrawForeground = 32, BeforeDrawImage = 64, BeforeDrawFocus = 128, AfterDrawElement = 256 }

    public enum ButtonDisplayStyle { Always, OnMouseEnter, OnMouseEnterOrFocus, OnFocus, Never }

    public enum UIElementButtonStyle { Default, Button, Button3D, Borderless, Flat, Office2003ToolbarButton, Popup, PopupSoftBorderless, WindowsXPButton, Office2007RibbonButton }

    public enum TextRenderingMode { Default, GDI, GDIPlus }

    public enum TextFlowDirection { Horizontal, Vertical }

    public enum ScaleImage { Default, Never, Always, OnlyWhenNeeded }

    public enum ValueListDisplayStyle { Default, DisplayText, Picture, DisplayTextAndPicture, DataValue }

    [System.Flags]
    public enum UIElementButtonState { Default = 0, MouseOver = 1, MouseDown = 2, StateButtonUp = 4, StateButtonDown = 8 }
}
