/*
 * Declares a shell action contract: Initialize with string arguments, and DoAction with no input,
 * one or many RISContexts, or the bDoGetData flag.
 */
using Velneto.LandeTor.Datastore.WebReference;
using System.Collections.Generic;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions {
    public interface IShellAction
    {
        void Initialize(Dictionary<string, string> aArgs);
        void DoAction();
        void DoAction(List<DataWindowViewers.RISContext> contexts);
        void DoAction(DataWindowViewers.RISContext context);
        void DoAction(bool bDoGetData);
    }
}
