namespace Velneto.LandeTor.UI.Views
{
    partial class RISShellView
    {
    }
}
