// Part of the Infragistics stand-in: how a mouse click puts an embedded editor into edit mode.
namespace Infragistics.Win.UltraWinEditors
{
    public enum EnterEditModeMouseBehavior { Default, EnterEditMode, EnterEditModeAndClick }
}
