/*
 * OpenWorkList is a shell action that turns a dictionary of string arguments into a worklist view
 * controller and opens it as a tab in the shell. Initialize must run before DoAction. It copies
 * the arguments into fields, resolves filter placeholders, works out a previous or next conference
 * date from the active conference form, and picks mControllerName by precedence: conference key,
 * then QA key, then report search key, else the worklist spec's controller type. DoAction reads
 * those fields, asks WorkListViewControllerFactory for a controller using the overload that fits
 * that name, and shows it through RISShellView. Conference dates come from the schedule and
 * holiday lookup tables, passed to ConferenceHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using System.Security.Permissions;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Main_Components.WorkList.Strategy;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Globalization;
using Velneto.LandeTor.Lib.LogWriter;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
	public class OpenWorkList : IShellAction
	{
		public OpenWorkList() { }

        /// <summary>
        /// This constructor supllies a context to RISShellView so that a context
        /// can be setup for ASMI
        /// </summary>
        /// <param name="aContext"></param>
        public OpenWorkList(RISContext aContext) : this()
        {
            // The context goes onto the shell singleton, not into this object. Initialize reads it
            // back from there when the filter column is PATIENT_PERSON_KEY.
            RISShellView.getInstance().CurrentContext = aContext;
        }

        /// <summary>
        /// Static, so every instance of this action shares one cached logger.
        /// </summary>
        public static log4net.ILog Logger = LogManager.GetCachedLogger("ShellActions.OpenWorkList");

        #region Private Members

        /// <summary>
        /// Both Initialize and DoAction compare mControllerName against this name, so the two must
        /// stay the same string.
        /// </summary>
        private const string WVC_FOR_REPORT_SEARCH_NAME = "WorklistViewControllerForReportSearchResults";

        private string mControllerName = string.Empty;
        private string mStatusCode = string.Empty;
        private string mStatusName = string.Empty;
        private string mNavBar = string.Empty;
        private string mWorklistName = string.Empty;
        private string mWorklistPreviewDWName = string.Empty;
        /// <summary>
        /// Passed only to the site/paged worklist factory call; other controller types ignore it.
        /// </summary>
        private int mPageNumber = 1;
        /// <summary>
        /// -1 means no conference. Initialize tests "&gt; -1" to choose a conference controller, so
        /// any key of 0 or more counts as set.
        /// </summary>
        private decimal mConferenceKey = -1;
        /// <summary>
        /// MinValue means no schedule date. Any later value selects the scheduled conference
        /// controller.
        /// </summary>
        private DateTime mConferenceDate = DateTime.MinValue;
        /// <summary>
        /// Only "Next" and "Prev" change the date. Any non-empty value still sets bAbort when the
        /// active form is not a scheduled conference worklist.
        /// </summary>
        private string mGetPrevOrNextConference = string.Empty;
        /// <summary>
        /// -1 means not a QA worklist; same "&gt; -1" test as the conference key.
        /// </summary>
        private decimal mQAWorklistKey = -1;
        /// <summary>
        /// -1 means no report search; checked after the conference and QA keys.
        /// </summary>
        private decimal mReportSearchFilterKey = -1;
        private string mReportSearchFilterName = string.Empty;
        /// <summary>
        /// When true, DoAction refuses to open a site worklist unless the shell holds at most one
        /// non-null context.
        /// </summary>
        private bool mPullContextFromShell = false;
        private string mFilterColumnName = string.Empty;
        /// <summary>
        /// Holds a string, a DateTime or null after Initialize. The factory calls receive it as an
        /// object.
        /// </summary>
        private object mFilterColumnValue = null;
		/// <summary>
		/// Set when a previous/next conference is requested but the active form is not a scheduled
		/// conference worklist. Once set, DoAction does nothing.
		/// </summary>
		private bool bAbort = false;
        private string mTabName = null;

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the member variables given a collection of arguments
        /// </summary>
        /// <param name="aArgs"></param>
		public void Initialize(Dictionary<string, string> aArgs)
		{
			if (Logger.IsDebugEnabled) Logger.Debug("Initialize Started");

			// Each field is overwritten only when its key is present; otherwise the prior value
			// stays. Numeric, date and boolean conversions throw on malformed text.
			mStatusCode = aArgs.ContainsKey("StatusCode") ? aArgs["StatusCode"] : mStatusCode;
			mStatusName = aArgs.ContainsKey("StatusName") ? aArgs["StatusName"] : mStatusName;
			mNavBar = aArgs.ContainsKey("NavBar") ? aArgs["NavBar"] : mNavBar;
			mWorklistName = aArgs.ContainsKey("WorklistName") ? aArgs["WorklistName"] : mWorklistName;
			mWorklistPreviewDWName = aArgs.ContainsKey("WorklistPreviewDWName") ? aArgs["WorklistPreviewDWName"] : mWorklistPreviewDWName;
			mFilterColumnName = aArgs.ContainsKey("FilterColumnName") ? aArgs["FilterColumnName"] : mFilterColumnName;
			mConferenceKey = aArgs.ContainsKey("ConferenceKey") ? Convert.ToDecimal(aArgs["ConferenceKey"]) : mConferenceKey;
			mConferenceDate = aArgs.ContainsKey("ConferenceDate") ? Convert.ToDateTime(aArgs["ConferenceDate"]) : mConferenceDate;
			mGetPrevOrNextConference = aArgs.ContainsKey("GetPrevOrNextConference") ? aArgs["GetPrevOrNextConference"] : mGetPrevOrNextConference;
			mReportSearchFilterKey = aArgs.ContainsKey("ReportSearchFilterKey") ? Convert.ToDecimal(aArgs["ReportSearchFilterKey"]) : mReportSearchFilterKey;
			mReportSearchFilterName = aArgs.ContainsKey("ReportSearchFilterName") ? aArgs["ReportSearchFilterName"] : mReportSearchFilterName;
			mPullContextFromShell = aArgs.ContainsKey("PullContextFromShell") ? Convert.ToBoolean(aArgs["PullContextFromShell"]) : mPullContextFromShell;
			mPageNumber = aArgs.ContainsKey("PageNumber") ? Convert.ToInt32(aArgs["PageNumber"]) : mPageNumber;
			mQAWorklistKey = aArgs.ContainsKey("QAWorklistKey") ? Convert.ToDecimal(aArgs["QAWorklistKey"]) : mQAWorklistKey;
			// Unlike the other fields, the tab name is reset to "" when the key is absent.
			mTabName = aArgs.ContainsKey("TabName") ? aArgs["TabName"] : "";

			// if the current worklist is a conference worklist and the user wants
			// the next or previous conference...
			if (RISShellView.getInstance().ActiveMdiChild is BaseWorkListForm)
			{
				// Previous/next navigation starts from the conference worklist the user is
				// currently looking at.
				BaseWorkListForm wlf = (BaseWorkListForm)RISShellView.getInstance().ActiveMdiChild;
				if (wlf.WorkListControl.Controller is WorklistViewControllerForConferenceScheduled &&
					mGetPrevOrNextConference != string.Empty)
				{
					// The key comes from the open form, so any ConferenceKey argument is replaced
					// here.
					mConferenceKey = ((WorklistViewControllerForConferenceScheduled)wlf.WorkListControl.Controller).ConferenceKey;

					// .Date drops the time, so the search starts at midnight of the adjacent day.
					// Viewing a Wednesday 10:00 conference, "Next" searches from Thursday 00:00
					// and "Prev" from Tuesday 00:00. This keeps the current conference from being
					// found again.
					if (mGetPrevOrNextConference == "Next")
						mConferenceDate = GetNextPrevConferenceDate(((WorklistViewControllerForConferenceScheduled)wlf.WorkListControl.Controller).ConferenceDate.Date.AddDays(1), mConferenceKey, true);
					else if (mGetPrevOrNextConference == "Prev")
						mConferenceDate = GetNextPrevConferenceDate(((WorklistViewControllerForConferenceScheduled)wlf.WorkListControl.Controller).ConferenceDate.Date.AddDays(-1), mConferenceKey, false);
				}
				else if (!(wlf.WorkListControl.Controller is WorklistViewControllerForConferenceScheduled) && mGetPrevOrNextConference != string.Empty)
				{
					// Navigation was requested from a form that has no conference to step from.
					bAbort = true;
				}
			}

			// convert filter value to specific values here...
			if (aArgs.ContainsKey("FilterColumnValue"))
			{
				mFilterColumnValue = aArgs["FilterColumnValue"];

				// The match is case-insensitive, so "<currentuser>" also resolves, here to the
				// user's person key as a string.
				if (Convert.ToString(mFilterColumnValue).ToUpper().Equals("<CURRENTUSER>"))
				{
					mFilterColumnValue = Convert.ToString(UserContext.getInstance().userPersonKey);
				}
				else if (Convert.ToString(mFilterColumnValue).ToUpper().Equals("<CURRENTDATE>"))
				{
					// Keeping it as a DateTime lets the invariant-culture parse below skip it.
					mFilterColumnValue = DateTime.Now;
				}
			}

            // Check for date filter string
            DateTime dt;
            // Any value that parses as an invariant-culture date becomes a DateTime; a placeholder
            // already turned into DateTime.Now is kept as it is.
            if (mFilterColumnValue != null && !(mFilterColumnValue is DateTime) && DateTime.TryParse(Convert.ToString(mFilterColumnValue), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                mFilterColumnValue = DateTime.Parse(Convert.ToString(mFilterColumnValue), CultureInfo.InvariantCulture);
            }

            // If there is no filter value, default it to today so that we do not Query all (Get Data fail)
            if (mFilterColumnName.ToUpper().Contains("DATE") && mFilterColumnValue == null)
            {
                // This only runs when no FilterColumnValue argument was given at all, because an
                // empty string is not null. The name test is a substring match, so a column such
                // as "EXAM_DATE" also qualifies.
                mFilterColumnValue = DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);
            }

            // Use PatientKey from RISShellView
            if (mFilterColumnName == "PATIENT_PERSON_KEY")
            {
                // When the shell has a context, its patient key overrides any passed filter value.
                // Without one, the passed value is kept.
                if (RISShellView.getInstance().CurrentContext != null)
                {
                    mFilterColumnValue = Convert.ToString(RISShellView.getInstance().CurrentContext.PatientPK);
                }
            }

			// ** Determine which controller to use based on the parameters provided **
            // Conference Worklist Tab
			if (mConferenceKey > -1)
			{
				// if a schedule date was passed in use it...we want to use a schedule specific view controller
				if (mConferenceDate > DateTime.MinValue)
				{
					mControllerName = "WorklistViewControllerForConferenceScheduled";
				}
                else
                {
                    //else, we need to determine if there is a schedule for this particular conference
                    Conference conferences = new Conference();
                    // The new Conference instance only supplies DataSetName; the cached lookup
                    // table replaces it.
                    conferences = (Conference)RISDataStore.getInstance().getLookupTable(conferences.DataSetName);

                    // get the schedules for the conference key
                    Conference.CONFERENCE_SCHEDULERow[] schedules = (Conference.CONFERENCE_SCHEDULERow[])conferences.CONFERENCE_SCHEDULE.Select(
                        string.Format("{0} = {1} and {2} = 'Y'",
                        conferences.CONFERENCE_SCHEDULE.CONFERENCE_KEYColumn.ColumnName, mConferenceKey, 
                        conferences.CONFERENCE_SCHEDULE.ACTIVEColumn.ColumnName));       
                    // Only ACTIVE = 'Y' schedules for this conference count. With none, the
                    // conference cannot have a date and uses the unscheduled controller.
                    if (schedules.Length > 0)
                    {
                        // A result of MinValue from the helper means no date was found, and the
                        // unscheduled controller is chosen below.
                        mConferenceDate = GetConferenceCloseDate(conferences.CONFERENCE.FindByCONFERENCE_KEY(mConferenceKey), schedules);
                        if (mConferenceDate > DateTime.MinValue)
                        {
                            mControllerName = "WorklistViewControllerForConferenceScheduled";
                        }
                        else
                        {
                            mControllerName = "WorklistViewControllerForConference";
                        }
                    }
                    else
                    {
                        mControllerName = "WorklistViewControllerForConference";
                    }

				}
			}
			else if (mQAWorklistKey > -1)
			{
				mControllerName = "WorklistViewControllerForQA";
                if (Logger.IsDebugEnabled) Logger.Debug("Initialize Cntoroller is QA Worklist");
			}
            else if (mReportSearchFilterKey > -1)
            {
                mControllerName = WVC_FOR_REPORT_SEARCH_NAME;
            }
            else
            {
				// bAbort stops only this default branch. For the other branches, DoAction checks
				// it instead.
				if (bAbort == true)
				{
					return;
				}

                // default worklist controller
                WorklistSpec.WORKLIST_SPECRow wlSpec = WorkListLib.GetWorklistSpecByName(mWorklistName);
                // An unknown worklist name stops initialization with an exception, not with an
                // empty controller name.
                if (wlSpec == null)
                    throw new ArgumentException(string.Format("Could not find worklist specification for: {0}", mWorklistName));
                    
                // The spec row names the controller type used for the default factory call in
                // DoAction.
                mControllerName = wlSpec.CONTROLLER_TYPE.ToString();
            }

			if (Logger.IsDebugEnabled) Logger.Debug("Initialize Ended");
        }

        //Method Name:      GetNextPrevConferenceDate
        //Date:             1/20/2010
        //Purpose:          To get the next or previous date a conference is supposed to be conducted
        //Inputs:           dtCurrentDateTime - date that we start looking from, if we are trying to
        //                      determine the previous conference, we should be starting with the day
        //                          prior to the current conference being viewed
        //                  decConferenceKey - conference key of the passed in conference
        //                  bGetNext - flag if we need next or previous date
        //Return:           date that the next or previous conferenceshould be conducted
        private DateTime GetNextPrevConferenceDate(DateTime dtCurrentDateTime, decimal decConferenceKey, bool bGetNext)
        {
            DateTime dtRetConference = new DateTime();
            Conference conferences = new Conference();
            // The cached lookup table is used, so its DefaultView is shared with other readers.
            conferences = (Conference)RISDataStore.getInstance().getLookupTable(conferences.DataSetName);
            Dictionary<decimal, DateTime> conference = new Dictionary<decimal, DateTime>();
            Conference.CONFERENCERow conferenceRow = conferences.CONFERENCE.FindByCONFERENCE_KEY(decConferenceKey);

            string rowByCriteria = string.Format("{0} = {1} AND {2} = 'Y'",
                conferences.CONFERENCE_SCHEDULE.CONFERENCE_KEYColumn.ColumnName.ToString(),
                decConferenceKey, conferences.CONFERENCE_SCHEDULE.ACTIVEColumn.ColumnName.ToString());

            // RowFilter and Sort are set on the table's shared DefaultView and stay in place after
            // this method returns.
            conferences.CONFERENCE_SCHEDULE.DefaultView.RowFilter = rowByCriteria;
            conferences.CONFERENCE_SCHEDULE.DefaultView.Sort = conferences.CONFERENCE_SCHEDULE.DAY_OF_WEEKColumn.ColumnName;

            foreach (DataRowView conf in conferences.CONFERENCE_SCHEDULE.DefaultView)
            {
                // Keyed by day of week. Add throws ArgumentException if two active schedules for
                // this conference share a day.
                conference.Add((decimal)(conf[conferences.CONFERENCE_SCHEDULE.DAY_OF_WEEKColumn.ColumnName.ToString()]),
                    (DateTime)(conf[conferences.CONFERENCE_SCHEDULE.START_TIMEColumn.ColumnName.ToString()]));
            }

            Holiday holidayData = new Holiday();
            holidayData = (Holiday)RISDataStore.getInstance().getLookupTable(holidayData.DataSetName);
            List<DateTime> holidays = new List<DateTime>();

            // Only active holidays are handed to ConferenceHelper, along with the conference's
            // HOLIDAY_ACTION.
            foreach (Holiday.HOLIDAYRow holiday in holidayData.HOLIDAY.Rows)
            {
                if (holiday.ACTIVE == "Y")
                {
                    holidays.Add(holiday.HOLIDAY_DATE);
                }
            }

            // Unlike GetConferenceCloseDate, the next-date call passes false as its final
            // argument.
            if (bGetNext)
            {
                dtRetConference = ConferenceHelper.GetNextConferenceDate(dtCurrentDateTime, conference, holidays, (ConferenceHelper.HolidayAction)conferenceRow.HOLIDAY_ACTION, false);
            }
            else
            {
                dtRetConference = ConferenceHelper.GetPrevConferenceDate(dtCurrentDateTime, conference, holidays, (ConferenceHelper.HolidayAction)conferenceRow.HOLIDAY_ACTION);
            }

            return dtRetConference;
        }

		/// <summary>
		/// These overloads ignore their arguments; the result depends only on the fields set by
		/// Initialize.
		/// </summary>
		public void DoAction(List<RISContext> contexts)
		{
			DoAction();
		}

		public void DoAction(RISContext context)
		{
			DoAction();
		}

		public void DoAction(bool bDoGetData)
		{
			DoAction();
		}

		/// <summary>
		/// Public method to invoke as part of IShellStrategy
		/// </summary>
		public void DoAction()
		{
			if (Logger.IsDebugEnabled) Logger.Debug("DoAction Started. Abort: " + bAbort.ToString());

			if (bAbort == false)
			{
				IWorkListViewController controller = null;

                // for site worklist, get the selected row keys
                if (mControllerName.ToLower().Equals("worklistviewcontrollerforsiteworklist") ||
                    mControllerName.ToLower().Equals("worklistviewcontrollerforpagedworklist"))
                {
                    // V3100+. Patch to load new site worklist controller
                    if (mControllerName.ToLower().Equals("worklistviewcontrollerforpagedworklist")) mControllerName = "WorklistViewControllerForSiteWorklist";

                    // This fires only when the filter value is exactly an empty string. Null or a
                    // DateTime passes through.
                    if (mFilterColumnName != string.Empty && mFilterColumnValue as string == string.Empty)
                    {
                        MessageBoxCS.Show("Please select an item from the worklist", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    List<RISContext> contextList = RISShellView.getInstance().CurrentContexts;

                    // It rejects more than one context, or a single null context, but only when
                    // the caller asked for the shell context.
                    if ((contextList != null) && ((contextList.Count > 1) || ((contextList.Count == 1) && (contextList[0] == null))) && mPullContextFromShell == true)
                    {
                        MessageBoxCS.Show("Please select a single valid row.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

					controller = WorkListViewControllerFactory.getWorkListViewController(mControllerName,
						mWorklistName,
						mFilterColumnName,
						mFilterColumnValue,
						mPageNumber);
				}
				else if (mControllerName == "WorklistViewControllerForConference")
				{
					controller = WorkListViewControllerFactory.getWorkListViewController(mControllerName , mConferenceKey);
				}
				else if (mControllerName == "WorklistViewControllerForConferenceScheduled")
				{
					controller = WorkListViewControllerFactory.getWorkListViewController(mControllerName , mConferenceKey , mConferenceDate);
				}
				else if (mControllerName == WVC_FOR_REPORT_SEARCH_NAME)
				{
					controller = WorkListViewControllerFactory.getWorkListViewController(mControllerName,
						mReportSearchFilterKey, mReportSearchFilterName);
				}
				else if (mControllerName == "WorklistViewControllerForPatientHistory")
				{
					// The filter value must convert to a decimal here, such as a patient key
					// string; otherwise Convert throws.
					controller = WorkListViewControllerFactory.getWorkListViewController(mControllerName,
						Convert.ToDecimal(mFilterColumnValue), mWorklistName, true);
				}
                else if (mControllerName == "WorklistViewControllerForMessageRecipient")
                {
                    // worklistname & worklistpreview should already be set by the caller
                    controller = WorkListViewControllerFactory.getWorkListViewController(mControllerName,
                        Convert.ToDecimal(mFilterColumnValue), mWorklistName, mWorklistPreviewDWName);
                }
				else if (mControllerName == "WorklistViewControllerForQA")
				{
			        if (Logger.IsDebugEnabled) Logger.Debug("DoAction Controller is QA Worklist, getting QA view controller for QA WL key: " + mQAWorklistKey.ToString());
					controller = WorkListViewControllerFactory.getWorkListViewController(mControllerName,
						mQAWorklistKey);
				}
				else
				{
					// The status code and name are passed to the factory only when a status code
					// was supplied.
					if (mStatusCode == string.Empty)
						controller = WorkListViewControllerFactory.getWorkListViewController(mControllerName);
					else
						controller = WorkListViewControllerFactory.getWorkListViewController(mControllerName, this.mStatusCode, this.mStatusName);
				}

				// A null controller from the factory means no tab opens and nothing is audited.
				if (controller != null)
				{
					if (Logger.IsDebugEnabled) Logger.Debug(string.Format("DoAction Loading worklist tab. Nav bar: {0}, Tab name: {1}, Controller name: {2}", mNavBar, mTabName, mControllerName));

					controller.NavBarTag = mNavBar;
                    // An empty tab name leaves the controller's own tab name unchanged.
                    if (!string.IsNullOrEmpty(mTabName)) controller.TabName = mTabName;
					// The tab is shown before auditing, so a failed audit never prevents the
					// worklist from opening.
					RISShellView.getInstance().showWorklistTab(controller, ""); 

					if (Logger.IsDebugEnabled) Logger.Debug("DoAction Worklist loaded");

                    // Add a row (event type) to the Message Log every time a patient WorkList form is opened
                    if (mWorklistName == "Patient WL")
                    {
                        // The audit applies only to the "Patient WL" worklist, and only when the
                        // system configuration flag is "Y".
                        if (((SystemConfiguration)GUIConfiguration.getInstance()).AuditOpeningOfPatientWL == "Y")
                        {
                            try
                            {
                                string auditString = "Patient worklist was opened";
                                // Both casts assume a site worklist controller holding a string
                                // filter value. Any cast or conversion failure is caught below and
                                // only logged.
                                string personKeyString = (string)((SiteWorklistStrategy)controller).FilterColumnValue;
                                RISDataStore.getInstance().logGeneralActionAudit(Convert.ToDecimal(personKeyString),
                                    auditString,
                                    new string[] { },
                                    Velneto.LandeTor.Datastore.WebReference.ActionType.GENERAL);
                            }
                            catch (Exception Exception)
                            {
                                if (Logger.IsErrorEnabled) Logger.Error("DoAction() - Could not write to transaction history log: Patient worklist was opened", Exception);
                            }
                        }
                    }
				}
			}

			if (Logger.IsDebugEnabled) Logger.Debug("DoAction Ended");
        }

        //Method Name:      GetConferenceCloseDate
        //Date:             4/22/2008
        //Purpose:          To get the first conference date earlier than the current date that
        //                  the scheduled conference was closed,  if there is one
        //Inputs:           conferenceRow - conference to get closed date
        //                  arrSchedules - all the conference schedules
        //Return:           a DateTime if the conference was scheduled on an earlier date...
        //                  DateTime.MinValue if not...
        private DateTime GetConferenceCloseDate(Velneto.LandeTor.Datastore.WebReference.Conference.CONFERENCERow conferenceRow,
            Velneto.LandeTor.Datastore.WebReference.Conference.CONFERENCE_SCHEDULERow[] arrSchedules)
        {
            // The local variable shares the method's name. It stays MinValue when no schedules are
            // passed in.
            DateTime GetConferenceCloseDate = DateTime.MinValue;

            if (arrSchedules.Length > 0)
            {
                Dictionary<decimal, DateTime> conference = new Dictionary<decimal, DateTime>();

                foreach (Velneto.LandeTor.Datastore.WebReference.Conference.CONFERENCE_SCHEDULERow cs in arrSchedules)
                {
                    conference.Add(cs.DAY_OF_WEEK, cs.START_TIME);
                }

                Holiday holidayData = new Holiday();
                holidayData = (Holiday)RISDataStore.getInstance().getLookupTable(holidayData.DataSetName);
                List<DateTime> holidays = new List<DateTime>();

                foreach (Holiday.HOLIDAYRow holiday in holidayData.HOLIDAY.Rows)
                {
                    if (holiday.ACTIVE == "Y")
                    {
                        holidays.Add(holiday.HOLIDAY_DATE);
                    }
                }

                // The search starts from today, and true is passed as the final argument, unlike
                // the next-date lookup in GetNextPrevConferenceDate.
                GetConferenceCloseDate = ConferenceHelper.GetNextConferenceDate(DateTime.Today, conference, holidays, (ConferenceHelper.HolidayAction)conferenceRow.HOLIDAY_ACTION, true);
            }

            return GetConferenceCloseDate;
        }

        #endregion

    }

}
