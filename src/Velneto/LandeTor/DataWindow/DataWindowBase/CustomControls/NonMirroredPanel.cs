using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls
{
    /// <summary>
    /// A panel that keeps its left-to-right layout when the form is mirrored for right-to-left
    /// languages.
    /// </summary>
    public class NonMirroredPanel : Panel, INotMirrorable
    {
        public override RightToLeft RightToLeft
        {
            get { return RightToLeft.No; }
            set { base.RightToLeft = RightToLeft.No; }
        }
    }
}
