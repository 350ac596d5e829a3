/*
 * Ties a control's Enabled state to its parent context form's busy state. Once the base helper
 * finds the form, OnBusy disables the control and OnReady enables it again.
 */
using System;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers
{
    public class Busy : ButtonHelper
    {
        public Busy(ContextAwareUserControl aControl) : base(aControl)
        {
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(aControl, "Disposed", new EventHandler(aControl_Disposed));
        }

        private void aControl_Disposed(object sender, EventArgs e)
        {
            ActionButton woab = (ActionButton)sender;

            // Hands disposal on to the base helper's mControl_Disposed cleanup.
            mControl_Disposed(sender, e);
        }

        //[ enable / disable toggle ]
        
        protected override void Button_OnParentFound(object sender, EventArgs e)
        {
            base.Button_OnParentFound(sender, e);
            if (mForm != null)
            {
                Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(mForm, "OnBusy", new EventHandler(ParentContextForm_OnBusy));
                Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(mForm, "OnReady", new EventHandler(ParentContextForm_OnReady));
            }
        }

        /// <summary>
        /// Both handlers are virtual so derived helpers can replace the re-enable rule, while the
        /// OnBusy disable stays unless overridden.
        /// </summary>
        protected virtual void ParentContextForm_OnBusy(object sender, EventArgs e)
        {
            mControl.Enabled = false;
        }

        protected virtual void ParentContextForm_OnReady(object sender, EventArgs e)
        {
            mControl.Enabled = true;
        }
    }
}
