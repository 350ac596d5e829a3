/*
 * Distributes one diagnostic report, chosen by a RISContext, by print, e-mail or fax. Init loads
 * the report's versions through a current or history loader and validates them. It then either
 * prints straight to the default printer or opens a modal dialog whose events call back into this
 * controller. The dialog's handlers fill printer lists and recipients from the person and printer
 * lookup tables, write temporary files for a Word or Aspose preview, and build a one-version
 * container for the chosen distributer. Every distribution ends in DistributeOne, which runs the
 * distributer's stages in a fixed order, and closing the dialog removes the preview files.
 */
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Peripherals.Printing;
using Velneto.LandeTor.r2Common.Properties;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using r2Common.Fields;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using System.IO;
using Velneto.LandeTor.r2Common.Utils;
using WordProxyInf;
using r2ReportingController;
using r2AsposeProxy;
using ControlIntercept = Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport
{
	internal class SingleDiagnosticReportDistributionController
	{
		/// <summary>
		/// Lookup tables cached by RISDataStore hold people with their resource IDs and addresses,
		/// status descriptions, and configured server printers. The constructor replaces the empty
		/// instances with these tables.
		/// </summary>
		private PersonResource mPersonResource = null;
		private Status mStatusDS = null;
		private Printer mPrinterDS = null;
		/// <summary>
		/// Holds the loaded report data. Only element 0 is ever read, and its REPORT table holds
		/// one row per version of the report.
		/// </summary>
		private DataSetContainerList mDscList = null;
		private RISContext mContext = null;
		/// <summary>
		/// Created by GetCCsList. HandleDistributeClicked indexes its CC address keys, so it must
		/// exist before a selective distribution.
		/// </summary>
		private CarbonCopy mCarbonCopy = null;
		/// <summary>
		/// These are the column captions for the grid built in InitFormDataSource, taken from
		/// GUIIntercept.ApplyTranslation. The same strings serve both as column names and as keys
		/// when filling rows.
		/// </summary>
		private string strPatientID = ControlIntercept.GUIIntercept.ApplyTranslation("PATIENT_ID");
		private string strPatientName = ControlIntercept.GUIIntercept.ApplyTranslation("PATIENT_NAME");
		private string strReportKey = ControlIntercept.GUIIntercept.ApplyTranslation("REPORT_KEY");
		private string strVersion = ControlIntercept.GUIIntercept.ApplyTranslation("Version");
		private string strStatus = ControlIntercept.GUIIntercept.ApplyTranslation("Status");
		private string strVersionedStatus = ControlIntercept.GUIIntercept.ApplyTranslation("VersionedStatus");
		private string strLastModifiedBy = ControlIntercept.GUIIntercept.ApplyTranslation("LastModifiedBy");
		private string strLastModifiedDate = ControlIntercept.GUIIntercept.ApplyTranslation("LastModifiedDate");
		private string strDistributed = ControlIntercept.GUIIntercept.ApplyTranslation("Distributed");
		private string strFormat = ControlIntercept.GUIIntercept.ApplyTranslation("Format");

		private SingleDiagnosticReportDistributionForm mDistributionForm = null;
		private DiagnosticReportDistributer mDistributer = null;
		private DocumentDistributionDetails mDocumentDistributionDetails = null;
		/// <summary>
		/// Installed client printer names, sorted, offered when local printing is selected.
		/// </summary>
		private List<string> mClientPrinters = null;
		/// <summary>
		/// Maps each printer's NAME_IN_RIS to its FULL_PATH, sorted by name. The dialog shows the
		/// keys, and HandleDistributeClicked turns the chosen key back into the path.
		/// </summary>
		private SortedDictionary<string, string> mServerPrinters = null;
		/// <summary>
		/// Temporary preview files keyed by "reportKey:version", for example "42:3". It stays null
		/// until the first preview and is set back to null whenever the files are deleted.
		/// </summary>
		private Dictionary<string, DiagnosticReportFiles> mDictPreviewedFiles = null;
		private bool mCloseAfterDistribute;
		private bool mHistoryMode;
		/// <summary>
		/// Controls whether the dialog shows the approve option. ValidateParameters clears it in
		/// history mode or when the user lacks the approve-and-print permission.
		/// </summary>
		private bool mShowSetApproved = true;
		private bool mSetApproved;
		private bool mAutoDistribute;
		private bool mAutoPreview;
		private bool mShowCarbonCopy;
		private bool mMarkCarbonCopy;
		private string mDefaultDeliveryMethodCode;
		/// <summary>
		/// The delivery method codes the dialog offers. In manual mode they also go to
		/// DistributionUtils to pick the default code.
		/// </summary>
		string[] mAvailableDeliveryMethodsCodes = null;

		public SingleDiagnosticReportDistributionController(RISContext context, string defaultDeliveryMethodCode, bool isHistory, bool setApproved, bool closeAfterDistribute, bool autoDistribute, bool autoPreview, bool showCarbonCopy, bool markCarbonCopy, string[] availableDeliveryMethodsCodes)
		{
			// The new instance is used only for its DataSetName, which selects the cached lookup
			// table that replaces it. Status and Printer follow the same pattern.
			mPersonResource = new PersonResource();
			mPersonResource = (PersonResource)RISDataStore.getInstance().getLookupTable(mPersonResource.DataSetName);
			mStatusDS = new Status();
			mStatusDS = (Status)RISDataStore.getInstance().getLookupTable(mStatusDS.DataSetName);
			mPrinterDS = new Printer();
			mPrinterDS = (Printer)RISDataStore.getInstance().getLookupTable(mPrinterDS.DataSetName);
			mCloseAfterDistribute = closeAfterDistribute;
			mDefaultDeliveryMethodCode = defaultDeliveryMethodCode;
			mContext = context;
			mHistoryMode = isHistory;
			mSetApproved = setApproved;
			mAutoDistribute = autoDistribute;
			mAutoPreview = autoPreview;
			mShowCarbonCopy = showCarbonCopy;
			mMarkCarbonCopy = markCarbonCopy;
			mAvailableDeliveryMethodsCodes = availableDeliveryMethodsCodes;
		}

		/// <summary>
		/// Initializes this distribution attempt, loading all data principally.
		/// </summary>
		public void Init()
		{
			// Automatic distribution only prints, so any default other than "P" (for example "E")
			// falls back to the dialog.
			if (mAutoDistribute && mDefaultDeliveryMethodCode != "P")
				mAutoDistribute = false;   // only auto distribute if default setting is print

			Velneto.LandeTor.DocumentDistribution.ILoader loader = null;
			List<RISContext> contexts = new List<RISContext>();
			contexts.Add(mContext);

			// History mode loads past versions through a different loader. Both loaders get a
			// single context and are asked for a chunk of one container.
			if (!mHistoryMode)
				loader = new Velneto.LandeTor.DocumentDistribution.DiagnosticReportsLoader();
			else
				loader = new Velneto.LandeTor.DocumentDistribution.DiagnosticReportHistoryLoader();

			Logger.Log((decimal)125260, "Started loading report data");
			try
			{
				loader.Init(contexts);
				mDscList = loader.GetNextChunk(1);
				Logger.Log((decimal)125260, "Finished loading report data");

				string strError = string.Empty;
				// Validation may also clear the approve flags, so it has to run before either
				// distribution path reads them.
				if (!ValidateParameters(ref strError))
				{
					Logger.Log((decimal)125263, strError);
					MessageBoxCS.Show(strError);
				}
				else
				{
					if (!mAutoDistribute)
						ManualDistribute();
					else
						AutomaticDistribute();
				}
			}
			catch (Exception ex)
			{
				// Exceptions end up here, where they are logged and shown instead of reaching the
				// caller. This covers exceptions from loading, from automatic distribution and
				// those rethrown by ManualDistribute.
				Logger.Log((decimal)125263, ex.ToString());
				MessageBoxCS.ShowException(null, ex, null, "Single distribution failed");
			}
		}

		#region Validation
		/// <summary>
		/// Checks if distribution operation is valid
		/// </summary>
		/// <param name="errorMsg">The message</param>
		/// <returns>True if operation is valid</returns>
		private bool ValidateParameters(ref string errorMsg)
		{
			errorMsg = string.Empty;

			// Index 0 is the only report this controller handles. A missing container stops
			// distribution with a message.
			if (mDscList.List[0] == null)
			{
				errorMsg = "No report data for distribution";
				return false;
			}
			else if (mDscList.List[0].reportDetail != null && mDscList.List[0].reportDetail.REPORT.Count > 0 && ((Datastore.WebReference.ReportDetail.REPORTRow)mDscList.List[0].reportDetail.REPORT.Rows[0]).FORMAT == "INBOUND.PDF")
			{
				errorMsg = "PDF format report can not be distributed";
				return false;
			}

			if (mHistoryMode)
			{
				//In history mode do not allow to set approved and do not show this checkbox
				mShowSetApproved = false;
				mSetApproved = false;
			}

			// Without the approve-and-print permission the user can neither see nor use approval,
			// whatever the caller passed.
			if (AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.Report.ApproveAndPrint") == AuthLevelEnum.None)
			{
				//Check permissions to "Approve and print report"
				mShowSetApproved = false;
				mSetApproved = false;
			}

			return true;
		}
		#endregion

		#region ManualDistribute
		private void ManualDistribute()
		{
			try
			{
				// The printer lists must exist before InitForm, because the dialog's printing-type
				// events read them.
				InitPrintersList();
				InitForm();

				// The dialog is modal, and all work happens in the event handlers while it is
				// open. Only an OK result saves the form size and location, such as the result set
				// after a successful distribution with close-after-distribute.
				if (mDistributionForm.ShowDialog(RISShellView.getInstance()) == DialogResult.OK)
					mDistributionForm.SavePreferedFormSizeAndLocation();
			}
			catch (Exception)
			{
				// Rethrown so Init logs and shows the failure, after the finally block below has
				// cleaned up.
				throw;
			}
			finally
			{
				// This runs even if the dialog throws, so preview Word or Aspose instances and
				// temporary files are released. If InitForm itself throws, there is no form.
				if (mDistributionForm != null)
				{
					ClearReportingSystem();
					mDistributionForm.Close();
					mDistributionForm.Dispose();
					mDistributionForm = null;
				}
			}
		}

		#endregion

		#region AutomaticDistribute
		private void AutomaticDistribute()
		{
			// No dialog is shown on this path, so a leftover form reference is dropped and logged.
			if (mDistributionForm != null)
			{
				mDistributionForm = null;
				Logger.Log((decimal)125260, "Nulling single distribution form in autodistribution");
			}
			
			// Fills mDocumentDistributionDetails with the default printer. SetDefaultPrinter
			// throws when neither a server nor a local printer is set, and Init reports that.
			SetDistributionDetails(true);

			if (mDocumentDistributionDetails.Distributer == DistributionType.ToServer)
			{
				#region Distribute to a server printer
				bool printerNameFound = false;

				if (!mDocumentDistributionDetails.SendTo.IsNullEmptyOrSpaces())
				{
					// The preferred server printer is a full path, so it must match a PRINTER
					// row's FULL_PATH. Single quotes are doubled so that a path containing an
					// apostrophe still forms a valid DataTable filter.
					var datasourceRows = mPrinterDS.PRINTER.Select(string.Format("{0} = '{1}'", mPrinterDS.PRINTER.FULL_PATHColumn.ColumnName, mDocumentDistributionDetails.SendTo.Replace("'", "''")));
					if (datasourceRows != null && datasourceRows.Length > 0)
						printerNameFound = true;
				}

				if (!printerNameFound)
					throw new Exception("Can't get server printer name");

				// Copy count is 1, and the last argument is the same null the manual path passes.
				mDistributer = new DiagnosticReportServerDistributer(mDocumentDistributionDetails, mDscList, 1, null);
				#endregion			
			}
			else
			{
				#region Distribute to a local printer
				// The local target is the default printer name from PrintEngine; only emptiness is
				// checked.
				if (mDocumentDistributionDetails.SendTo.IsNullEmptyOrSpaces()) // Check if printer name is empty
					throw new Exception("Can't get local printer name");

				mDistributer = new DiagnosticReportLocalPrinterDistributer(mDocumentDistributionDetails, mDscList, 1);
				#endregion
			}

			Logger.Log((decimal)125260, string.Format("Starting single diagnostic autodistribution to: {0}", mDocumentDistributionDetails.SendTo));

			// When approval was requested, the report must already be finalized. Otherwise only a
			// message is shown and nothing is printed.
			if (mDocumentDistributionDetails.ChangeStatusToApproved && !FinalizationHelper.IsDocumentFinalized(mDscList.List[0].reportDetail))
            {
				MessageBoxCS.Show("Report isn't finalized. Approved status can't be set");
			}
            else
            {
				DistributeOne(mDistributer);
			}
		}

		/// <summary>
		/// Builds a fresh mDocumentDistributionDetails for one copy, carrying the approve and
		/// carbon copy flags, and picks the target. The returned value is always the printer type
		/// from SetDefaultPrinter, even when e-mail or fax is chosen, so the dialog still knows
		/// which printer list to offer.
		/// </summary>
		private DistributionType SetDistributionDetails(bool autoDistribution)
		{
			mDocumentDistributionDetails = new DocumentDistributionDetails();
			mDocumentDistributionDetails.ChangeStatusToApproved = mSetApproved;
			mDocumentDistributionDetails.PrintCarbonCopy = mMarkCarbonCopy;
			mDocumentDistributionDetails.Copies = 1;

			string printerUNC = string.Empty;
			DistributionType distType = DistributionType.ToServer;
			// This also runs in manual mode, so the dialog cannot open when neither a server nor a
			// local printer is known.
			SetDefaultPrinter(ref printerUNC, ref distType);

			if (autoDistribution)
			{
				mDocumentDistributionDetails.SendTo = printerUNC;
				mDocumentDistributionDetails.Distributer = distType;
				mDocumentDistributionDetails.DeliveryMethod = GUIConfiguration.getInstance().PrintDeliveryMethodKey;
			}
			else
			{
				// The caller's default code is replaced by the one DistributionUtils returns for
				// the available codes, and the field keeps the replacement.
				mDefaultDeliveryMethodCode = DistributionUtils.GetDefaultAvailableDeliveryMethodCode(mDefaultDeliveryMethodCode, mAvailableDeliveryMethodsCodes);

				switch (mDefaultDeliveryMethodCode)
				{
					case "E":
						// E-mail and fax always go through the server distributer. The recipient
						// is prefilled from the physician who requested the order.
						mDocumentDistributionDetails.SendTo = ResolveEmailAddress(mDscList);
						mDocumentDistributionDetails.Distributer = DistributionType.ToServer;
						mDocumentDistributionDetails.DeliveryMethod = GUIConfiguration.getInstance().EmailDeliveryMethodKey;
						break;
					case "F":
						mDocumentDistributionDetails.SendTo = ResolveFaxNumber(mDscList);
						mDocumentDistributionDetails.Distributer = DistributionType.ToServer;
						mDocumentDistributionDetails.DeliveryMethod = GUIConfiguration.getInstance().FaxDeliveryMethodKey;
						break;
					default:
						mDocumentDistributionDetails.SendTo = printerUNC;
						mDocumentDistributionDetails.Distributer = distType;
						mDocumentDistributionDetails.DeliveryMethod = GUIConfiguration.getInstance().PrintDeliveryMethodKey;
						break;
				}
			}

			return distType;
		}

		/// <summary>
		/// A server printer from user preferences wins over the local default printer. Example:
		/// with no server preference and a local default named "Desk", distType becomes
		/// ToLocalPrinter and printerUNC becomes "Desk". With both empty, it throws.
		/// </summary>
		private void SetDefaultPrinter(ref string printerUNC, ref DistributionType distType)
		{

            string serverPrinter = UserPreferenceContainer.getInstance().ServerPrinterName;
            string localPrinter = PrintEngine.GetDefaultPrinter();

			if (string.IsNullOrEmpty(serverPrinter))
			{
				if (string.IsNullOrEmpty(localPrinter))
					throw new Exception("no printer found for auto printing");

				distType = DistributionType.ToLocalPrinter;
				printerUNC = localPrinter;
			}
			else
			{
				printerUNC = serverPrinter;
				distType = DistributionType.ToServer;
			}
		}


		/// <summary>
		/// Finds the address of the physician who requested the order: the primary e-mail if set,
		/// otherwise the secondary, otherwise empty. If the order has no requester, key 0 is looked
		/// up. When no resource or person row matches, the address is empty.
		/// </summary>
		private string ResolveEmailAddress(DataSetContainerList dscList)
		{
			string email = string.Empty;
			PersonResource.PERSONRow row = null;
			decimal orderRequestedResourceId = 0;

			if (dscList.List != null && dscList.List[0] != null)
			{
                // The order is found by the context's report key, not from dscList, which only
                // decides whether the lookup runs.
                OrderDetail orderDS = RISDataStore.getInstance().getOrderDetailsByReportKey(mContext.ReportKey);
                if (orderDS != null && orderDS.ORDERS[0] != null)
                {
                    if (!orderDS.ORDERS[0].IsREQUESTED_BY_RESOURCE_ID_KEYNull())
                        orderRequestedResourceId = orderDS.ORDERS[0].REQUESTED_BY_RESOURCE_ID_KEY;
                }

                // Maps the resource key to a person row. A missing resource or person leaves row
                // null, so the address stays empty.
                PersonResource.RESOURCE_IDRow resource = mPersonResource.RESOURCE_ID.FindByRESOURCE_ID_KEY(orderRequestedResourceId);
                row = resource == null ? null : mPersonResource.PERSON.FindByPERSON_KEY(resource.PERSON_KEY);
				if (row != null && !row.IsPRIMARY_EMAIL_ADDRESSNull())
					email = row.PRIMARY_EMAIL_ADDRESS;
				else if (row != null)
					email = row.IsSECONDARY_EMAIL_ADDRESSNull() ? string.Empty : row.SECONDARY_EMAIL_ADDRESS;
			}

			return email;
		}

		/// <summary>
		/// Finds a fax number for the physician who requested the order, using the same order and
		/// resource lookup as ResolveEmailAddress. Returns empty when nothing matches.
		/// </summary>
		private string ResolveFaxNumber(DataSetContainerList dscList)
		{
			string fax = string.Empty;
			string personKey;
			decimal orderRequestedResourceId = 0;

			if (dscList.List != null && dscList.List[0] != null)
			{
                OrderDetail orderDS = RISDataStore.getInstance().getOrderDetailsByReportKey(mContext.ReportKey);
                if (orderDS != null && orderDS.ORDERS[0] != null)
                {
                    if (!orderDS.ORDERS[0].IsREQUESTED_BY_RESOURCE_ID_KEYNull())
                        orderRequestedResourceId = orderDS.ORDERS[0].REQUESTED_BY_RESOURCE_ID_KEY;
                }

				PersonResource.RESOURCE_IDRow resource = mPersonResource.RESOURCE_ID.FindByRESOURCE_ID_KEY(orderRequestedResourceId);
				personKey = resource == null ? null : resource.PERSON_KEY.ToString();
				// personKey is a decimal rendered as text, so it goes into the filter unquoted as
				// a number. Without a resource row there are no addresses to search.
				DataRow[] rows = personKey == null ? new DataRow[0] : mPersonResource.ADDRESS.Select("PERSON_KEY = " + personKey, "PRIMARY desc");
				foreach (PersonResource.ADDRESSRow row in rows)
				{
					if (!row.IsFAX_NUMBERNull())
					{
						fax = row.FAX_NUMBER;
						break;
					}
				}
			}

			return fax;
		}
		#endregion

		#region Init form and handle events

		#region Init form

		private void InitForm()
		{
			// In manual mode the details reflect the default delivery method, and the printer type
			// goes to the form to choose which printer list to show.
			DistributionType distType = SetDistributionDetails(false);//Return teh type set for the printer above
			
			mDistributionForm = new SingleDiagnosticReportDistributionForm();
			// All five events call back into this controller and use mDistributionForm, which is
			// assigned before Initialize runs.
			mDistributionForm.DeliveryMethodChanged += new DistributionDeliveryMethodEventHandler(HandleDistributionMethodChanged);
			mDistributionForm.PrintingTypeChanged += new PrintingTypeEventHandler(HandlePrintingTypeChanged);
			mDistributionForm.DistributeClicked += new SingleDistributeEventHandler(HandleDistributeClicked);
			mDistributionForm.PreviewCheckedChanged += new RowSelectionEventHandler(HandlePreviewChanged);
			mDistributionForm.RowSelectionChanged += new RowSelectionEventHandler(HandleRowSelectionChanged);

			// GetCCsList runs here and creates mCarbonCopy, which HandleDistributeClicked later
			// indexes.
			mDistributionForm.Initialize(InitFormDataSource(), mAutoPreview, mShowCarbonCopy, mSetApproved, mShowSetApproved, mCloseAfterDistribute, mDocumentDistributionDetails, distType, mAvailableDeliveryMethodsCodes, GetCCsList());
			mDistributionForm.SetPrefferedFormSizeAndLocation();
		}

		/// <summary>
		/// Builds one grid row per REPORT row, each with its own version. Patient ID, name and the
		/// overall status come from the context and repeat on every row. The version status,
		/// editor, date, distributed flag and format come from each row.
		/// </summary>
		private DataTable InitFormDataSource()
		{
			DataTable dataSource = new DataTable("ReportTable");
			dataSource.Columns.Add(strPatientID, typeof(string));
			dataSource.Columns.Add(strPatientName, typeof(string));
			dataSource.Columns.Add(strReportKey, typeof(decimal));
			dataSource.Columns.Add(strVersion, typeof(decimal));
			dataSource.Columns.Add(strStatus, typeof(string));
			dataSource.Columns.Add(strVersionedStatus, typeof(string));
			dataSource.Columns.Add(strLastModifiedBy, typeof(string));
			dataSource.Columns.Add(strLastModifiedDate, typeof(string));
			dataSource.Columns.Add(strDistributed, typeof(char));
			dataSource.Columns.Add(strFormat, typeof(string));

			foreach (ReportDetail.REPORTRow reportRow in mDscList.List[0].reportDetail.REPORT.Rows)
			{
				DataRow dataRow = dataSource.NewRow();
				dataRow[strPatientID] = mContext.PatientID;
				dataRow[strPatientName] = mContext.PatientFullName;
				dataRow[strReportKey] = reportRow.REPORT_KEY;
				dataRow[strVersion] = reportRow.VERSION;
				// Status lookups expect the key to be present in the status table. A null
				// VERSION_STATUS_KEY gives an empty versioned status instead.
				dataRow[strStatus] = mStatusDS.STATUS.FindBySTATUS_KEY(mContext.StatusKey).DESCRIPTION;
				if (!reportRow.IsVERSION_STATUS_KEYNull())
				{
					dataRow[strVersionedStatus] = mStatusDS.STATUS.FindBySTATUS_KEY(reportRow.VERSION_STATUS_KEY).DESCRIPTION;
				}
				else
				{
					dataRow[strVersionedStatus] = string.Empty;
				}
				// The editor is found through the resource key and then the person key. First and
				// last name are joined with no separator.
				PersonResource.PERSONRow person = mPersonResource.PERSON.FindByPERSON_KEY(mPersonResource.RESOURCE_ID.FindByRESOURCE_ID_KEY(reportRow.LAST_MODIFIED_RESOURCE_ID_KEY).PERSON_KEY);
				dataRow[strLastModifiedBy] = person.FIRST_NAME + person.LAST_NAME;
				dataRow[strLastModifiedDate] = reportRow.LAST_MODIFIED_DATE.ToString();
				dataRow[strDistributed] = reportRow.DISTRIBUTED;
				dataRow[strFormat] = reportRow.FORMAT;
				dataSource.Rows.Add(dataRow);
			}

			return dataSource;
		}

		/// <summary>
		/// Fills the local and server printer lists. Any failure is logged and shown, including Add
		/// throwing on a duplicate NAME_IN_RIS, and the dialog still opens with whatever was
		/// filled.
		/// </summary>
		private void InitPrintersList()
		{
			object[] clientPrinterNames = null;
			object[] clientPrinterFullPaths = null;

			try
			{
				mClientPrinters = PrintEngine.GetInstalledPrinters().ToList<string>();
				mClientPrinters.Sort();
				// Names and paths come from the same table, enumerated twice in the same order, so
				// index i pairs each name with its own path.
				clientPrinterNames = mPrinterDS.PRINTER.AsEnumerable<DataRow>().Select(x => x[mPrinterDS.PRINTER.NAME_IN_RISColumn.ColumnName]).ToArray();
				clientPrinterFullPaths = mPrinterDS.PRINTER.AsEnumerable<DataRow>().Select(x => x[mPrinterDS.PRINTER.FULL_PATHColumn.ColumnName]).ToArray();
				mServerPrinters = new SortedDictionary<string, string>();
				for (int i = 0; i < clientPrinterNames.Count(); i++)
					mServerPrinters.Add((string)clientPrinterNames[i], (string)clientPrinterFullPaths[i]);
			}
			catch (Exception ex)
			{
				Logger.Log((decimal)125263, ex.ToString());
				string message = @"Printers list could not be set, no print distribution can be performed without a printer defined";
				MessageBoxCS.Show(message, "Printers", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);
			}
		}

		#endregion

		#region Carbon CC

		/// <summary>
		/// Builds list of strings representing all the Carbon Copy data for one single report
		/// </summary>
		/// <returns>List of string</returns>
		private List<string> GetCCsList()
		{
			// Returns null when CarbonCopy has no descriptions available. Otherwise it returns one
			// description per CC address key of the first REPORT row's report key, in
			// GetCCAddressKeys order, which is the order the dialog's selected indexes refer to.
			List<string> ccDataList = null;
			mCarbonCopy = new CarbonCopy(false);
			if (mCarbonCopy.IsDescriptionAvailable())
			{
				ccDataList = new List<string>();
				mCarbonCopy.SetCCAddressKeysByReportKey(mDscList.List[0].reportDetail.REPORT[0].REPORT_KEY);
				foreach (var ccAddressKey in mCarbonCopy.GetCCAddressKeys())
				{
					ccDataList.Add(mCarbonCopy.GetDescription(ccAddressKey.Key, ccAddressKey.Value));
				}
			}

			return ccDataList;
		}
		#endregion

		#region Delivery method and printing type events
		/// <summary>
		/// Prefills the recipient for e-mail or fax. For print it refreshes the printer list for
		/// distType and passes an empty recipient to ShowControl.
		/// </summary>
		private void HandleDistributionMethodChanged(object sender, string deliveryMethod, DistributionType distType)
		{
			if (mDistributionForm != null)
			{
				string sendTo = string.Empty;
				switch (deliveryMethod)
				{
					case "E":
						sendTo = ResolveEmailAddress(mDscList);
						break;
					case "F":
						sendTo = ResolveFaxNumber(mDscList);
						break;
					default:
						HandlePrintingTypeChanged(this, distType);
						break;
				}
				mDistributionForm.ShowControl(deliveryMethod, sendTo);
			}
		}

		private void HandlePrintingTypeChanged(object sender, DistributionType distributionType)
		{
			if (mDistributionForm != null)
			{
				if (distributionType == DistributionType.ToLocalPrinter)
				{
					mDistributionForm.SetPrinters(mClientPrinters, PrintEngine.GetDefaultPrinter());
				}
				else
				{
					// The stored preference is a full path, but the dialog lists names, so the
					// path is mapped back to its name by searching the values of mServerPrinters.
					// A path with no matching entry shows a placeholder text instead.
					string defaultServerPrinter = string.IsNullOrEmpty(UserPreferenceContainer.getInstance().ServerPrinterName) ? string.Empty : UserPreferenceContainer.getInstance().ServerPrinterName;
					List<string> serverPrinterNames = null;
					if (mServerPrinters != null && mServerPrinters.Keys.Count > 0)
						serverPrinterNames = mServerPrinters.Keys.ToList();

					if (!string.IsNullOrEmpty(defaultServerPrinter))
					{
						defaultServerPrinter = mServerPrinters.FirstOrDefault(x => x.Value == defaultServerPrinter).Key;
						if (string.IsNullOrEmpty(defaultServerPrinter))
							defaultServerPrinter = "<{DEFAULT SERVER PRINTER NOT FOUND}>";
					}
					mDistributionForm.SetPrinters(serverPrinterNames, defaultServerPrinter);
				}
			}
		}
		#endregion

		#region Distribute button event
		/// <summary>
		/// Validates the dialog's choice, builds a container holding only the chosen version, picks
		/// a distributer and runs it. Any failed check shows a message and returns, leaving the
		/// dialog open.
		/// </summary>
		private void HandleDistributeClicked(object sender, DocumentDistributionDetails distributionDetails, decimal version, List<int> selectedCCs)
		{
			// Fax input is reduced to digits before the empty check, so text with no digits counts
			// as no number.
			if (distributionDetails.DeliveryMethod == GUIConfiguration.getInstance().FaxDeliveryMethodKey)
				GetFaxNumber(ref distributionDetails);

			if (distributionDetails.SendTo.IsNullEmptyOrSpaces())
			{
				string msg = string.Empty;
				switch (DistributionUtils.DeliveryMethodKeyToCodeTransalator(distributionDetails.DeliveryMethod))
				{
					case "E":
						msg = @"No Email address selected";
						break;
					case "F":
						msg = @"No Fax number selected";
						break;
					case "P":
						msg = @"No Printer Selected";
						break;
				}
				MessageBoxCS.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// E-mail addresses are checked against the regex stored in shared resources.
			if (distributionDetails.DeliveryMethod == GUIConfiguration.getInstance().EmailDeliveryMethodKey && !Regex.IsMatch(distributionDetails.SendTo, Velneto.LandeTor.r2Common.Properties.Resources.EmailValidationRegex))
			{
				MessageBoxCS.Show(@"Email address format is not valid", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Carbon copy printing needs at least one physician. An empty list stops here, while a
			// null list skips this check.
			if (distributionDetails.PrintCarbonCopy && distributionDetails.DeliveryMethod == GUIConfiguration.getInstance().PrintDeliveryMethodKey && selectedCCs != null && selectedCCs.Count == 0)
			{
				MessageBoxCS.Show(@"No physician selected", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			DataSetContainerList dscList = new DataSetContainerList();
			List<DataSetContainer> list = new List<DataSetContainer>(1);
			DataSetContainer dsc = new DataSetContainer();
			dsc.reportDetail = new ReportDetail();
			// Copies only the REPORT row for the selected version, keyed by the context's report
			// key, into a new ReportDetail. The ppsDetail is shared with the loaded container.
			dsc.reportDetail.REPORT.ImportRow(mDscList.List[0].reportDetail.REPORT.FindByREPORT_KEYVERSION(mContext.ReportKey, version));
			dsc.ppsDetail = mDscList.List[0].ppsDetail;
			list.Add(dsc);
			dscList.List = list.ToArray();

			// Get the server printer name for distribution to server printer
			if (distributionDetails.Distributer == DistributionType.ToServer && distributionDetails.DeliveryMethod == GUIConfiguration.getInstance().PrintDeliveryMethodKey)
			{
				string storedServerPrinterName = string.Empty;
				// The dialog returns the printer's display name, which is swapped here for its
				// full path. This lookup relies on mServerPrinters having been created.
				if (!mServerPrinters.TryGetValue(distributionDetails.SendTo, out storedServerPrinterName))
				{
					MessageBoxCS.Show(@"Can't get server printer name", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, true);
					return;
				}

				distributionDetails.SendTo = storedServerPrinterName;
			}

			// The dialog's indexes select CC address key pairs; for example [0, 2] picks the first
			// and third. A selective distributer receives only those pairs, while a null list
			// selects the plain distributer with one copy.
			if (selectedCCs != null)
			{
				var allCCs = mCarbonCopy.GetCCAddressKeys();
				KeyValuePair<decimal, decimal>[] selectedCCList = new KeyValuePair<decimal, decimal>[selectedCCs.Count];
				for (int i = 0; i < selectedCCs.Count; i++)
				{
					selectedCCList[i] = allCCs[selectedCCs[i]];
				}
				if (distributionDetails.Distributer == DistributionType.ToLocalPrinter)
					mDistributer = new DiagnosticReportLocalPrinterSelectiveDistributer(distributionDetails, dscList, selectedCCList);
				else
					mDistributer = new DiagnosticReportServerSelectiveDistributer(distributionDetails, dscList, selectedCCList);
			}
			else
			{
				if (distributionDetails.Distributer == DistributionType.ToLocalPrinter)
					mDistributer = new DiagnosticReportLocalPrinterDistributer(distributionDetails, dscList,1);
				else
					mDistributer = new DiagnosticReportServerDistributer(distributionDetails, dscList,1,null);
			}

			// The check runs on the copied version, so approval requires that particular version
			// to be finalized.
			if (distributionDetails.ChangeStatusToApproved && !FinalizationHelper.IsDocumentFinalized(dsc.reportDetail))
			{
				MessageBoxCS.Show(@"Report isn't finalized. Approved status can't be set");
				return;
			}
			
			Logger.Log((decimal)125260, string.Format("Starting single diagnostic distribution to: {0}", distributionDetails.SendTo));

			try
			{
				DistributeOne(mDistributer);
				// Setting DialogResult on the modal form closes it, so ShowDialog in
				// ManualDistribute returns OK.
				if (mCloseAfterDistribute)
					mDistributionForm.DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				// After a failure the error is shown and the dialog stays open.
				MessageBoxCS.ShowException(null, ex, null, "Single distribution failed");
			}
		}

		/// <summary>
		/// Gets fax number - contains only numbers
		/// </summary>
		/// <param name="distributionDetails">The distribution details parameter, which property sendto will be changed</param>
		private void GetFaxNumber(ref DocumentDistributionDetails distributionDetails)
		{
			// Keeps only the characters that parse as a single digit. Example: "+1 (555) 010-2000"
			// becomes "15550102000", and input with no digits becomes empty.
			StringBuilder faxBuilder = new StringBuilder();
			for (int i = 0; i < distributionDetails.SendTo.Length; i++)
			{
				int currNumber;
				if (Int32.TryParse(distributionDetails.SendTo[i].ToString(), out currNumber))
					faxBuilder.Append(currNumber);
			}
			distributionDetails.SendTo = faxBuilder.ToString();
		}
		#endregion

		#region Handle Events

		private void HandlePreviewChanged(object sender, decimal version)
		{
			HandleRowPreview(version);
		}

		private void HandleRowSelectionChanged(object sender, decimal version)
		{
			HandleRowPreview(version);
		}

		/// <summary>
		/// Both preview toggling and row selection arrive here with the selected version. With
		/// preview on, the reporting system is prepared and that version is loaded and shown. With
		/// preview off, the preview is hidden and all temporary files are deleted.
		/// </summary>
		private void HandleRowPreview(decimal version)
		{
			if (mDistributionForm != null)
			{
				if (mDistributionForm.isPreviewChecked)
				{
					if (mDscList.List != null && mDscList.List[0] != null)
					{
						if (mDictPreviewedFiles == null)
							mDictPreviewedFiles = new Dictionary<string, DiagnosticReportFiles>();

						InitReportingSystem();
						var row = mDscList.List[0].reportDetail.REPORT.FindByREPORT_KEYVERSION(mContext.ReportKey, version);
						LoadDiagnosticReport(row);
						mDistributionForm.ShowPreview();
					}
				}
				else
				{
					mDistributionForm.HidePreview();
					ClearReportingSystem();
				}
			}
		}
		#endregion

		#region Loading document
		
		/// <summary>
		/// Creates the Word proxy once when Word is installed. When Word is absent or Adobe is
		/// preferred, the Aspose license must load or the preview throws. An existing AsposeHelper
		/// is reused after its current PDF is closed.
		/// </summary>
		private void InitReportingSystem()
		{
			if (RISShellView.getInstance().IsWordInstalled && mDistributionForm.PreviewReportingSystem == null)
			{
				mDistributionForm.PreviewReportingSystem = WordProxyInf.WordProxyFactory.CreateInstance();
			}
            if ((WordProxyFactory.IsWordInstalled && WordProxyFactory.UseAdobeInsteadOfWord) || !WordProxyFactory.IsWordInstalled)
			{
				if (!r2AsposeProxy.AsposeProxy.LoadLicense())
				{
					string msg = "The report cannot be displayed because of an error related to the Aspose license. \r\n Please contact your system administrator.";
					Logger.Log((decimal)125263, msg);
					throw new Exception(msg);
				}

				if (mDistributionForm.AsposeHelper == null)
				{
					mDistributionForm.AsposeHelper = new r2ReportingController.AsposeHelper();
				}
				else
				{
					mDistributionForm.ClosePDF();
				}
			}
		}

		/// <summary>
		/// Releases whichever preview engine exists and deletes the temporary files. Both
		/// ManualDistribute's finally block and turning preview off rely on it.
		/// </summary>
		private void ClearReportingSystem()
		{
			if (mDistributionForm.PreviewReportingSystem != null)
			{
				mDistributionForm.PreviewReportingSystem.Close();
				mDistributionForm.PreviewReportingSystem = null;
				DeletePreviewedFiles();
			}
			if (mDistributionForm.AsposeHelper != null)
			{
                mDistributionForm.AsposeHelper.Dispose();
                mDistributionForm.AsposeHelper = null;
                DeletePreviewedFiles();
			}
		}

		/// <summary>
		/// Removes each cached document, its XML map and the PDF written by the Aspose path. A
		/// failure is only logged, and the dictionary is dropped in any case, so files that failed
		/// to delete are no longer tracked.
		/// </summary>
		private void DeletePreviewedFiles()
		{
			try
			{
				if (mDictPreviewedFiles != null)
				{
					foreach (var dicItem in mDictPreviewedFiles)
					{
						if (File.Exists(dicItem.Value.FileName))
							File.Delete(dicItem.Value.FileName);
						if (File.Exists(dicItem.Value.MapName))
							File.Delete(dicItem.Value.MapName);
						if (File.Exists(dicItem.Value.FileName + ".pdf")) //delete also pdf
							File.Delete(dicItem.Value.FileName + ".pdf");
					}
				}
			}
			catch (Exception ex)
			{
				string message = string.Format("Failed to delete previewed file from hard disk. Exception details: {0}", ex.ToString());
				Logger.Log((decimal)125263, message);
			}
			finally
			{
				if (mDictPreviewedFiles != null)
				{
					mDictPreviewedFiles.Clear();
					mDictPreviewedFiles = null;
				}
			}
		}

		/// <summary>
		/// Reuses files already written for this report and version; otherwise writes them under
		/// ReportingSettings.ReportingPath and caches their names. HandleRowPreview makes sure
		/// mDictPreviewedFiles exists before this runs.
		/// </summary>
		private void LoadDiagnosticReport(ReportDetail.REPORTRow row)
		{
			byte[] template = null;
			string strMap = "";
			string Format = row.FORMAT;
			string dictionaryKey = string.Format("{0}:{1}", row.REPORT_KEY, row.VERSION);//The dictionary key contains the report key and the report version, the values are the name of the document and the name of the map if it is xml

			DiagnosticReportFiles previewedFiles = new DiagnosticReportFiles();
			if (mDictPreviewedFiles != null && mDictPreviewedFiles.TryGetValue(dictionaryKey, out previewedFiles))
			{//The rtf document file and xml map descriptiion file has already been created on hard disk 

				HandlePreviewedDocInReportingSystem(Format, previewedFiles);
			}
			else
			{//Must create files on hard disk for document and map description
				previewedFiles = new DiagnosticReportFiles();
				string strFileTime = DateTime.Now.ToFileTimeUtc().ToString();
				string strFilePath = string.Format("{0}R{1}_{2}.{3}", ReportingSettings.ReportingPath, row.REPORT_KEY, strFileTime, Format == "XML.1" ? "doc" : "rtf");

				if (Format != "XML.1")
				{
                    if (!row.IsDOCUMENT_TEXTNull())
                    {
                        // Each character is cast to one byte, which keeps only its low eight bits,
                        // to turn the document text into file bytes.
                        char[] templ = row.DOCUMENT_TEXT.ToCharArray();
                        
                        byte[] newTemp = new byte[templ.Length];
                        for(int i=0; i < templ.Length; i++)
                        {
                            newTemp[i] = (byte)templ[i];
                        }
                        template = newTemp;
                    }
				}
				else
				{//XML contains the document and the XML document map

					// XML.1 reports store the document bytes and a separate map text.
					template = row.DOCUMENT;
					strMap = row.MAP;
				}

				//Create the Document
				File.WriteAllBytes(strFilePath, template);
				previewedFiles.FileName = strFilePath;
				previewedFiles.MapName = "";
				//Create the XML Document MAP
				if (!string.IsNullOrEmpty(strMap))
				{
					File.WriteAllText(Path.ChangeExtension(strFilePath, ".xml"), strMap);
					previewedFiles.MapName = Path.ChangeExtension(strFilePath, ".xml");
				}

				//Append the file names to the dictionary in order to be deleted after use
				mDictPreviewedFiles.Add(dictionaryKey, previewedFiles);

				HandlePreviewedDocInReportingSystem(Format, previewedFiles);
			}
		}

		/// <summary>
		/// Word is used when it is installed, not overridden by Adobe, and a proxy exists: the file
		/// is opened, the map applied and the report finalized, then marked saved and read-only.
		/// Otherwise Aspose finalizes only a report that is not yet finalized and saves a PDF named
		/// after the file with ".pdf" appended, which DeletePreviewedFiles later removes.
		/// </summary>
		private void HandlePreviewedDocInReportingSystem(string Format, DiagnosticReportFiles previewedFile)
		{
			if (WordProxyInf.WordProxyFactory.IsWordInstalled && !WordProxyInf.WordProxyFactory.UseAdobeInsteadOfWord && mDistributionForm.PreviewReportingSystem != null)
			{
				mDistributionForm.PreviewReportingSystem.Open(previewedFile.FileName);

				if (!previewedFile.MapName.IsNullEmptyOrSpaces())
				{
					mDistributionForm.PreviewReportingSystem.DocumentMap = DocumentMap.Deserialize(File.ReadAllText(previewedFile.MapName));
				}
				
				mDistributionForm.PreviewReportingSystem.FinalizeReport();
				mDistributionForm.PreviewReportingSystem.Saved = true;
				mDistributionForm.PreviewReportingSystem.ReadOnly = true;
			}
			else if(mDistributionForm.AsposeHelper != null)
			{
				mDistributionForm.AsposeHelper.OpenExistingDocument(previewedFile.FileName);

				if (!previewedFile.MapName.IsNullEmptyOrSpaces())
				{
					mDistributionForm.AsposeHelper.DocumentMap = DocumentMap.Deserialize(File.ReadAllText(previewedFile.MapName));
				}
				if (!FinalizationHelper.IsDocumentFinalized(mDscList.List[0].reportDetail))
				{
					mDistributionForm.AsposeHelper.FinalizeReport(Format, previewedFile.FileName);
				}
				mDistributionForm.AsposeHelper.SaveAsPDF(previewedFile.FileName + ".pdf");
			}
			else
			{
				string message = "Reporting system does not exist - can't preview report";
				Logger.Log((decimal)125263, message);
				throw new Exception("Reporting system does not exist - can't preview report");
			}
		}
		#endregion

		#endregion

		/// <summary>
		/// Wraps up the distribution initialization.
		/// </summary>
		/// <param name="distributer">The distributer object given to us.</param>
		private void DistributeOne(DiagnosticReportDistributer distributer)
		{
			// Runs Init, Populate, PreDistributionAction, Distribute and Audit in that order,
			// checking HasErrors after each stage. The first failing stage throws with the error
			// summary as the inner exception, so later stages never run.
			distributer.Init();
			if (distributer.HasErrors) throw new Exception("Error during distributer Init", new Exception(distributer.GetErrorSummary()));

			distributer.Populate();
			if (distributer.HasErrors) throw new Exception("Error during distributer Populate", new Exception(distributer.GetErrorSummary()));

			distributer.PreDistributionAction();
			if (distributer.HasErrors) throw new Exception("Error during distributer PreDistributionAction", new Exception(distributer.GetErrorSummary()));

			distributer.Distribute();
			if (distributer.HasErrors) throw new Exception("Error during distributer Distribute", new Exception(distributer.GetErrorSummary()));

			distributer.Audit();
			if (distributer.HasErrors) throw new Exception("Error during distributer Audit", new Exception(distributer.GetErrorSummary()));
		}
	}
}
