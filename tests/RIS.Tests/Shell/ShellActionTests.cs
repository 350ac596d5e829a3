/*
 * Checks that action strings of the form "Action=Name;Key=Value" are parsed into key-value pairs
 * and turned into shell action objects. It also checks that every concrete IShellAction type in
 * the program's assembly can be built by name from at least one navigation item. The second test
 * opens the shell as administrator so the lookup tables are loaded. It then builds an action
 * string from each GUI_ITEM row's GUI_ACTION row and records the type names that come back. Any
 * action type never built this way is left over by the final Except check and fails the test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Views;
using Xunit;

namespace RIS.Tests.Shell
{
    public class ShellActionTests
    {
        [Fact]
        public void Action_strings_make_the_named_action_with_its_arguments_and_unknown_names_are_refused()
        {
            // The input has spaces around "Action", an empty segment at ";;" and a repeated Tab
            // key. The asserts show that keys and values are trimmed, empty segments are dropped
            // and the later duplicate key overwrites the earlier one, which leaves 3 entries.
            Dictionary<string, string> args = ShellActionFactory.parseActionParameters(" Action = TabFocusOrCreate;Tab=AddPatient;;PullContextFromShell=true;Tab=EditPatient");
            Assert.Equal("TabFocusOrCreate", args["Action"]);
            Assert.Equal("EditPatient", args["Tab"]);
            Assert.Equal("true", args["PullContextFromShell"]);
            Assert.Equal(3, args.Count);

            Assert.Equal("FireEvent", ShellActionFactory.getAction("Action=FireEvent;EventName=DoRefreshWorklist").GetType().Name);
            // An unknown action name and a string with no Action key both throw ArgumentException
            // rather than returning null.
            Assert.Throws<ArgumentException>(() => ShellActionFactory.getAction("Action=NoSuchAction;Tab=AddPatient"));
            Assert.Throws<ArgumentException>(() => ShellActionFactory.getAction("Tab=AddPatient"));
        }

        [Fact]
        public void Every_shell_action_of_the_program_is_made_by_name_from_a_navigation_item()
        {
            Session.OpenShell(Session.Administrator);
            // PatientHistoryActions is made by the patient history's context menu, with its row as the context.
            GuiScreenDetail gui = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable(new GuiScreenDetail().DataSetName);
            HashSet<string> made = new HashSet<string>();
            // Deleted rows are skipped because their fields can't be read, and items without an
            // action key are skipped because there is nothing to build.
            foreach (GuiScreenDetail.GUI_ITEMRow item in gui.GUI_ITEM.Rows.Cast<GuiScreenDetail.GUI_ITEMRow>().Where(r => r.RowState != DataRowState.Deleted && !r.IsGUI_ACTION_KEYNull()))
            {
                GuiScreenDetail.GUI_ACTIONRow action = gui.GUI_ACTION.FindByGUI_ACTION_KEY(item.GUI_ACTION_KEY);
                Assert.NotNull(action);
                if (action.SHELL_ACTION == "PatientHistoryActions")
                {
                    continue;
                }
                // A null ACTION_PARAMS adds nothing, so the string ends in a bare ';'. The first
                // test shows the parser drops that empty segment.
                string text = "Action=" + action.SHELL_ACTION + ";" + (action.IsACTION_PARAMSNull() ? string.Empty : action.ACTION_PARAMS);
                IShellAction made1 = ShellActionFactory.getAction(text);
                Assert.Equal(action.SHELL_ACTION, made1.GetType().Name);
                made.Add(made1.GetType().Name);
            }

            // DiagnoseLimitTabFocusOrCreate is made under the name TabFocusOrCreate while the PACS viewer link runs.
            IEnumerable<string> all = typeof(RISShellView).Assembly.GetTypes()
                .Where(t => typeof(IShellAction).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && t.Name != "DiagnoseLimitTabFocusOrCreate" && t.Name != "PatientHistoryActions")
                .Select(t => t.Name);
            // Except leaves the names of action types that no navigation item produced. The two
            // names excluded above are made in other ways, as the comments there say.
            Assert.Empty(all.Except(made));
        }
    }
}
