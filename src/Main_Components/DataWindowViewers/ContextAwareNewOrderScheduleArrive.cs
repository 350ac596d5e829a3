/*
 * Configures a subclass of the two-step new-order schedule viewer by naming its two step data
 * windows, hiding the ok1 button and setting both arrive flags. It also defines a text box that
 * drops most mouse messages and turns a left-button press into a click.
 */
using Infragistics.Win.UltraWinEditors;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public class ContextAwareNewOrderScheduleArrive : ContextAwareNewOrderSchedule
    {
        /// <summary>
        /// The unique ID to find and create this type of object from its object factory
        /// </summary>
        public static string FactoryIdentifier = "NewOrderScheduleArrive";

        #region Constructors

        /// <summary>
        /// The base constructor runs first, so these assignments replace anything it set for the
        /// step names, ok1 visibility and the two flags.
        /// </summary>
        public ContextAwareNewOrderScheduleArrive()
            : base()
        { 
            mDWCNameStep1 = "NewOrderScheduleArriveStep1";
            mDWCNameStep2 = "NewOrderScheduleArriveStep2";
            OkVisiable = false;
            ok1.Visible = OkVisiable;
            Velneto.LandeTor.Lib.util.EventHelper.UnRegisterEvent("PrintLettersHelper", ok1);
            ArriveonArriveClick = true;
            ArriveonOkClick = true;

        }
        #endregion


    }
    public class MyTextBox : System.Windows.Forms.TextBox
    {
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // These are the Win32 mouse messages 0x200 to 0x20E, except 513. Returning without
            // calling the base means the control never handles moves, releases, double-clicks,
            // right, middle or extra buttons, or wheel input.
            if (m.Msg == 512 || m.Msg == 514 || m.Msg == 515 || m.Msg == 516 || m.Msg == 517 || m.Msg == 518 || m.Msg == 519 || m.Msg == 520 || m.Msg == 521 || m.Msg == 522 || m.Msg == 523 || m.Msg == 524 || m.Msg == 525 || m.Msg == 526)
            {
                return;
            }
            // A left-button press never reaches the base control. It only raises Click.
            if (m.Msg == 513)
            {
                // Click handlers get null instead of EventArgs, so they must not read the
                // argument.
                this.OnClick(null);
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
