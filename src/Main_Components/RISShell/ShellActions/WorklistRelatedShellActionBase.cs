using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// Base of the shell actions that work on the worklist selection, that is the shell's current
    /// context(s).
    /// </summary>
    public abstract class WorklistRelatedShellActionBase : IShellAction
    {
        /// <summary>
        /// Whether the action accepts a selection of several worklist rows.
        /// </summary>
        protected bool bMultiRowsAllowed = false;

        /// <summary>
        /// Whether a navigation bar click may start the action with no row selected.
        /// </summary>
        public bool AllowNavClickOnNoRowSelected { get; set; }

        /// <summary>
        /// The arguments the action was initialized with.
        /// </summary>
        protected Dictionary<string, string> mActionArgs = new Dictionary<string, string>();

        public virtual void Initialize(Dictionary<string, string> aArgs)
        {
            mActionArgs = aArgs ?? new Dictionary<string, string>();
        }

        public abstract void DoAction();

        /// <summary>
        /// Makes the context the shell's current one and runs the action on it.
        /// </summary>
        public virtual void DoAction(RISContext context)
        {
            if (context != null)
            {
                RISShellView.getInstance().CurrentContext = context;
            }
            DoAction();
        }

        /// <summary>
        /// Makes the contexts the shell's selection and runs the action once on it.
        /// </summary>
        public virtual void DoAction(List<RISContext> contexts)
        {
            if (contexts != null && contexts.Count > 0)
            {
                RISShellView.getInstance().CurrentContexts = contexts;
            }
            DoAction();
        }

        public virtual void DoAction(bool bDoGetData)
        {
            DoAction();
        }

        /// <summary>
        /// True when the shell has a current context of a row (the blank context of an empty
        /// worklist is none), and only one unless the action accepts several; otherwise tells
        /// the user and returns false.
        /// </summary>
        public virtual bool IsValidRowSelected()
        {
            RISShellView shell = RISShellView.getInstance();
            RISContext context = shell.CurrentContext;
            if (context == null || (context.SiteWorklistKey <= 0 && context.SPSID <= 0 && context.PatientPK <= 0))
            {
                MessageBoxCS.Show("Please select a valid row", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            if (!bMultiRowsAllowed && shell.CurrentContexts != null && shell.CurrentContexts.Count > 1)
            {
                MessageBoxCS.Show("This action can be performed on one row only. Please select a single row.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }
    }
}
