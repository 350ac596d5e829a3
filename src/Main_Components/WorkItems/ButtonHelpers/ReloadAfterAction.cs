/*
 * Reloads the parent form after the button's action. On OnAction the form's CurrentContext is
 * assigned to itself, which runs that property's setter again with the same context.
 */
using System;
using System.Windows.Forms;

using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers
{
    public class ReloadAfterAction : ButtonHelper
    {
        public ReloadAfterAction(ActionButton aButton)
            : base(aButton)
        {
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(aButton, "Disposed", new EventHandler(aControl_Disposed));
        }

        /// <summary>
        /// Once the button is disposed, the helper clears both references and every event
        /// registration it holds.
        /// </summary>
        private void aControl_Disposed(object sender, EventArgs e)
        {
            ActionButton woab = (ActionButton)sender;
            mControl = null;
            mForm = null;
            Velneto.LandeTor.Lib.util.EventHelper.UnRegisterAllEvents(this);
        }

        protected override void Button_OnParentFound(object sender, EventArgs e)
        {
            base.Button_OnParentFound(sender, e);
            // Registration waits until the parent form is found because the handler works through
            // mForm.
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent((ActionButton)mControl, "OnAction", new EventHandler(mButton_OnAction));
        }

        //[ action done - reload ]

        protected virtual void mButton_OnAction(object sender, EventArgs e)
        {
            mForm.CurrentContext = mForm.CurrentContext;
        }
    }
}
