/*
 * Links a helper to a context-aware control and, once it is known, to that control's parent form,
 * hooking Disposed events so that registrations made through EventHelper can be cleared. The
 * constructor handles a parent that already exists at once, or waits for OnParentFound; the
 * handler then stores the form and hooks its Disposed event.
 */
using System;

using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers
{
    public class ButtonHelper
    {
        protected ContextAwareUserControl mControl;
        protected ContextAwareForm mForm;

        /// <summary>
        /// takes the control in which this helper exists and registers
        /// </summary>
        public ButtonHelper(ContextAwareUserControl aControl)
        {
            // A null control leaves both fields null and registers nothing.
            if (aControl != null)
            {
                mControl = aControl;
                if (mControl.ParentContextForm != null)
                {
                    Button_OnParentFound(mControl.ParentContextForm, null);
                }
                else
                {
                    EventHelper.RegisterEvent(mControl, "OnParentFound", new EventHandler(Button_OnParentFound));
                }
                EventHelper.RegisterEvent(mControl, "Disposed", new EventHandler(mForm_Disposed));
            }
        }

        public void mControl_Disposed(object sender, EventArgs e)
        {
            EventHelper.UnRegisterAllEvents(mControl);
            EventHelper.UnRegisterAllEvents(mForm);
            EventHelper.UnRegisterAllEvents(this);
        }

        protected virtual void Button_OnParentFound(object sender, EventArgs e)
        {
            if (sender != null)
            {
                // When raised by OnParentFound, the sender is the control, so the handler unhooks
                // itself to run only once and takes the control's parent form.
                if (sender is ContextAwareUserControl)
                {
                    ContextAwareUserControl control = (ContextAwareUserControl)sender;
                    EventHelper.UnRegisterEvent(mControl, "OnParentFound", new EventHandler(Button_OnParentFound));
                    sender = control.ParentContextForm;
                }
                // Any other sender must be a form, or the cast throws InvalidCastException.
                mForm = (ContextAwareForm)sender;
                EventHelper.RegisterEvent(mForm, "Disposed", new EventHandler(mForm_Disposed));
            }
        }

        protected void mForm_Disposed(object sender, EventArgs e)
        {
            // Unlike mControl_Disposed, this leaves the form's registrations in place.
            EventHelper.UnRegisterAllEvents(mControl);
            EventHelper.UnRegisterAllEvents(this);
        }
    }
}
