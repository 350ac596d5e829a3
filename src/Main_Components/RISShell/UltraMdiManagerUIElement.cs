using System.Windows.Forms;
using Infragistics.Win;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.RISShell
{
    /// <summary>
    /// Creation filter of the shell's tabbed MDI manager: a right click on the tab area opens the
    /// shell's layout settings menu (reset / undo layout) for the active tab.
    /// </summary>
    public class UltraMdiManagerUIElement : IUIElementCreationFilter
    {
        private Control mHookedControl = null;

        public void AfterCreateChildElements(UIElement parent)
        {
            Control control = parent == null ? null : parent.Control;
            if (control == null || control == mHookedControl)
            {
                return;
            }
            if (mHookedControl != null)
            {
                mHookedControl.MouseUp -= TabArea_MouseUp;
            }
            mHookedControl = control;
            mHookedControl.MouseUp += TabArea_MouseUp;
        }

        public bool BeforeCreateChildElements(UIElement parent)
        {
            // The default elements are always created.
            return false;
        }

        private void TabArea_MouseUp(object sender, MouseEventArgs e)
        {
            RISShellView shell = RISShellView.getInstance();
            if (e.Button == MouseButtons.Right && shell.ultraMdiManager.ActiveTab != null)
            {
                shell.ShowSettingMdiMenu();
            }
        }
    }
}
