namespace Velneto.LandeTor.UI.Main_Components
{
    /// <summary>
    /// Tells listeners (worklists, availability screens) that a study or an order changed status.
    /// StatusNotifier calls the Fire methods by name after an action button succeeded.
    /// </summary>
    public static class StatusPublisher
    {
        public delegate void RPStatusChanged(string accessionNumber, string aStatus);
        public delegate void OrderStatusChanged(string accessionNumber, string strStatusCode);

        public static event RPStatusChanged rpStatusChanged;
        public static event OrderStatusChanged orderStatusChanged;

        public static void FireRPStatusChanged(string accessionNumber, string aStatus)
        {
            RPStatusChanged handlers = rpStatusChanged;
            if (handlers != null)
            {
                handlers(accessionNumber, aStatus);
            }
        }

        public static void FireOrderStatusChanged(string accessionNumber, string strStatusCode)
        {
            OrderStatusChanged handlers = orderStatusChanged;
            if (handlers != null)
            {
                handlers(accessionNumber, strStatusCode);
            }
        }
    }
}
