/*
 * Rewrites a tab request before the base tab action sees it. The requested tab name moves to
 * "DWFSTab" and "Tab" becomes "Dynamic", so the base class opens its dynamic tab under that name.
 */
using System;
using System.Collections.Generic;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    class DynamicTabFocusOrCreate : TabFocusOrCreate
    {
        public static readonly String FactoryIdentifier = "DynamicTabFocusOrCreate";

        public DynamicTabFocusOrCreate()
        {
        }

        public override void Initialize(Dictionary<String, String> aArgs)
        {
            // The caller's dictionary is changed in place. Without a "Tab" entry an exception is
            // thrown before the base class is initialized.
            if (aArgs.ContainsKey("Tab"))
            {
                //field to the name of the dynamic gui_tab we want to get
                String sTab = aArgs["Tab"];
                // Dynamic will do the trick
                aArgs["Tab"] = "Dynamic";
                aArgs["DWFSTab"] = sTab;
            }
            else
            {
                throw new Exception("TabFocusOrCreate object needs a 'Tab' parameter");
            }
            base.Initialize(aArgs);
        }
    }
}
