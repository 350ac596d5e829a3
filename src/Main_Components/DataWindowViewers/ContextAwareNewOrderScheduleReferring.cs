/*
 * Variant of the new-order schedule viewer that runs the referring step-two data window and hides
 * the Arrive button.
 */
using Velneto.LandeTor.DataWindow.DataWindowBase;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public class ContextAwareNewOrderScheduleReferring : ContextAwareNewOrderSchedule
    {
        public static readonly string FactoryIdentifier = "NewOrderScheduleReferring";

        public ContextAwareNewOrderScheduleReferring()
        {
            mDWCNameStep1 = "NewOrderScheduleStep1";
            mDWCNameStep2 = "NewOrderScheduleReferringStep2";
            ArriveVisiable = false;
            Arrive1.Visible = ArriveVisiable;
            // Both flags are cleared, so neither an Arrive click nor an OK click marks the order
            // as arrived.
            ArriveonArriveClick = false;
            ArriveonOkClick = false;
        }
    }
}
