// Stand-in for CAB's Command: a named action of a work item. Executing it runs every [CommandHandler] for
// its name; invokers (menu items, buttons) execute it from one of their events and follow its status.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Microsoft.Practices.CompositeUI.Commands
{
    public class Command
    {
        private CommandStatus mStatus = CommandStatus.Enabled;
        private readonly List<object> mInvokers = new List<object>();

        public Command(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public event EventHandler ExecuteAction;
        public event EventHandler Changed;

        public CommandStatus Status
        {
            get { return mStatus; }
            set
            {
                if (mStatus == value)
                {
                    return;
                }
                mStatus = value;
                foreach (object invoker in mInvokers)
                {
                    ApplyStatus(invoker);
                }
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs the handlers with empty arguments; a disabled command does nothing.
        /// </summary>
        public virtual void Execute()
        {
            Execute(EventArgs.Empty);
        }

        /// <summary>
        /// Runs the handlers with the given arguments (the handlers read their input from them).
        /// </summary>
        public virtual void Execute(EventArgs e)
        {
            if (mStatus == CommandStatus.Enabled)
            {
                OnExecuteAction(this, e ?? EventArgs.Empty);
            }
        }

        protected virtual void OnExecuteAction(object sender, EventArgs e)
        {
            ExecuteAction?.Invoke(sender, e);
        }

        private void ApplyStatus(object invoker)
        {
            ToolStripItem item = invoker as ToolStripItem;
            Control control = invoker as Control;
            if (item != null)
            {
                item.Enabled = mStatus == CommandStatus.Enabled;
                item.Visible = mStatus != CommandStatus.Unavailable;
            }
            else if (control != null)
            {
                control.Enabled = mStatus == CommandStatus.Enabled;
                control.Visible = mStatus != CommandStatus.Unavailable;
            }
        }
    }
}
