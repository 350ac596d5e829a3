/*
 * Opens a RIS form, chosen by name from the form factory, as a modal dialog. The dialog is
 * prepared the same way a tab is: it is initialized first, then given either the shell's current
 * context or an empty one. Initialize reads the form name and three boolean flags from the action
 * arguments. DoAction sends control to InvokeDoAction, which logs its start, time to show and
 * total elapsed milliseconds to the "RISActions" logger when info logging is on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Utils;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Xml.Schema;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.Lib;
using LogWriter = Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.r2Common.Controls;
using log4net;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinTree;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
	internal class OpenRISFormDialog : WorklistRelatedShellActionBase
	{
		#region private variables
		/// <summary>
		/// Only the exact lowercase argument value "true" turns on any of the three flags below;
		/// "True" leaves them false.
		/// </summary>
		public string mFormName = string.Empty;
		private bool mPullContextFromShell = false;
		private bool mIsBeingCalledFromADataWindow = false;
		private bool mLoadScannedOrder = false;
		public static readonly ILog perfLogger = LogWriter.LogManager.GetCachedLogger("RISActions");
		#endregion private variables
		#region IShellAction Impls
		public override void Initialize(Dictionary<string, string> aArgs)
		{
			if (aArgs.ContainsKey("FormName"))
			{
				mFormName = aArgs["FormName"];
			}
			this.mPullContextFromShell = aArgs.ContainsKey("PullContextFromShell") && aArgs["PullContextFromShell"] == "true";
			this.mIsBeingCalledFromADataWindow = aArgs.ContainsKey("ThisIsBeingCalledFromRISActionButtonInSideADataWindow") && aArgs["ThisIsBeingCalledFromRISActionButtonInSideADataWindow"] == "true";
			this.mLoadScannedOrder = aArgs.ContainsKey("LoadScannedOrder") && aArgs["LoadScannedOrder"] == "true";
		}
		public override void DoAction()
		{
			this.InvokeDoAction(this, null);
		}

		private void InvokeDoAction(object sender, EventArgs e)
		{
			// TickCount is in milliseconds, so each later log line reports the time elapsed since
			// this point, for example 1250 at the end and 1000 at the start gives 250.
			int perfBeginTime = System.Environment.TickCount;
			try
			{
				if(perfLogger.IsInfoEnabled)
				{
					// The start line reports 0 as its elapsed time, matching the
					// "name,milliseconds" shape of the later log lines.
					perfLogger.InfoFormat("OpenRISFormDialog InvokeDoAction started for Form = {0},0", mFormName);
				}

				//DE10009: Begin:  Edit panel duplicate launch from alert preview after alert and edit panel launch
				if (mPullContextFromShell && !this.mIsBeingCalledFromADataWindow)
				{
					if (!this.IsValidRowSelected()) return;
				}
				//DE10009: End

				if (mFormName != string.Empty)
				{
					RISForm lForm;
					lForm = RISFormFactory.getForm(mFormName);
					// The dialog gets its data as a tab does: it is initialized, then given its context.
					lForm.Initialize();
					if (lForm is ContextAwareForm)
					{
						((ContextAwareForm)lForm).CurrentContext = mPullContextFromShell ? RISShellView.getInstance().CurrentContext : new RISContext();
					}
					// A form that is disposed after initialization is not shown; the finally block
					// still writes the end log line.
					if (lForm.IsDisposed)
					{
						return;
					}

					try
					{
						int perfEndTime = System.Environment.TickCount;
						if (perfLogger.IsInfoEnabled)
						{
							perfLogger.InfoFormat("OpenRISFormDialog - going to show the form = {0},{1}", mFormName, perfEndTime - perfBeginTime);
						}
						lForm.ShowDialog();
					}
					catch (Exception oExcep)
					{
						// The exact WinForms message for showing a disabled form as a dialog is
						// reported as missing permission. Any other error is shown with its raw
						// text.
						if (oExcep.Message == "Forms that are not enabled cannot be displayed as a modal dialog box. Set the form's enabled property to true before calling showDialog.")
						{
							MessageBoxCS.Show("You do not have permissions to view this screen.");
						}
						else
						{
							MessageBox.Show(oExcep.Message);
						}
					}
				}
			}
			finally
			{
				// The end line is written on every path, including early returns and exceptions,
				// with the total elapsed milliseconds.
				int perfEndTime = System.Environment.TickCount;
				if (perfLogger.IsInfoEnabled)
				{
					perfLogger.InfoFormat("OpenRISFormDialog InvokeDoAction ended for Form = {0},{1}", mFormName, perfEndTime - perfBeginTime);
				}
			}
		}
		#endregion
	}
}
