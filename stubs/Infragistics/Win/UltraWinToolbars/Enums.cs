// Part of the Infragistics stand-in: toolbar and ribbon settings.
namespace Infragistics.Win.UltraWinToolbars
{
    public enum RibbonToolSize { Default, ImageOnly, Normal, Large }

    public enum ToolbarStyle { Default, Office2000, OfficeXP, Office2003, VisualStudio2005, Office2007, Office2010, Office2013, WindowsVista }

    public enum DockedPosition { Left, Right, Top, Bottom, Floating }

    public enum LabelMenuDisplayStyle { Default, Normal, Header }

    public enum FormDisplayStyle { Default, Standard, RoundedSizable, RoundedFixed, ToolCaptionOnly }

    public enum ToolDisplayStyle { DefaultForToolType, ImageOnlyOnToolbars, TextOnlyAlways, TextOnlyInMenus, ImageAndText }
}
