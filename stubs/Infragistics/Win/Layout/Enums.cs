// Part of the Infragistics stand-in: row-layout sizing and moving options (stored).
namespace Infragistics.Win.Layout
{
    public enum GridBagLayoutAllowMoving { Default, None, AllowMove, Cell, AllowAll }

    public enum GridBagLayoutAllowSpanSizing { Default, None, Cell, Both, AllowAll }
}
