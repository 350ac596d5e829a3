/*
 * Keeps a button enabled only while its parent context form has unsaved changes. OnReady sets it
 * from HasChanges, DataChanged can switch it on, DataCommitted switches it off, and Busy's OnBusy
 * disables it while the form works. On disposal the helper drops its form and control references
 * and unregisters its events.
 */
using System;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers
{
    public class HasChanges : Busy
    {
        public HasChanges(ActionButton aButton)
            : base(aButton)
        {
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(aButton, "Disposed", new EventHandler(aButton_Disposed));
        }

        private void aButton_Disposed(object sender, EventArgs e)
        {
            mForm = null;
            mControl = null;
            Velneto.LandeTor.Lib.util.EventHelper.UnRegisterAllEvents(this);
        }
        
        protected override void Button_OnParentFound(object sender, EventArgs e)
        {
            base.Button_OnParentFound(sender, e);
            if (mControl.ParentContextForm != null)
            {
                Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(mControl.ParentContextForm, "DataChanged", new EventHandler(ParentContextForm_DataChanged));
                Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(mControl.ParentContextForm, "DataCommitted", new EventHandler(ParentContextForm_DataCommitted));
            }
        }

        protected override void ParentContextForm_OnReady(object sender, EventArgs e)
        {
            mControl.Enabled = mControl.ParentContextForm.HasChanges;
        }

        private void ParentContextForm_DataCommitted(object sender, EventArgs e)
        {
            mControl.Enabled = false;

            // DataChanged is registered again after every commit, in addition to the registration
            // made when the parent was found.
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(mControl.ParentContextForm, "DataChanged", new EventHandler(ParentContextForm_DataChanged));            
        }

        private void ParentContextForm_DataChanged(object sender, EventArgs e)
        {
            // Only a disabled button is re-evaluated. Once enabled, it stays enabled until a
            // commit, OnReady or OnBusy changes it.
            if (!mControl.Enabled)
            {
                mControl.Enabled = mControl.ParentContextForm.HasChanges;
            }
        }
    }
}
