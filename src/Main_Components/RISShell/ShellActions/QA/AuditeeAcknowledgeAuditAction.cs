/*
 * Acknowledges, after the user confirms, every audit and radiologist feedback that is ready for
 * acknowledgement on the studies selected in the shell. The parameterless DoAction checks the
 * selection, asks for confirmation and gathers the PPS keys of all selected contexts. It then
 * sends them in one acknowledgeAudits call to the datastore, turns known SOAP fault messages into
 * specific dialogs and, on success, fires a worklist refresh. The other DoAction overloads throw
 * NotSupportedException, and Initialize does nothing.
 */
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Views;
using log4net;
using Velneto.LandeTor.Lib.LogWriter;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;
using System.Collections.Generic;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.LogHelper;
using System.Linq;
using System.Web.Services.Protocols;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions.QA
{
	/// <summary>
	/// Acknowledges pending audits and Radiologist Feedbacks for selected studies
	/// </summary>
	internal class AuditeeAcknowledgeAuditAction : IShellAction
	{
		#region Private Properties

		/// <summary>
		/// The debug flag below is read once when the type is initialised, so later log-level
		/// changes do not affect the debug checks in this class.
		/// </summary>
		public static ILog mLoggerAckAudit = LogManager.GetCachedLogger("QualityAssurance.AcknowledgeAuditAction");
		private static readonly bool mbIsDebugEnabled = mLoggerAckAudit.IsDebugEnabled;

		/// <summary>
		/// Set by ExtractData just before the web call, with one key per selected context in
		/// selection order; duplicates are kept.
		/// </summary>
		private decimal[] mSelectedPPSKeys;
		
		#endregion
		#region Public/Internal Methods
		/// <summary>
		/// Performs Audit acknowledgement for selected studies
		/// </summary>
		public void DoAction()
		{
			if (mbIsDebugEnabled) Velneto.LandeTor.Lib.LogHelper.Extensions.LogMethodCall(mLoggerAckAudit);

			// ValidateAction shows its own warning to the user, so the else branch only logs.
			if (ValidateAction())
			{
				DialogResult resResult = MessageBoxCS.Show("You are about to acknowledge all audits and radiologist feedbacks related to selected studies that are ready for acknowledgement. Are you sure you want to continue?", "Vue RIS", MessageBoxButtons.YesNo, MessageBoxIcon.Question, true);
				
				if (resResult == DialogResult.No)
				{
					return;
				}

				// Keys are read after the dialog closes, so the web call uses the selection as it
				// stands at that moment.
				ExtractData();

				// Make call to acknowledge method
				try
				{
					if (mbIsDebugEnabled) mLoggerAckAudit.Debug(
						string.Format("Calling {0} web method with PPS keys: {1}.", "acknowledgeAudits", string.Join(",", mSelectedPPSKeys)));

					RISDataStore.getInstance().acknowledgeAudits(mSelectedPPSKeys);

					if (mbIsDebugEnabled) mLoggerAckAudit.Debug("Returned from web method call.");
				}
				catch (SoapException ex)
				{
					// The first detail message of the fault is matched against exact strings
					// below; any other wording falls to the default case, which shows the generic
					// exception dialog.
					string soapExceptionMessage = StringHelpers.getSoapExceptionFirstDetailMessage(ex);

					switch (soapExceptionMessage)
					{
						case "A grade must be assigned.":
							MessageBoxCS.Show("Cannot submit audit because final grade was not set.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Error, true);
							break;
						case "No audit is ready for acknowledgement.":
							MessageBoxCS.Show("No audits ready for acknowledgement were found for selected studies.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning, true);
							break;
						case "Cannot acknowledge audit - audit has already been acknowledged.":
						case "Cannot acknowledge audit - supervisors cannot acknowledge audits appealed to them.":
						case "A supervisor must be set before acknowledging or appealing radiologist feedbacks.":
							MessageBoxCS.Show(soapExceptionMessage,"Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.None, true);
							break;
						default:
							MessageBoxCS.ShowException(ex);
							break;
					}
					if (mLoggerAckAudit.IsErrorEnabled) mLoggerAckAudit.Error(soapExceptionMessage);
					// Returning here skips the worklist refresh and the cursor reset that follow.
					return;
				}

				// Fire the event on worklist to refresh the work list and stop the processing
				GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");

				// The cursor is reset only on the success path.
				RISShellView.getInstance().Cursor = Cursors.Default;
				if (mbIsDebugEnabled) mLoggerAckAudit.Debug("Audit acknowledgement finished.");
			}
			else
			{
				if (mLoggerAckAudit.IsErrorEnabled) mLoggerAckAudit.Error("Audit acknowledgement action was found to be invalid.");
			}
		}

		#endregion
		#region IShellAction Members

		public void Initialize(Dictionary<string, string> aArgs)
		{
		}

		public void DoAction(List<RISContext> contexts)
		{
			throw new System.NotSupportedException();
		}

		public void DoAction(bool bDoGetData)
		{
			throw new System.NotSupportedException();
		}

		public void DoAction(RISContext context)
		{
			throw new System.NotSupportedException();
		}
		#endregion
		#region Private Methods

		private bool ValidateAction()
		{
			// Both checks are needed: a current context must exist, and the context list must not
			// be empty.
			if (RISShellView.getInstance().CurrentContext == null || RISShellView.getInstance().CurrentContexts.Count == 0)
			{
				MessageBoxCS.Show("Please select at least one valid row.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning, true);
				return false;
			}
			return true;
		}

		private void ExtractData()
		{
			mSelectedPPSKeys = RISShellView.getInstance().CurrentContexts.Select(curContext => curContext.PPSKEY).ToArray();
		}

		#endregion
    }
}
