using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy
{
    /// <summary>
    /// Fills in a negative read: the screen's negative-read button runs it, and it writes the
    /// value held by NEGATIVE_VALUE (a field of the layout, usually hidden) into NEGATIVE_FIELD.
    /// </summary>
    [RequiredParameter("NEGATIVE_FIELD", typeof(Control))]
    [RequiredParameter("NEGATIVE_VALUE", typeof(Control))]
    public class NegativeButtonClickedStrategy : IStrategy
    {
        public static string Identifier = "NegativeButtonClickedStrategy";

        private Dictionary<string, Control> mParameters = new Dictionary<string, Control>();

        public void LoadParameters(Dictionary<string, Control> parameters)
        {
            mParameters = parameters;
        }

        /// <summary>
        /// Runs when the screen's negative-read button is clicked (it passes no window or
        /// sender); the window's own load and clicks of the parameter fields do nothing.
        /// </summary>
        public void PerformStrategy(DataWindow dw, Control sender)
        {
            if (dw != null || sender != null)
            {
                return;
            }
            Control field = mParameters["NEGATIVE_FIELD"];
            ControlHelper.SetValue(field, mParameters["NEGATIVE_VALUE"].Text);
            DataWindow parent = ControlHelper.FindParentDataWindow(field);
            if (parent != null)
            {
                parent.CommitChanges(field);
            }
        }
    }
}
