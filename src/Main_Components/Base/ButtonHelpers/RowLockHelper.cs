/*
 * Keeps an ActionButton's Enabled state in step with its parent form's row lock. Once the base
 * class finds the parent form, the helper subscribes to that form's OnReady. On each OnReady the
 * button is disabled if the current context's DSC is read-only and row-lock disabling is on;
 * otherwise RunCheck decides.
 */
using System;

using Velneto.LandeTor.Lib.util;


namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
    public class RowLockHelper : WorkItems.ButtonHelpers.Busy
    {
        /// <summary>
        /// Row-lock disabling is on by default.
        /// </summary>
        public RowLockHelper(WorkItems.ActionButton aButton) : this(aButton, true)
        {
        }

        private bool _DisableOnRowLock = true;
        public RowLockHelper(WorkItems.ActionButton aButton, bool aDisableOnRowLock) : base(aButton)
        {
            _DisableOnRowLock = aDisableOnRowLock;

            Lib.util.EventHelper.RegisterEvent(aButton, "Disposed", new EventHandler(aButton_Disposed));
        }

        private void aButton_Disposed(object sender, EventArgs e)
        {
            EventHelper.UnRegisterAllEvents(this);
        }

        protected override void Button_OnParentFound(object sender, EventArgs e)
        {
            base.Button_OnParentFound(sender, e);
            if (mForm != null)
            {
                // mForm is set by the base call, so it can still be null here; OnReady is then
                // never hooked.
                EventHelper.RegisterEvent(mForm, "OnReady", new EventHandler(ParentContextForm_OnReady));
            }
        }

        protected override void ParentContextForm_OnReady(object sender, EventArgs e)
        {
            bool lReadOnly = false;
            // With the flag on and DSC.ReadOnly true, the button is disabled without calling
            // RunCheck. With the flag off, RunCheck alone decides.
            lReadOnly = _DisableOnRowLock && mForm.CurrentContext.DSC.ReadOnly;
            if (!lReadOnly)
            {
                mControl.Enabled = RunCheck();
            }
            else
                mControl.Enabled = false;
        }

        /// <summary>
        /// Subclasses override this to add conditions. The default true enables the button whenever
        /// it is not locked.
        /// </summary>
        virtual protected bool RunCheck()
        {
            return true;
        }
    }
}
