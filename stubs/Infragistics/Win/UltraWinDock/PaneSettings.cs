// Part of the Infragistics stand-in: what a pane allows (close, pin, float ...) and how it looks; Default values fall back to the manager's defaults.
namespace Infragistics.Win.UltraWinDock
{
    public class PaneSettings
    {
        private Appearance mCaptionAppearance;

        /// <summary>
        /// Only AllowClose, AllowPin and ShowCaption are read here; the rest are stored but change
        /// nothing, while Infragistics applies them to docking, dragging, floating and resizing.
        /// </summary>
        public DefaultableBoolean AllowClose { get; set; }
        public DefaultableBoolean AllowDockAsTab { get; set; }
        public DefaultableBoolean AllowDockBottom { get; set; }
        public DefaultableBoolean AllowDockLeft { get; set; }
        public DefaultableBoolean AllowDockRight { get; set; }
        public DefaultableBoolean AllowDockTop { get; set; }
        public DefaultableBoolean AllowDragging { get; set; }
        public DefaultableBoolean AllowFloating { get; set; }
        public DefaultableBoolean AllowMaximize { get; set; }
        public DefaultableBoolean AllowMinimize { get; set; }
        public DefaultableBoolean AllowPin { get; set; }
        public DefaultableBoolean CanDisplayAsMdiChild { get; set; }
        public DefaultableBoolean ShowCaption { get; set; }
        public bool ForceSerialization { get; set; }
        public DefaultableBoolean AllowResize { get; set; }
        public UIElementBorderStyle BorderStylePane { get; set; }
        public UIElementBorderStyle BorderStyleCaption { get; set; }
        public CaptionGrabHandleStyle GrabHandleStyle { get; set; }
        public PaneDoubleClickAction DoubleClickAction { get; set; }
        public ChildPaneStyle ChildPaneStyle { get; set; }
        public object Tag { get; set; }
        public Appearance CaptionAppearance { get { return mCaptionAppearance ?? (mCaptionAppearance = new Appearance()); } set { mCaptionAppearance = value; } }
    }

    public class NavigatorSettings
    {
        public int PaneListMaxColumns { get; set; }
        public DefaultableBoolean Enabled { get; set; }
    }
}
