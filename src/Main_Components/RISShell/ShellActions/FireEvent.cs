/*
 * Raises a named global event from a configured shell action, but only once the web-service
 * connection is found to be up. Only the parameterless DoAction is supported; the other overloads
 * throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    class FireEvent : IShellAction
    {
        String mEventName = string.Empty;

        /// <summary>
        /// A missing "EventName" leaves the name empty, and DoAction then fires nothing.
        /// </summary>
        public void Initialize(Dictionary<String, String> aArgs)
        {
            if (aArgs.ContainsKey("EventName"))
            {
                mEventName = aArgs["EventName"];
            }
        }

        public void DoAction(List<RISContext> contexts)
        {
            throw new NotSupportedException();
        }

        public void DoAction(RISContext context)
        {
            throw new NotSupportedException();
        }

        public void DoAction(Boolean bDoGetData)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// While the connection is down the user is prompted. On retry the lookup-table control is
        /// cleared and the method calls itself again, so it repeats until the connection is up or
        /// the user declines. If the user declines, no event is fired.
        /// </summary>
        public void DoAction()
        {
            RISDataStore.getInstance().getLookupTableControl();
            if (ServiceWse.IsWSConnectionDown())
            {
                if (ServiceWse.WSIsDownPrompt_IsRetry())
                {
                    RISDataStore.getInstance().clearLookupTableControl();
                    DoAction();
                }
            }
            else
            {
                if (mEventName != string.Empty)
                    GlobalEventHandler.getInstance().FireEvent(mEventName);
            }
        }
    }
}
