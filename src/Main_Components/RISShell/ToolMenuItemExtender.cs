using System.ComponentModel;

namespace Velneto.LandeTor.UI.Main_Components.RISShell
{
    /// <summary>
    /// Designer component of the shell that extends its tool menu items; the shell creates it
    /// and sets no extended values on it.
    /// </summary>
    public class ToolMenuItemExtender : Component
    {
    }
}
