/*
 * Declares a contract for navigation bar aware controls: switch between small and large, and turn
 * click events off or on.
 */
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.AppStyling;
using Infragistics.Win.UltraWinToolTip;


namespace Velneto.LandeTor.UI.Main_Components.RISShell
{
    internal interface INavBarAwareControl
    {
        void SetSmall();
        void SetLarge();
        void DisableClickEvents();
        void EnableClickEvents();
    }
}
