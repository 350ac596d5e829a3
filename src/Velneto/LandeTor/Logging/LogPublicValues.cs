/*
 * Lists the four decimal trace codes 147100 to 147103 for general, filter, layout and dispose
 * debugging of the transaction history.
 */
namespace Velneto.LandeTor.Logging
{
    /// <summary>
    /// Trace codes that several screens share.
    /// </summary>
    public static class LogPublicValues
    {
        public const decimal TRANSACTION_HISTORY_DEBUG_GENERAL = 147100m;
        public const decimal TRANSACTION_HISTORY_DEBUG_FILTER = 147101m;
        public const decimal TRANSACTION_HISTORY_DEBUG_LAYOUT = 147102m;
        public const decimal TRANSACTION_HISTORY_DEBUG_DISPOSE = 147103m;
    }
}
