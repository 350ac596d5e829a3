using System;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.r2Common.Controls
{
    /// <summary>
    /// The program's plain dialog form: translated and mirrored for the user when loaded.
    /// </summary>
    public class FormCS : Form
    {
        protected override void OnLoad(EventArgs e)
        {
            if (!DesignTime.Check)
            {
                MirroredUserControl.Localize(this);
            }
            base.OnLoad(e);
        }
    }
}
