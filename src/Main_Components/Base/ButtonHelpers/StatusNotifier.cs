/*
 * Publishes a status each time a button acts, by calling a StatusPublisher method chosen by name.
 * The call passes the string form of a named RISContext property, read from the parent form's
 * current context, together with a fixed status string. The constructor checks both names by
 * reflection and throws if either is missing, so a misconfigured name fails when the notifier is
 * created rather than on the first click.
 */
using System;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using System.Reflection;

namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
    public class StatusNotifier
    {
        #region --------------------- Member Variables -----------------------

        ActionButton mButton = null;
        string mMethod = null;
        /// <summary>
        /// Name of a public RISContext property whose value is sent as the first argument.
        /// </summary>
        string mContextMember = null;
        /// <summary>
        /// Passed unchanged as the second argument of every publish call.
        /// </summary>
        string mStatus = null;

        #endregion

        #region ---------------- Constructor -----------------------------

        public StatusNotifier(ActionButton aButton, string aMethod, string aContextMember, string aStatus)
        {
            mButton = aButton;
            mMethod = aMethod;
            mContextMember = aContextMember;
            mStatus = aStatus;
            EventHelper.RegisterEvent(mButton, "OnAction", new EventHandler(mButton_OnAction));
            EventHelper.RegisterEvent(mButton, "Disposed", new EventHandler(aControl_Disposed));

            MethodInfo method = null;
            // GetMethod with a name alone finds only public methods, and throws
            // AmbiguousMatchException if the name is overloaded.
            method = typeof(StatusPublisher).GetMethod(mMethod);
            if (method == null)
            {
                throw new Exception("StatusPublisher has no member called: " + mMethod);
            }
            PropertyInfo property = null;
            property = typeof(RISContext).GetProperty(mContextMember);
            if (property == null)
            {
                throw new Exception("RISContext has no member called: " + mContextMember);
            }

        }
        #endregion

        #region ----------------- Event Handlers -------------------------
        void mButton_OnAction(object sender, EventArgs e)
        {
            //Publish -- use reflection for the correct call
            //  See Blog for invoking a method at runtime
            //  http://blogs.msdn.com/endpoint/archive/2008/09/09/invoking-a-method-at-run-time.aspx

            MethodInfo method = null;
            // Both members are looked up again on every action; the constructor has already
            // confirmed that they exist.
            method = typeof(StatusPublisher).GetMethod(mMethod);

            PropertyInfo property = null;
            property = typeof(RISContext).GetProperty(mContextMember);

            // Reads the property from the form's current context at click time, so the value
            // reflects whichever context is current when the button is pressed.
            object contextVal = property.GetValue(mButton.ParentContextForm.CurrentContext, null); //No additional parameters for a non-indexed property

            // The null target means the method is called as a static method with two string
            // arguments. For example, if the property holds 42, the call is the named method with
            // "42" and mStatus.
            method.Invoke(null, new object[] { contextVal.ToString(), mStatus });
        }

        void aControl_Disposed(object sender, EventArgs e)
        {
            ActionButton b = (ActionButton)sender;
            b = null;
            // Drops every event this notifier registered, so it stops publishing once the button
            // is disposed.
            EventHelper.UnRegisterAllEvents(this);
        }
        #endregion
    }
}
