// Part of the Infragistics stand-in: where a peek popup shows relative to its item.
namespace Infragistics.Win.Peek
{
    public enum PeekLocation { Default, AboveItem, BelowItem, LeftOfItem, RightOfItem }
}
