using System.ComponentModel;

namespace Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Base
{
    /// <summary>
    /// The organization the user picked; setting Cancel puts the previous one back.
    /// </summary>
    public class SelectedOrgChangedEventArgs : CancelEventArgs
    {
        public SelectedOrgChangedEventArgs(decimal aOldOrgKey, decimal aNewOrgKey)
        {
            OldOrgKey = aOldOrgKey;
            NewOrgKey = aNewOrgKey;
        }

        public decimal OldOrgKey { get; private set; }

        public decimal NewOrgKey { get; private set; }
    }
}
