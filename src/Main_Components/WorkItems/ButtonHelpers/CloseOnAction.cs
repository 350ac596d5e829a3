/*
 * Closes the button's parent context form after the button raises OnAction, unless a web service
 * action was aborted without succeeding or the form has closing disabled.
 */
using System;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers
{
    public class CloseOnAction : ButtonHelper
    {
        public CloseOnAction(ActionButton aControl)
            : base(aControl)
        {
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(aControl, "OnAction", new EventHandler(mControl_OnAction));
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(aControl, "Disposed", new EventHandler(aControl_Disposed));
        }

        private void aControl_Disposed(object sender, EventArgs e)
        {
            ActionButton woab = (ActionButton)sender;
        }

        private void mControl_OnAction(object sender, EventArgs e)
        {
            WebServiceActionButton waButton = sender as WebServiceActionButton;
            if (waButton != null)
            {
                // Only the combination of aborted and unsuccessful stops the close; a plain
                // ActionButton, or a web service button that succeeded, goes on to the
                // CloseDisabled check.
                if (waButton.mAbortAction && !waButton.ActionSucceeded) return;
            }
            if (!mControl.ParentContextForm.CloseDisabled)
            {
                mControl.ParentContextForm.Close();
            }
        }
    }
}
