/*
 * Handles shell-level UI chores: blinking a status panel, polling a configured restart schedule,
 * showing a wait cursor and status text around web service calls, a delayed batch-print progress
 * dialog, worklist reselection, the letter picker, and switching users without closing the
 * application. In a user switch, FastUserSwitch saves preferences, hides the shell's forms and
 * shows a login dialog in a loop until a login succeeds or the process exits. It then calls
 * restoreWorkstation, which either rebuilds the shell for the new login or shows the hidden forms
 * again. The methods share form fields such as the saved blink text, the restart-notified flag,
 * the cursor saved before a web service call, the previous language and the progress kill flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinGrid;
using Velneto.Mainc;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.UserMaint;
using Velneto.LandeTor.DataWindow.FormDesigner.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging;
using Velneto.LandeTor.UI.Main_Components.Login;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.UI.Scanning;
namespace Velneto.LandeTor.UI.Views;
public partial class RISShellView : RISForm, IComponents
{
	/// <summary>
	/// Each tick while blinkCounter is above zero either blanks panel 1 (saving its text) or puts
	/// the saved text back, then counts down. A counter of 4 gives blank, show, blank, show. The
	/// next tick unbolds the panel, restores the text and stops the timer.
	/// </summary>
	private void timerBlinkPanel_Tick(object sender, EventArgs e)
	{
		if (blinkCounter > 0)
		{
			if (ultraStatusBar2.Panels[1].Text != string.Empty)
			{
				stBlinkPanelText = ultraStatusBar2.Panels[1].Text;
				ultraStatusBar2.Panels[1].Text = string.Empty;
			}
			else
			{
				ultraStatusBar2.Panels[1].Text = stBlinkPanelText;
			}
			blinkCounter--;
		}
		else
		{
			// The final tick always writes the saved text back, so an odd counter never leaves the
			// panel blank.
			ultraStatusBar2.Panels[1].Appearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.False;
			ultraStatusBar2.Panels[1].Text = stBlinkPanelText;
			timerBlinkPanel.Enabled = false;
		}
	}

	/// <summary>
	/// Restart notices come in two stages, read fresh from configuration on each tick. After the
	/// grace time, a single save-and-restart notice is shown. After the initiated time, a final
	/// notice is shown and the process is killed. Either stage fires only if this instance started
	/// before the initiated time. An unset time stays DateTime.MinValue, and no start time is
	/// earlier than that, so neither stage fires.
	/// </summary>
	private void timerNotificationRestart_Tick(object sender, EventArgs e)
	{
		DateTime restartInitedTime = default(DateTime);
		DateTime restartGraceTime = default(DateTime);
		if (!string.IsNullOrEmpty(((SystemConfiguration)GUIConfiguration.getInstance()).RestartInitiatedTime.ToString()))
		{
			restartInitedTime = DateTime.Parse(((SystemConfiguration)GUIConfiguration.getInstance()).RestartInitiatedTime);
		}
		if (!string.IsNullOrEmpty(((SystemConfiguration)GUIConfiguration.getInstance()).RestartGraceTime.ToString()))
		{
			restartGraceTime = DateTime.Parse(((SystemConfiguration)GUIConfiguration.getInstance()).RestartGraceTime);
		}
		if (!mNotifiedOfRestart && DateTime.Now.CompareTo(restartGraceTime) > 0 && mAppLastStarted.CompareTo(restartInitedTime) < 0)
		{
			// The timer is stopped while the modal box is open, so ticks cannot stack further
			// prompts behind it. It is restarted only after the flag is set.
			timerNotificationRestart.Stop();
			if (string.IsNullOrEmpty(((SystemConfiguration)GUIConfiguration.getInstance()).EarlyMessageBeforeRestart.ToString().Trim()))
			{
				MessageBoxCS.Show("Please save any changes and restart the application.");
			}
			else
			{
				MessageBoxCS.Show(((SystemConfiguration)GUIConfiguration.getInstance()).EarlyMessageBeforeRestart, false);
			}
			mNotifiedOfRestart = true;
			timerNotificationRestart.Start();
		}
		// This stage does not check mNotifiedOfRestart, so it fires even if the early notice was
		// never shown. Kill ends the process without saving anything.
		if (DateTime.Now.CompareTo(restartInitedTime) > 0 && mAppLastStarted.CompareTo(restartInitedTime) < 0)
		{
			timerNotificationRestart.Stop();
			if (string.IsNullOrEmpty(((SystemConfiguration)GUIConfiguration.getInstance()).FinalMessageBeforeRestart.ToString().Trim()))
			{
				MessageBoxCS.Show("The application needs to be restarted. Any changes will not be saved.");
			}
			else
			{
				MessageBoxCS.Show(((SystemConfiguration)GUIConfiguration.getInstance()).FinalMessageBeforeRestart, false);
			}
			Process.GetCurrentProcess().Kill();
		}
	}

	/// <summary>
	/// Pairs with ServiceWse_BeforeWSCall. It shows the connection-down message or clears panel 0,
	/// then restores the cursor saved before the call. It does nothing when called off the UI
	/// thread or after the form is disposed.
	/// </summary>
	private void ServiceWse_AfterWSCall(string name, object[] args)
	{
		if (base.InvokeRequired || base.IsDisposed)
		{
			return;
		}
		if (ServiceWse.IsWSConnectionDown())
		{
			SetWSDownStatusMsg2();
		}
		else
		{
			ultraStatusBar2.Panels[0].Text = "";
		}
		Cursor.Current = curBeforeWSCall;
	}

	/// <summary>
	/// Saves the current cursor for ServiceWse_AfterWSCall, shows a wait cursor, and may write an
	/// "Executing..." line to panel 0. blnInBeforeWSCall stops this handler from being entered
	/// again while it is running. The finally block clears the flag even if a step throws.
	/// </summary>
	private void ServiceWse_BeforeWSCall(string name, object[] args)
	{
		if (base.InvokeRequired || base.IsDisposed || blnInBeforeWSCall)
		{
			return;
		}
		blnInBeforeWSCall = true;
		try
		{
			curBeforeWSCall = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			if (ultraStatusBar2.Visible)
			{
				string message = name;
				// The text includes the first argument only when it is a string. For example, name
				// "getOrderDetail" with args[0] "123" gives "getOrderDetail: 123".
				if (args != null && args.Length != 0 && args[0] is string)
				{
					message = message + ": " + args[0].ToString();
				}
				// The translated format string is looked up once and cached in the field for later
				// calls.
				if (statusBarStringTranslated.Length == 0)
				{
					statusBarStringTranslated = GUIIntercept.ApplyTranslation("Executing... {0}");
				}
				// A down connection always takes priority. The executing text appears only when
				// both the system setting and the user's debug-message preference are on.
				if (ServiceWse.IsWSConnectionDown())
				{
					SetWSDownStatusMsg2();
				}
				else if (((SystemConfiguration)GUIConfiguration.getInstance()).ShowExecutingMessages && UserPreferenceContainer.getInstance().ShowDebugMessages)
				{
					ultraStatusBar2.Panels[0].Text = string.Format(statusBarStringTranslated, message);
				}
				// Refresh repaints the panel right away, because the UI thread may stay busy until
				// the call returns.
				ultraStatusBar2.Refresh();
			}
			Cursor.Current = Cursors.WaitCursor;
		}
		finally
		{
			blnInBeforeWSCall = false;
		}
	}

	/// <summary>
	/// The method polls mKillProgress every 60 ms for up to two seconds, so a batch that finishes
	/// in under two seconds never shows a dialog. After that it builds a small modal form with a
	/// progress bar and blocks in ShowDialog until the form is closed. It then sets mKillProgress,
	/// disposes the form and timer, and brings the shell forward. Any exception is swallowed.
	/// </summary>
	private void batchPrintProgress()
	{
		try
		{
			DateTime start = DateTime.Now;
			while (DateTime.Now.Subtract(start).TotalSeconds < 2.0)
			{
				if (mKillProgress)
				{
					return;
				}
				Thread.Sleep(60);
			}
			Form progressForm = new Form();
			progressForm.Text = "";
			progressForm.Size = new System.Drawing.Size(progressForm.Width, 50);
			progressForm.MaximizeBox = false;
			progressForm.MinimizeBox = false;
			progressForm.ControlBox = false;
			progressForm.FormBorderStyle = FormBorderStyle.Fixed3D;
			Label progressText = new Label();
			System.Windows.Forms.Timer progressUpdateTimer = new System.Windows.Forms.Timer();
			progressUpdateTimer.Tick += tmrUpdateProgress_Tick;
			progressUpdateTimer.Enabled = true;
			progressUpdateTimer.Interval = 100;
			progressUpdateTimer.Start();
			// The form is stored in the timer's Tag, so tmrUpdateProgress_Tick can reach it
			// through the timer it receives as sender.
			progressUpdateTimer.Tag = progressForm;
			progressText.Location = new System.Drawing.Point(0, 0);
			progressText.AutoSize = false;
			progressText.Size = new System.Drawing.Size(300, progressText.Size.Height);
			ProgressBar prog = new ProgressBar();
			prog.Size = new System.Drawing.Size(progressForm.Size.Width - 20, progressForm.Size.Height - 25);
			prog.Location = new System.Drawing.Point(5, 15);
			progressForm.StartPosition = FormStartPosition.CenterParent;
			progressForm.Controls.Add(prog);
			progressForm.Controls.Add(progressText);
			// One bar step per current context. For example, 12 contexts give Maximum 12 with a
			// Step of 1.
			int count = getInstance().CurrentContexts.Count;
			prog.Minimum = 0;
			prog.Maximum = count;
			prog.Step = 1;
			prog.Value = 0;
			progressForm.TopLevel = true;
			progressForm.ShowDialog();
			mKillProgress = true;
			progressForm.Close();
			progressForm.Dispose();
			progressUpdateTimer.Dispose();
			BringParentToFront();
		}
		catch
		{
		}
	}

	/// <summary>
	/// DoEvents flushes pending window messages before the window at mThisHandel is brought to the
	/// foreground.
	/// </summary>
	public void BringParentToFront()
	{
		Application.DoEvents();
		SetForegroundWindow(mThisHandel);
	}

	/// <summary>
	/// Clears the active worklist's selection and selects again the rows whose SITE_WORKLIST_KEY is
	/// in the given list, recording each key in newSelectedWorklistKeys. It does nothing if the
	/// active MDI child is not a worklist form. A non-empty message is shown afterward.
	/// </summary>
	public void WorklistReselectFailedItems(List<decimal> wWorklistKeys, string wMessage)
	{
		BaseWorkListForm workListForm = getInstance().ActiveMdiChild as BaseWorkListForm;
		if (workListForm == null)
		{
			return;
		}
		workListForm.WorkListControl.ultraGrid1.Selected.Rows.Clear();
		workListForm.WorkListControl.newSelectedWorklistKeys.Clear();
		// Single-row selection is widened to Extended, because several rows may need to be
		// selected at once.
		if (workListForm.WorkListControl.ultraGrid1.DisplayLayout.Override.SelectTypeRow == SelectType.Single)
		{
			workListForm.WorkListControl.ultraGrid1.DisplayLayout.Override.SelectTypeRow = SelectType.Extended;
		}
		foreach (decimal worklistKey in wWorklistKeys)
		{
			foreach (UltraGridRow row in workListForm.WorkListControl.ultraGrid1.Rows)
			{
				// For each key, only the first matching row that is not yet selected is taken. A
				// key repeated in the list therefore selects a second row with the same key, if
				// one exists. decimal.Parse throws on cell text that is not numeric.
				if (decimal.Parse(row.Cells["SITE_WORKLIST_KEY"].Text) == worklistKey && !row.Selected)
				{
					workListForm.WorkListControl.ultraGrid1.Selected.Rows.Add(row);
					workListForm.WorkListControl.newSelectedWorklistKeys.Add(worklistKey);
					break;
				}
			}
		}
		if (wMessage.Length > 0)
		{
			MessageBoxCS.Show(wMessage, "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
	}

	/// <summary>
	/// Picks the data for the picker from the current context, in this order. If a report key
	/// exists, the extended report for PPSKEY is used. If there is no requested procedure, the
	/// order detail is used. For letters, when configuration asks for all studies of the
	/// appointment, the appointment details are used. Otherwise the requested procedure details are
	/// used. It warns once when no context is selected.
	/// </summary>
	public void LaunchLetterPicker(string aDocumentTypes)
	{
		DataSetContainer reportDataSet = null;
		if (getInstance().CurrentContext == null)
		{
			MessageBoxCS.Show("Please select a valid row", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return;
		}
		RISContext localContext = getInstance().CurrentContext;
		if (localContext.ReportKey != 0m)
		{
			reportDataSet = ((ServiceWse)RISDataStore.getInstance()).getReportExtendedWithoutPriors(localContext.PPSKEY);
		}
		else if (localContext.RequestedProcID == 0m)
		{
			reportDataSet = RISDataStore.getInstance().getOrderDetail(localContext.OrderID);
		}
		else if (((SystemConfiguration)GUIConfiguration.getInstance()).RetrieveAllStudiesForAppointmentOnPrepLetterDistribution && aDocumentTypes == ((SystemConfiguration)GUIConfiguration.getInstance()).DocumentTypeLetter)
		{
			reportDataSet = RISDataStore.getInstance().getAppointmentDetails(localContext.SPSID);
		}
		else
		{
			reportDataSet = RISDataStore.getInstance().getRequestedProcedureDetails(localContext.RequestedProcID);
		}
		DocumentPickerDialog picker = new DocumentPickerDialog(reportDataSet, aDocumentTypes, true, false, localContext, true);
		// For lay letters, the preview checkbox and the fifth tab are hidden.
		if (aDocumentTypes == ((SystemConfiguration)GUIConfiguration.getInstance()).DocumentTypeLayLetter)
		{
			picker.chkPreview.Visible = false;
			picker.ultraTabControl1.Tabs[4].Visible = false;
		}
		PatientWarning.warnDeceased(this, localContext);
		// The flag is cleared after the warning, so a later action on the same context can warn
		// again.
		localContext.DeceasedWarningShown = false;
		if (!picker.IsDisposed)
		{
			picker.ShowDialog(this);
		}
		if (picker != null && !picker.IsDisposed)
		{
			picker.Dispose();
		}
		// These static picker settings are shared by every picker instance. They are reset so the
		// next picker starts with the defaults.
		DocumentPickerDialog.sSelectedPrinter = "";
		DocumentPickerDialog.PatientEmailAddress = "";
		DocumentPickerDialog.deliveryMethod = DeliveryEnum.PatientPreference;
	}

	/// <summary>
	/// Each open worklist MDI child rebuilds its context menu navigator, for example after a role
	/// change in restoreWorkstation.
	/// </summary>
	public void ResetWorklists()
	{
		foreach (Form f in MdiChildren)
		{
			if (f is BaseWorkListForm)
			{
				((BaseWorkListForm)f).WorkListControl.SetContextMenuNavigator();
			}
		}
	}

	public DockableControlPane GetPaneFromControl(Control aControl)
	{
		return ultraDockManager1.PaneFromControl(aControl);
	}

	/// <summary>
	/// Renames the dock pane that hosts patientHistoryContainer1.
	/// </summary>
	public void updatePatientHistoryTitle(string aString)
	{
		if (!ultraDockManager1.PaneFromControl(patientHistoryContainer1).Equals(null))
		{
			ultraDockManager1.PaneFromControl(patientHistoryContainer1).Text = aString;
		}
	}

	private void LoadWordAndSpeechMagic()
	{
		Logger.Log(101103m, "LoadWordAndSpeechMagic method start");
		// DependencyCheck writes the dictation and speech install flags back through the ref
		// arguments.
		ReportingDirector.getInstance().DependencyCheck(ref mIsDictationInstalled, ref mIsSpeechInstalled);
		Logger.Log(101103m, "LoadWordAndSpeechMagic method end.");
	}

	public void FastUserSwitch(bool aReturnToStartPage, bool aPromptBeforeSwitch)
	{
		this.FastUserSwitch(aReturnToStartPage, aPromptBeforeSwitch, aExternallyControlled: false);
	}

	/// <summary>
	/// The confirm prompt defaults to No (Button2). The previous user key and language are captured
	/// before anything changes, because restoreWorkstation uses them to move recent-menu state and
	/// to detect a language change. When aExternallyControlled is true, the method returns with
	/// every form hidden, and the caller must restore the workstation. aReturnToStartPage is only
	/// logged here.
	/// </summary>
	public void FastUserSwitch(bool aReturnToStartPage, bool aPromptBeforeSwitch, bool aExternallyControlled)
	{
		if (aPromptBeforeSwitch && MessageBoxCS.Show("Are you sure you want to switch roles?  Any unsaved changes will be lost.", "Vue RIS", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
		{
			return;
		}
		decimal previousUserKey = UserContext.getInstance().userPersonKey;
		wPreviousLanguage = UserPreferenceContainer.getInstance().LocalizationLanguageKey;
		Logger.Log(101139m, "aReturnToStartPage:" + aReturnToStartPage);
		PreLockCleanUp();
		// Only MainShell, FormCS and modal forms are hidden, and only those that can be touched
		// from this thread.
		foreach (Form openForm in Application.OpenForms)
		{
			if ((openForm is MainShell || openForm is FormCS || openForm.Modal) && !openForm.InvokeRequired)
			{
				openForm.Visible = false;
			}
		}
		getInstance().Visible = false;
		if (aExternallyControlled)
		{
			return;
		}
		// The login dialog is reused for the switch. The user ID is prefilled, and the web server
		// choice is locked.
		Language language = new Language();
		language = (Language)RISDataStore.getInstance().getLookupTable(((DataSet)language).DataSetName);
		RISLogin login = new RISLogin(language, UserPreferenceContainer.getInstance().LocalizationLanguageKey);
		login.txtUserID.Text = RISDataStore.getInstance().UserNameWithoutDomain;
		login.cboWebServers.Enabled = false;
		login.cboDomainLDAP.Enabled = false;
		login.btnAddWebServer.Visible = false;
		DirectoryService directoryService = new DirectoryService();
		directoryService = (DirectoryService)RISDataStore.getInstance().getLookupTable(((DataSet)directoryService).DataSetName);
		// The domain list holds only active directory services. The selection is the last domain
		// used if it is still in the table, otherwise the active default domain, otherwise the
		// first entry.
		if (((DirectoryService.DIRECTORY_SERVICERow[])((DataTable)directoryService.DIRECTORY_SERVICE).Select("ACTIVE = 'Y'")).Length == 0)
		{
			login.cboDomainLDAP.Enabled = false;
			login.cboDomainLDAP.DataSource = null;
		}
		else
		{
			login.cboDomainLDAP.Enabled = true;
			login.cboDomainLDAP.DataSource = new BindingSource(((DataTable)directoryService.DIRECTORY_SERVICE).Select("ACTIVE = 'Y'"), null);
			login.cboDomainLDAP.DisplayMember = "DESCRIPTION";
			login.cboDomainLDAP.ValueMember = "DOMAIN_NAME";
			string lastDomainUsed = LocalConfigRepository.GetLocalConfig(LocalConfigRepository.ConfigurationType.LastDomainUsed);
			bool noDomainFoundOrNotLastDomainUsed = false;
			if (!string.IsNullOrEmpty(lastDomainUsed))
			{
				// Single quotes are doubled to escape them inside the DataTable.Select filter, so
				// a'b becomes a''b.
				DirectoryService.DIRECTORY_SERVICERow[] dsr = (DirectoryService.DIRECTORY_SERVICERow[])((DataTable)directoryService.DIRECTORY_SERVICE).Select("DOMAIN_NAME = '" + lastDomainUsed.Replace("'", "''") + "'");
				if (dsr.Length != 0)
				{
					login.cboDomainLDAP.SelectedValue = dsr[0].DOMAIN_NAME;
				}
				else
				{
					noDomainFoundOrNotLastDomainUsed = true;
				}
			}
			else
			{
				noDomainFoundOrNotLastDomainUsed = true;
			}
			if (noDomainFoundOrNotLastDomainUsed)
			{
				DirectoryService.DIRECTORY_SERVICERow[] dsr2 = (DirectoryService.DIRECTORY_SERVICERow[])((DataTable)directoryService.DIRECTORY_SERVICE).Select("DEFAULT_DOMAIN = 'Y' and ACTIVE = 'Y'");
				if (dsr2.Length != 0)
				{
					login.cboDomainLDAP.SelectedValue = dsr2[0].DOMAIN_NAME;
				}
				else
				{
					login.cboDomainLDAP.SelectedIndex = 0;
				}
			}
		}
		// Centers the dialog on the primary monitor's working area. For example, a width of 1920
		// and a dialog width of 400 give x = 960 - 200 = 760.
		Screen primaryMonitor = null;
		Screen[] allScreens = Screen.AllScreens;
		foreach (Screen scr in allScreens)
		{
			if (scr.Primary)
			{
				primaryMonitor = scr;
			}
		}
		login.Location = new System.Drawing.Point(primaryMonitor.WorkingArea.Width / 2 - login.Width / 2, primaryMonitor.WorkingArea.Height / 2 - login.Height / 2);
		login.StartPosition = FormStartPosition.Manual;
		DialogResult loginResult = DialogResult.None;
		// The outer loop runs until a login returns OK. The inner loop shows the dialog again on
		// Retry, or on Cancel when the login state still needs a password. The user ID and domain
		// fields are disabled before every showing.
		do
		{
			login.txtUserID.Enabled = false;
			login.cboDomainLDAP.Enabled = false;
			loginResult = login.ShowDialog();
			while (loginResult == DialogResult.Retry || (loginResult == DialogResult.Cancel && UserContext.getInstance().LoginState == LoginState.RetryNeedPassword))
			{
				login.txtUserID.Enabled = false;
				login.cboDomainLDAP.Enabled = false;
				loginResult = login.ShowDialog();
			}
			// Password expiry is checked only for logins without a domain (empty, "NONE" or null),
			// for users outside ProtectedUsers, and when passwordNeverExpire is "N". With expiry
			// on the 20th and 5 warning days, the reminder shows from the 15th through the 19th.
			// From the 20th on, the expired branch applies instead.
			if (loginResult == DialogResult.OK)
			{
				Logger.Log(100419m);
				Logger.Log(100420m);
				PasswordTools.LoadProperties();
				if ((RISDataStore.getInstance().Domain == "" || RISDataStore.getInstance().Domain == "NONE" || RISDataStore.getInstance().Domain == null) && !UserMaintScreen.ProtectedUsers.IsMatch(UserContext.getInstance().userID) && UserContext.getInstance().passwordNeverExpire == "N" && DateTime.Today >= UserContext.getInstance().passwordExpiryDate.AddDays(-((SystemConfiguration)GUIConfiguration.getInstance()).PasswordWarningDays) && DateTime.Today < UserContext.getInstance().passwordExpiryDate)
				{
					// Expiry on the 20th checked on the 17th gives a TimeSpan of 3 days.
					TimeSpan remainingDaysTP = UserContext.getInstance().passwordExpiryDate.Subtract(DateTime.Today);
					// The new TopMost form is the owner, so the box is not hidden behind other
					// windows.
					DialogResult mbr = MessageBox.Show(new Form
					{
						TopMost = true
					}, "Your password will expire in " + remainingDaysTP.Days + " days. Would you like to change it now?", "Password Expiry", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (mbr == DialogResult.Yes)
					{
						_ = ((Form)new PasswordChange()).ShowDialog();
					}
				}
				else if ((RISDataStore.getInstance().Domain == "" || RISDataStore.getInstance().Domain == "NONE" || RISDataStore.getInstance().Domain == null) && !UserMaintScreen.ProtectedUsers.IsMatch(UserContext.getInstance().userID) && UserContext.getInstance().passwordNeverExpire == "N" && DateTime.Today >= UserContext.getInstance().passwordExpiryDate)
				{
					DialogResult mbr2 = MessageBox.Show(new Form
					{
						TopMost = true
					}, "Your password has expired. You must change your password or RIS will close.  Do you wish to change your password now?", "Password Expiry", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
					if (mbr2 == DialogResult.Yes)
					{
						_ = ((Form)new PasswordChange(expired: true)).ShowDialog();
					}
					else
					{
						Application.Exit();
					}
				}
				restoreWorkstation(previousUserKey);
				// continue jumps to the loop condition, and loginResult is OK there, so the loop
				// ends.
				continue;
			}
			// Any other result means the user left the login. OK logs out the current user and
			// ends the environment. Cancel returns to the loop and shows the login again.
			string message = GUIIntercept.ApplyTranslation("The following user will be logged out: {0}.  Any unsaved changes will be lost.");
			DialogResult wResult = MessageBoxCS.Show(string.Format(message, UserContext.getInstance().FullName), "Vue RIS", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, aThrowExceptionIfDialogNull: false);
			if (wResult == DialogResult.OK)
			{
				main.ClearOwningMutex();
				if ((((SystemConfiguration)GUIConfiguration.getInstance()).InstantMessagingAvailable && AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") == AuthLevelEnum.NoAccess) || AuthorizationManager.GetAuthLevelCurrentUser("UI.BroadcastMessaging.Available") == AuthLevelEnum.NoAccess)
				{
					InstantMessagingController.Instance.Stop();
				}
				UserContext.Dispose();
				main.EnvironmentExit(0);
			}
		}
		while (loginResult != DialogResult.OK);
		// A negative role lock time means the role sets none, so the system value is used. For
		// example, a role value of -1 uses the system setting, and 15 gives 15.0.
		if (RoleGroupManager.Instance.RoleWorkStationLockTime < 0m)
		{
			mWorkstationLockTime = ((SystemConfiguration)GUIConfiguration.getInstance()).WorkstationLockTime;
		}
		else
		{
			mWorkstationLockTime = Convert.ToDouble(RoleGroupManager.Instance.RoleWorkStationLockTime);
		}
		// Resets the logout countdown and the warning timer, so the new session starts with a
		// fresh idle period.
		mLogoutCountDown = -1.0;
		timerLogoutWarn.Enabled = false;
		StatusBarUpdate("", 0);
		// The worklist indicator panels are refreshed for the new role group, user and section
		// only while the workstation is not locked.
		if (!WorkstationLock.LockedState)
		{
			mWorklistIndicatorPanel.updateWorklistIndicatorPanel(RoleGroupManager.Instance.RoleGroupKey, SectionManager.Instance.SectionCode);
			mUserWorklistIndicatorPanel.updateUserWorklistIndicatorPanel(UserContext.getInstance().userPersonKey, SectionManager.Instance.SectionCode);
		}
		login?.Dispose();
	}

	/// <summary>
	/// Preferences are saved synchronously before any form is hidden, so they are stored under the
	/// old user. The reporting director is flagged that a switch is in progress.
	/// </summary>
	private void PreLockCleanUp()
	{
		UserPreferenceContainer.getInstance().saveUserPreferences(forceSynchronousSave: true);
		ReportingDirector.getInstance().FastUserSwitchInProgress = true;
	}

	/// <summary>
	/// A dirty login with an unchanged language rebuilds the shell. It closes the main shells,
	/// cleans up reporting, resets sections, runs the load handler again, reloads authorization,
	/// refreshes role items and worklists, and moves recent-menu state from the old user to the new
	/// one. A changed language restarts the application instead. Without a dirty login, the hidden
	/// forms are shown again and scanning is told the workstation is unlocked.
	/// </summary>
	public void restoreWorkstation(decimal aPreviousUserKey)
	{
		if (((SystemConfiguration)GUIConfiguration.getInstance()).InstantMessagingAvailable && AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") == AuthLevelEnum.NoAccess)
		{
			RISChatController.Instance.WakeFromIdleState();
		}
		if (UserContext.getInstance().dirtyLogin)
		{
			Logger.Log(102644m);
			if (UserPreferenceContainer.getInstance().LocalizationLanguageKey == wPreviousLanguage)
			{
				MainShell ms = null;
				foreach (Form f in Application.OpenForms)
				{
					if (f is MainShell && !f.InvokeRequired)
					{
						((MainShell)f).CloseAll();
						ms = (MainShell)f;
					}
				}
				if (ms != null)
				{
					ms.Close();
				}
				ReportingDirector.getInstance().CleanUp();
				RISShellView shell = getInstance();
				SectionManager.Instance.ResetInstance();
				shell.RISShellView_Load(null, null);
				AuthorizationManager.ReloadAfterUserChanged();
				shell.ultraDockManager1.PaneFromControl(shell.reportingHelper).Closed = true;
				SetShellTitleBar();
				ShowRoleItemsForUser();
				ResetWorklists();
				// Caching is skipped for a negative previous key such as -1, so only a real
				// earlier user has its menu state saved.
				if (aPreviousUserKey >= 0m)
				{
					mRecentContextMenuItemMgr.cacheCurrentUserMenuItemState(aPreviousUserKey);
				}
				mRecentContextMenuItemMgr.initUserMenuItemState(UserContext.getInstance().userPersonKey);
			}
			else
			{
				MessageBoxCS.Show("User language settings do not match.  Application will be restarted.");
				main.ClearOwningMutex();
				main.Restart();
			}
		}
		else
		{
			foreach (Form f2 in Application.OpenForms)
			{
				if (f2 is MainShell)
				{
					if (!f2.InvokeRequired)
					{
						f2.Visible = true;
					}
				}
				else if (f2 is FormCS || f2.Modal)
				{
					// A failure to show one form is ignored, so the remaining forms are still
					// restored.
					try
					{
						if (!f2.InvokeRequired)
						{
							f2.Visible = true;
							f2.BringToFront();
						}
					}
					catch
					{
					}
				}
			}
			ScanningContextHandler.WorkstationLockedUnlocked(newWorkstationState: false);
		}
		// A minimized shell is maximized before being shown, so it comes back visible.
		if (getInstance().WindowState == FormWindowState.Minimized)
		{
			getInstance().WindowState = FormWindowState.Maximized;
		}
		getInstance().Visible = true;
		getInstance().MinimizeBox = true;
	}

	private void tsbLockWorkstation_Click(object sender, EventArgs e)
	{
		WorkstationLock.LockWorkstation();
	}

	private void ToolbarRoleDisplay_Click(object sender, EventArgs e)
	{
		Logger.Log(102260m);
		// The role display button always asks for confirmation before switching.
		FastUserSwitch(aReturnToStartPage: true, aPromptBeforeSwitch: true);
	}
}
