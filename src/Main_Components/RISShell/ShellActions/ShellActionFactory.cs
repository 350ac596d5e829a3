using System;
using System.Collections.Generic;
using System.Text;
using Velneto.LandeTor.Lib;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// Makes shell actions by name from action strings such as
    /// "Action=TabFocusOrCreate;Tab=AddPatient;PullContextFromShell=true".
    /// </summary>
    public class ShellActionFactory : BaseFactory
    {
        public const string ActionKey = "Action";

        private static readonly ShellActionFactory mInstance = new ShellActionFactory();

        protected ShellActionFactory()
            : base(typeof(IShellAction))
        {
        }

        /// <summary>
        /// Creates the action that the string's "Action" value names and initializes it with all
        /// the string's parameters (the "Action" one included).
        /// </summary>
        public static IShellAction getAction(string aActionString)
        {
            Dictionary<string, string> args = parseActionParameters(aActionString);
            string name;
            if (!args.TryGetValue(ActionKey, out name) || name.Length == 0)
            {
                throw new ArgumentException("The shell action string names no action: " + aActionString);
            }
            IShellAction action = mInstance.getObject(name) as IShellAction;
            if (action == null)
            {
                throw new ArgumentException("Unknown shell action: " + name);
            }
            action.Initialize(args);
            return action;
        }

        /// <summary>
        /// Splits "key=value;key=value" into a dictionary. Keys and values are trimmed, empty
        /// parts are skipped and a later key replaces an earlier one.
        /// </summary>
        public static Dictionary<string, string> parseActionParameters(string aActionString)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(aActionString))
            {
                return args;
            }
            foreach (string part in aActionString.Split(';'))
            {
                if (part.Trim().Length == 0)
                {
                    continue;
                }
                int eq = part.IndexOf('=');
                string key = (eq < 0 ? part : part.Substring(0, eq)).Trim();
                string value = eq < 0 ? string.Empty : part.Substring(eq + 1).Trim();
                if (key.Length > 0)
                {
                    args[key] = value;
                }
            }
            return args;
        }

        /// <summary>
        /// The reverse of parseActionParameters: "key=value;key=value".
        /// </summary>
        public static string parseActionArgsToActionString(Dictionary<string, string> aArgs)
        {
            StringBuilder sb = new StringBuilder();
            if (aArgs != null)
            {
                foreach (KeyValuePair<string, string> pair in aArgs)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(';');
                    }
                    sb.Append(pair.Key).Append('=').Append(pair.Value);
                }
            }
            return sb.ToString();
        }
    }
}
