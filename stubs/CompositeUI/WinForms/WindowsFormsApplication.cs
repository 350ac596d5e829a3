// Stand-in for CAB's WinForms shell application: after the root work item is made, the shell form is added
// to its items (which registers the shell's workspaces by name); Start shows the shell. Closing the shell
// ends the root work item.
using System;
using System.Windows.Forms;

namespace Microsoft.Practices.CompositeUI.WinForms
{
    public abstract class WindowsFormsApplication<TWorkItem, TShell> : CabApplication<TWorkItem>
        where TWorkItem : WorkItem, new()
        where TShell : Form
    {
        public TShell Shell { get; private set; }

        protected sealed override void OnRootWorkItemInitialized()
        {
            BeforeShellCreated();
            Shell = (TShell)Activator.CreateInstance(typeof(TShell));
            RootWorkItem.Items.Add(Shell);
            Shell.FormClosed += (sender, e) => RootWorkItem.Terminate();
            AfterShellCreated();
        }

        protected virtual void BeforeShellCreated()
        {
        }

        /// <summary>
        /// Further set-up of the shell once it exists.
        /// </summary>
        protected virtual void AfterShellCreated()
        {
        }

        /// <summary>
        /// Runs the shell as the application's main form.
        /// </summary>
        protected override void Start()
        {
            Application.Run(Shell);
        }
    }
}
