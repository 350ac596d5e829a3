/*
 * Carries a single decimal order key as event data; the constructor sets it, and the OrderKey
 * property can read or replace it.
 */
using System;

namespace Velneto.LandeTor.UI.Main_Components.PatientHistory
{
    public class OrderKeyEventArgs : EventArgs
    {
        private decimal _orderKey = 0;

        public decimal OrderKey
        {
            get { return _orderKey; }
            set { _orderKey = value; }
        }

        public OrderKeyEventArgs(decimal aOrderKey)
        {
            this.OrderKey = aOrderKey;
        }
    }
}
