/*
 * Replays a configured key stroke: Initialize reads the KeyStroke argument, and DoAction either
 * raises a function key such as {F5} through the shell's key hook, or sends the string with
 * SendKeys.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    class SimulateKeyStroke : IShellAction
    {
        private string keyStroke = null;

        #region IShellAction Members

        public void Initialize(Dictionary<string, string> aArgs)
        {
            // Read by indexing, so the KeyStroke argument must be present.
            keyStroke = aArgs["KeyStroke"];
        }

        public void DoAction()
        {
            Keys key;
            // Mono's SendKeys sends a function key ({F5}) as a letter: the shell's key hook gets it as pressed.
            if (InterceptKeys.IsHooked && keyStroke != null && keyStroke.StartsWith("{F") && Enum.TryParse(keyStroke.Trim('{', '}'), out key))
            {
                // RaiseKey is tried with false first, and with true only when that call returns
                // false.
                if (!InterceptKeys.RaiseKey(false, key))
                {
                    InterceptKeys.RaiseKey(true, key);
                }
            }
            else if (keyStroke != null && keyStroke != String.Empty)
            {
                // SendWait blocks until the keys have been processed; a null or empty stroke sends
                // nothing.
                SendKeys.SendWait(keyStroke);
            }
        }

        public void DoAction(List<RISContext> contexts)
        {
        }

        public void DoAction(RISContext context)
        {
        }
        public void DoAction(bool bDoGetData)
        {
        }
        #endregion
    }
}
