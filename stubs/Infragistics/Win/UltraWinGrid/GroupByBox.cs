// Part of the Infragistics stand-in: the settings of the grid's group-by box (a strip that shows the grouped columns).
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    public class GroupByBox
    {
        private Appearance mAppearance, mBandLabelAppearance, mPromptAppearance;

        public bool Hidden { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public GroupByBoxStyle Style { get; set; }
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; } }
        public Appearance BandLabelAppearance { get { return mBandLabelAppearance ?? (mBandLabelAppearance = new Appearance()); } set { mBandLabelAppearance = value; } }
        public Appearance PromptAppearance { get { return mPromptAppearance ?? (mPromptAppearance = new Appearance()); } set { mPromptAppearance = value; } }
    }

    public class RowSelectorImages
    {
        public System.Drawing.Image ActiveRowImage { get; set; }
        public System.Drawing.Image ActiveAndAddNewRowImage { get; set; }
        public System.Drawing.Image ActiveAndDataChangedImage { get; set; }
        public System.Drawing.Image AddNewRowImage { get; set; }
        public System.Drawing.Image DataChangedImage { get; set; }
    }

    public enum Scrollbars { Default, None, Horizontal, Vertical, Both, Automatic }
}
