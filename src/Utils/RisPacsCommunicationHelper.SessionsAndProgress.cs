namespace Velneto.LandeTor.UI.Utils
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Drawing;
	using System.Linq;
	using System.Security.Cryptography;
	using System.Text;
	using System.Windows.Forms;

	using Infragistics.Win.Misc;

	using Velneto.LandeTor.Configuration;
	using Velneto.LandeTor.Datastore;
	using Velneto.LandeTor.Datastore.WebReference;
	using Velneto.LandeTor.Lib;
	using LogWriter = Velneto.LandeTor.Lib.LogWriter;
	using Velneto.LandeTor.Logging;
	using Velneto.LandeTor.r2Common.ControlIntercept;
	using Velneto.LandeTor.r2Common.Controls;
	using Velneto.LandeTor.r2Common.Logging;
	using Velneto.LandeTor.r2Common.Utils;
	using Velneto.LandeTor.UI.Main_Components.Base;
	using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
	using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
	using Velneto.LandeTor.UI.Views;

	using log4net;



	/// <summary>
	/// RIS/PACS communication helper
	/// </summary>
	public partial class RisPacsCommunicationHelper : IRisExternalCommunicationCallback
	{
		/// <summary>
		/// Performance logger
		/// </summary>
		public static readonly ILog perfLogger = LogWriter.LogManager.GetCachedLogger("RISActions");

		/// <summary>
		/// Instance
		/// </summary>
		public static RisPacsCommunicationHelper Instance = new RisPacsCommunicationHelper();

		/// <summary>
		/// Is started
		/// </summary>
		private bool bHelperStarted = false;

		/// <summary>
		/// Use PID methods
		/// </summary>
		private bool bUsePIDMethods = false;

		/// <summary>
		/// Include Issuer
		/// </summary>
		private bool bIncludeIssuer = false;

		/// <summary>
		/// APIVersion
		/// </summary>
		private int mAPIVersion = 0;

		/// <summary>
		/// PreventSetPresentationContext
		/// </summary>
		private bool mPreventSetPresentationContext = false;

		/// <summary>
		/// EnableRISActionDrivenMode
		/// </summary>
		private bool mEnableRISActionDrivenMode = true;

		/// <summary>
		/// SessionDetails
		/// </summary>
		private class SessionDetails
		{
			/// <summary>
			/// SessionID field
			/// </summary>
			public int SessionID { get; set; }

			/// <summary>
			/// AccessionNumber field
			/// </summary>
			public string AccessionNumber { get; set; }

			/// <summary>
			/// SessionHasManualLoad field
			/// </summary>
			public bool SessionHasManualLoad { get; set; }

			/// <summary>
			/// ManualSessionBookNr field
			/// </summary>
			public string ManualSessionBookNr { get; set; }

			/// <summary>
			/// SessionClosing field
			/// </summary>
			public bool SessionClosing { get; set; }

			/// <summary>
			/// LastCurrentSessionID field
			/// </summary>
			public int LastCurrentSessionID { get; set; }

			/// <summary>
			/// Work flow mode
			/// </summary>
			public WorkFlowMode WorkFlowMode { get; set; }
		}

		/// <summary>
		/// FormIgnoreList field
		/// </summary>
		private List<ContextAwareForm> mFormIgnoreList = new List<ContextAwareForm>();

		/// <summary>
		/// FormToSessionDict field
		/// </summary>
		private Dictionary<RISForm, SessionDetails> mFormToSessionDict = new Dictionary<RISForm, SessionDetails>();

		/// <summary>
		/// SessionToFormDict field
		/// </summary>
		private Dictionary<int, RISForm> mSessionToFormDict = new Dictionary<int, RISForm>();

		/// <summary>
		/// mOpenPACSSessions field
		/// </summary>
		private static int sOpenPACSSessions = 0;

		/// <summary>
		/// myLockObj field
		/// </summary>
		private static object myLockObj = new object();

		/// <summary>
		/// CurrentSessionID field
		/// </summary>
		private int mCurrentSessionID = -1001;

		/// <summary>
		/// IsInModalState field
		/// </summary>
		private bool mIsInModalState = false;

		/// <summary>
		/// RISInitiator field
		/// </summary>
		private bool mRISInitiator = true;

		/// <summary>
		/// ClosingForm field
		/// </summary>
		private Form mClosingForm = null;

		/// <summary>
		/// RoleChangingInProcess field
		/// </summary>
		private bool mRoleChangingInProcess = false;

		/// <summary>
		/// RoleKey field
		/// </summary>
		private string mRoleKey = string.Empty;

		/// <summary>
		/// DefaultIntMode field
		/// </summary>
		private IntegrationMode mDefaultIntMode = IntegrationMode.None;

		/// <summary>
		/// Current IntMode field
		/// </summary>
		private IntegrationMode mIntMode = IntegrationMode.None;

		/// <summary>
		/// Menu PACS integration
		/// </summary>
		private ToolStripMenuItem mPACSIntegrationMenuItem = null;

		/// <summary>
		/// Menu Auto integration mode
		/// </summary>
		private ToolStripMenuItem mAutoPACSIntegration = null;

		/// <summary>
		/// Menu Manual integration mode
		/// </summary>
		private ToolStripMenuItem mManualPACSIntegration = null;

		/// <summary>
		/// Menu RIS action driven integration mode
		/// </summary>
		private ToolStripMenuItem mRISActionDrivenPACSIntegration = null;

		/// <summary>
		/// WorkFlow modes
		/// </summary>
		public enum WorkFlowMode
		{
			/// <summary>
			/// No mode
			/// </summary>
			None,

			/// <summary>
			/// RIS driven
			/// </summary>
			RISDriven,

			/// <summary>
			/// PACS driven
			/// </summary>
			PACSDriven
		}

		/// <summary>
		/// SetActiveSessionIdResult field
		/// </summary>
		public enum SetActiveSessionIdResult
		{
			/// <summary>
			/// Success
			/// </summary>
			Success,

			/// <summary>
			/// Failed
			/// </summary>
			Failed,

			/// <summary>
			/// FailedModalDialogOpened
			/// </summary>
			FailedModalDialogOpened,

			/// <summary>
			/// FailedMaximumPacsInstances
			/// </summary>
			FailedMaximumPacsInstances,

			/// <summary>
			/// FailedSessionCrashed
			/// </summary>
			FailedSessionCrashed
		}

		/// <summary>
		/// CloseSessionResult field
		/// </summary>
		public enum CloseSessionResult
		{
			/// <summary>
			/// Success
			/// </summary>
			Success,

			/// <summary>
			/// Failed
			/// </summary>
			Failed,

			/// <summary>
			/// FailedModalDialogOpened
			/// </summary>
			FailedModalDialogOpened
		}

		/// <summary>
		/// StopReasonCode field
		/// </summary>
		private enum StopReasonCode
		{
			/// <summary>
			/// Other
			/// </summary>
			Other,

			/// <summary>
			/// Failure
			/// </summary>
			Failure,

			/// <summary>
			/// ModalDialogOpened
			/// </summary>
			ModalDialogOpened
		}

		/// <summary>
		/// Method to pool sessions
		/// </summary>
		private static class PACSSessionPool
		{
			/// <summary>
			/// mAvailableSessions field
			/// </summary>
			private static SortedList<int, int> mAvailableSessions;

			/// <summary>
			/// Initialize method
			/// </summary>
			/// <param name="numOfSessions">Number of sessions</param>
			public static void Initialize(int numOfSessions)
			{
				// Rebuilding the list discards any session IDs that are still checked out, so
				// calling this again makes IDs 1..numOfSessions available again, whether or not
				// they are in use.
				mAvailableSessions = new SortedList<int, int>();
				for (int session = 1; session <= numOfSessions; session++)
				{
					mAvailableSessions.Add(session, session);
				}
			}

			/// <summary>
			/// GetSession method
			/// </summary>
			/// <returns>Session as an integer</returns>
			public static int GetSession()
			{
				// Before Initialize has run there is no pool, and callers get int.MinValue rather
				// than an exception.
				if (mAvailableSessions == null)
				{
					return int.MinValue;
				}

				if (mAvailableSessions.Count > 0)
				{
					// SortedList keeps its keys in ascending order, so the lowest free ID is
					// always handed out first. For example, with 1, 2 and 3 free, 1 is returned
					// and 2 and 3 remain.
					int sessionID = mAvailableSessions.First().Key;
					mAvailableSessions.Remove(sessionID);
					return sessionID;
				}

				// An empty pool also returns int.MinValue, so callers cannot tell "not
				// initialized" apart from "all sessions in use".
				return int.MinValue;
			}

			/// <summary>
			/// ReleaseSession method
			/// </summary>
			/// <param name="sessionID">Session ID</param>
			public static void ReleaseSession(int sessionID)
			{
				// SortedList.Add throws ArgumentException for a key that is already present, so
				// releasing the same ID twice, or an ID that was never taken out, fails. Calling
				// this before Initialize throws a NullReferenceException.
				mAvailableSessions.Add(sessionID, sessionID);
			}
		}

		/// <summary>
		/// ArgslessVoidHandler delegate
		/// </summary>
		private delegate void ArgslessVoidHandler();

		#region mRISJapActionDll callbacks

		/// <summary>
		/// SecondSessionClosedDelegate delegate
		/// </summary>
		/// <returns>An integer value</returns>
		private delegate int SecondSessionClosedDelegate();

		/// <summary>
		/// callRISLogoutSessionIdDelegate delegate
		/// </summary>
		/// <param name="sessionID">Session ID</param>
		/// <param name="isLast">Is last session</param>
		/// <param name="isCrashed">Is crashed session</param>
		private delegate void callRISLogoutSessionIdDelegate(int sessionID, bool isLast, bool isCrashed);

		/// <summary>
		/// callRISPreSessionCloseDelegate delegate
		/// </summary>
		/// <param name="sAccession">Accession</param>
		/// <param name="sPatientId">Patient ID</param>
		/// <param name="sIssuer">Pass the issuer</param>
		/// <param name="sAction">Action</param>
		/// <param name="sStatus">Status</param>
		/// <param name="aStatusDisplayName">Status display name</param>
		/// <param name="bIsWorklist">Is Worklist</param>
		/// <returns>Session close result as an long variable value</returns>
		private delegate long callRISPreSessionCloseDelegate(string sAccession, string sPatientId, string sIssuer, string sAction, string sStatus, string aStatusDisplayName, bool bIsWorklist);

		/// <summary>
		/// callRISSessionCloseDelegate delegate
		/// </summary>
		/// <param name="aStudy">Study</param>
		/// <param name="aPatientId">PatientId</param>
		/// <param name="aIssuer">Pass the aIssuer</param>
		/// <param name="aAction">Action</param>
		/// <param name="aStatus">Status</param>
		/// <param name="aStatusDisplayName">Status display name</param>
		/// <param name="bIsWorklist">Is Worklist</param>
		/// <returns>Session close result as an long variable value</returns>
		private delegate long callRISSessionCloseDelegate(string aStudy, string aPatientId, string aIssuer, string aAction, string aStatus, string aStatusDisplayName, bool bIsWorklist);

		/// <summary>
		/// callCreateAndSignReportCompleteDelegate delegate
		/// </summary>
		/// <param name="sAccession">Accession to sign</param>
		/// <param name="sPID">Patient id</param>
		/// <param name="sIssuer">Issuer</param>
		/// <param name="bResult">Result</param>
		/// <param name="sResultType">Result type</param>
		/// <param name="sResultText">Result as text</param>
		/// <returns>return an integer value</returns>
		private delegate int callCreateAndSignReportCompleteDelegate(string sAccession, string sPID, string sIssuer, bool bResult, string sResultType, string sResultText);

		/// <summary>
		/// PreSessionCloseCompleteDelegate delegate
		/// </summary>
		/// <param name="bResult">Result</param>
		/// <param name="aResultType">Result type</param>
		/// <param name="aReasonText">Reason</param>
		private delegate void PreSessionCloseCompleteDelegate(bool bResult, ref string aResultType, ref string aReasonText);
		#endregion

		/// <summary>
		/// ConnectionLost field
		/// </summary>
		private bool mConnectionLost = false;

		/// <summary>
		/// PacsExiting field
		/// </summary>
		private bool mPacsExiting = false;

		/// <summary>
		/// StudyShownFromPACS field
		/// </summary>
		private string mStudyShownFromPACS = string.Empty;

		/// <summary>
		/// StudyHistoryFromPACS field
		/// </summary>
		private string mStudyHistoryFromPACS = string.Empty;

		/// <summary>
		/// CRN Window opened field
		/// </summary>
		private bool bIsCRNWindowOpened = false;

		/// <summary>
		/// Start the in progress dialog
		/// </summary>
		/// <param name="count">Number of actions.</param>
		public void StartInProgress(int count)
		{
			// The loading screen is put over the shell before the dialog is shown. EndInProgress
			// removes it again, so the two calls must be paired.
			GuiHelper.HideWithLoadingScreen(RISShellView.getInstance());
			ProgressBar bar;
			if (this.mInProgressForm == null)
			{
				this.mInProgressForm = new Form();
				this.mInProgressForm.Text = string.Empty;
				this.mInProgressForm.MaximizeBox = false;
				this.mInProgressForm.MinimizeBox = false;
				this.mInProgressForm.ControlBox = false;
				this.mInProgressForm.FormBorderStyle = FormBorderStyle.Fixed3D;
				RISShellView shell = RISShellView.getInstance();
				this.mInProgressForm.StartPosition = FormStartPosition.Manual;
				// The location is computed from the form's default size, before the quarter-size
				// below is applied, so the dialog is only roughly centred over the shell.
				this.mInProgressForm.Location = new Point((shell.Location.X + ((shell.Width - mInProgressForm.Width) / 2)), (shell.Location.Y + ((shell.Height - mInProgressForm.Height) / 2)));
				Size inProgressSize = RISShellView.getInstance().Size;
				// The dialog is a quarter of the shell's width and height. For example, a
				// 1600x1200 shell gives a 400x300 dialog.
				inProgressSize.Height = (inProgressSize.Height / 4);
				inProgressSize.Width = (inProgressSize.Width / 4);
				this.mInProgressForm.Size = inProgressSize;

				Label action = new Label();
				action.Text = GUIIntercept.ApplyTranslation("Action In Progress...");
				action.Width = inProgressSize.Width;
				action.TextAlign = ContentAlignment.MiddleCenter;
				// The label is added first and the bar second. UpdateInProgressByOne and the else
				// branch below find the bar at index 1, so this order must not change.
				this.mInProgressForm.Controls.Add(action);
				bar = new ProgressBar();
				bar.Width = inProgressSize.Width;
				this.mInProgressForm.Controls.Add(bar);

				// The label fills the space the docked bar leaves at the bottom.
				action.Dock = DockStyle.Fill;
				bar.Dock = DockStyle.Bottom;
			}
			else
			{
				// The form is built once and reused, so later calls only reset the existing bar.
				bar = this.mInProgressForm.Controls[1] as ProgressBar;
			}

			// Value is reset before Maximum is set. Setting Maximum below a current Value changes
			// Value, and a Maximum below Minimum throws, so count must not be negative.
			bar.Value = 0;
			bar.Maximum = count;
			// The dialog is shown modeless and owned by the shell, so the caller keeps running and
			// calls UpdateInProgressByOne and EndInProgress itself.
			this.mInProgressForm.Show(RISShellView.getInstance());
		}

		/// <summary>
		/// End in progress dialog
		/// </summary>
		public void EndInProgress()
		{
			// This throws if StartInProgress has never run, because the form is only created
			// there.
			this.mInProgressForm.Hide();
			GuiHelper.RemoveLoadingScreen(RISShellView.getInstance());
		}

		/// <summary>
		/// Update the bar by one
		/// </summary>
		public void UpdateInProgressByOne()
		{
			ProgressBar bar = this.mInProgressForm.Controls[1] as ProgressBar;
			// BeginInvoke marshals the increment onto the bar's UI thread, so this may be called
			// from worker threads. It returns before the update is done.
			bar.BeginInvoke(new Action(() =>
			{
				// The increment is capped at Maximum, so extra calls beyond count do nothing
				// instead of throwing.
				if (bar.Value < bar.Maximum)
				{
					bar.Value++;
				}
			}));
		}

		#region COMMUNICATION HELPER INITIATIAL SETUP

		/// <summary>
		/// Check the state of PACS from listener
		/// </summary>
		/// <returns>False if PACS is not alive</returns>
		private bool CheckIfPACSAlive()
		{
			// A dead viewer is only checked for after the helper has started and when no exit is
			// already in progress. The check is skipped while exiting so the shutdown below does
			// not run twice.
			if (this.bHelperStarted && !this.mPacsExiting && !this.IsActivePacsAlive(true))
			{
				// Without multi-session support a lost viewer ends the whole application, not just
				// one session.
				if (!RisPacsCommunicationHelper.IsMultiSessionSupported)
				{
					// The exiting state is set before asking the viewer to quit, so re-entrant
					// liveness checks fall through the guard above.
					this.SetExitingState();
					try
					{
						// The viewer is already gone, so any failure to tell it to quit is ignored
						// and shutdown continues.
						this.PACSQuitApp();
					}
					catch (Exception)
					{
					}

					// QuitApp must run on the shell's UI thread. Invoke blocks until it has
					// finished.
					RISShellView.getInstance().Invoke(new ArgslessVoidHandler(this.QuitApp));
					// Throwing stops whatever caller asked about liveness, so it does not carry on
					// against a dead viewer.
					throw new Exception("RIS QUIT");
				}

				return false;
			}

			return true;
		}
		#endregion

		#region PREPARE TRIPLETS

		/// <summary>
		/// Prepare triplets
		/// </summary>
		/// <param name="lstBatchSign">lstBatchSign</param>
		/// <param name="accList">accList</param>
		/// <param name="pidList">pidList</param>
		/// <param name="issuerList">issuerList</param>
		private void PrepareTriplets(List<VueReportingSignObject> lstBatchSign, out string accList, out string pidList, out string issuerList)
		{
			Logger.Log(124935, "PrepareTriplets - Entered.");
			StringBuilder acc = new StringBuilder();
			StringBuilder pid = new StringBuilder();
			StringBuilder issuer = new StringBuilder();
			DataSet assigningAuthorityLookup = RISDataStore.getInstance().getLookupTable("ASSIGNINGAUTHORITY");
			AssigningAuthority authorities = assigningAuthorityLookup as AssigningAuthority;
			foreach (var reportingObj in lstBatchSign)
			{
				// The issuer string is stored back on each sign object so that
				// GetSignObjectByTriplet can later match on it.
				reportingObj.IssuerString = this.GetIssuer(reportingObj.IssuerKey, authorities);
				// Each list is backslash-separated, and entry i of the three lists belongs to the
				// same study. For example, studies A1/P1/I1 and A2/P2/I2 give "A1\A2", "P1\P2" and
				// "I1\I2".
				acc.Append(reportingObj.Accession + @"\");
				pid.Append(reportingObj.PID + @"\");
				issuer.Append(reportingObj.IssuerString + @"\");
			}

			// All three builders get one entry per object, so checking acc alone is enough to trim
			// the trailing separator from each. An empty input gives three empty strings.
			if (acc.Length > 0)
			{
				acc.Length--;
				pid.Length--;
				issuer.Length--;
			}

			accList = acc.ToString();
			pidList = pid.ToString();
			issuerList = issuer.ToString();

			Logger.Log(124935, "PrepareTriplets - Finished.");
		}
		#endregion

		#region GET SIGN OBJECT

		/// <summary>
		/// GetSignObjectByTriplet method
		/// </summary>
		/// <param name="acc">acc</param>
		/// <param name="pid">pid</param>
		/// <param name="issuer">issuer</param>
		/// <returns>VueReportingSignObject</returns>
		private VueReportingSignObject GetSignObjectByTriplet(string acc, string pid, string issuer)
		{
			// Matching is exact and case-sensitive on all three parts, and the first match wins.
			// No match returns null, so callers must handle null.
			foreach (var reportObj in mLstBatchSigns)
			{
				// This throws if any Accession, PID or IssuerString in the list is null.
				// IssuerString is set in PrepareTriplets.
				if (reportObj.Accession.Equals(acc) && reportObj.PID.Equals(pid) && reportObj.IssuerString.Equals(issuer))
				{
					Logger.Log(124935, string.Format("GetSignObjectByTriplet - Found PPS {0} SWLKey {1} for Acc# {2} PID {3} Issuer {4}", reportObj.PPSKey, reportObj.SiteWorklistKey, acc, pid, issuer));
					return reportObj;
				}
			}

			return null;
		}
		#endregion

		#region TOOLBAR ON OFF

		/// <summary>
		/// Application_LeaveThreadModal method
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void Application_LeaveThreadModal(object sender, EventArgs e)
		{
			// The modal state is set and cleared by these Application events, so it follows
			// dialogs on the thread that raised them.
			this.mIsInModalState = false;
		}

		/// <summary>
		/// Application_EnterThreadModal method
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void Application_EnterThreadModal(object sender, EventArgs e)
		{
			this.mIsInModalState = true;
		}
		#endregion
	}
}
