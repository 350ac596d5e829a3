using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using log4net;
using System.Threading;
using System.ComponentModel;
using Infragistics.Win.UltraWinDock;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.RISShortcuts;
using System.Reflection;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Main_Components.PatientIdentificationNS;
using Velneto.LandeTor.UI.Main_Components.UniqueLayout;
using Velneto.LandeTor.r2Common.Interfaces;
using System.ComponentModel.Design;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.UI.Scanning;
using Velneto.LandeTor.UI.Flags;
using Velneto.LandeTor.UI.Views;
using DWHelpers = Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using BackgroundThreadAdapter = Velneto.LandeTor.r2Common.Utils.BackgroundThreadAdapter;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
	///<summary>
	///		This <see cref="RISForm">form</see> allows users of the Context Aware
	///		Framework to build a <see cref="RISForm">form</see> whose contents 
	///		will be defined by the users context within the application. In other
	///		words, there are three major things that need to always be true about
	///		a <see cref="ContextAwareForm">ContextAwareForm</see> instance:<br/>
	///		1) It will have a <see cref="mContext">mContext</see> instance set based
	///		on a users navigation path through the application.<br/>
	///		2) It will have some method of keeping track of <see cref="ILoadable">ILoadables</see>
	///		with in its component hierarchy and it will called all of them's <see
	///		cref="ILoadable.Load">Load</see> methods when the mContext has changed<br/>
	///		3) It will have some method of keeping track of <see cref="ISaveable">ISaveables</see>
	///		with in its component hierarchy and it will called all of them's <see
	///		cref="ISaveable.Save">Save</see> methods when the Save ContextMenuItem
	///		is activated.
	///</summary> 
	public partial class ContextAwareForm : RISForm, ISaveable, ILoadable, IComponents, IRisActionParams,IProtocoling,ISchedulingSettingsStateContainer
	{
		#region Fields
		/// <summary>
		/// Flag to check whether the ArowButton is clicked
		/// or not.
		/// </summary>
		public bool IsActionButtonClicked { get; set; } = false;
		/// <summary>
		/// This RISContext instance represents where within the RIS the
		/// user has navigated to and is what controls the Load method 
		/// calls on its <see cref="ILoadable">ILoadables</see>.
		/// </summary>
		public WebServiceActionButton ActiveProcessingWebAction = null;
		protected RISContext mContext = null;
		/// <summary>
		/// This Raises when the mContext member has been changed, usually
		/// from a user navigating to a different part of the application
		/// but could be programatically set using the <see cref="ContextOption">ContextOption</see>
		/// type to override the standard behavior.
		/// </summary>
		public event EventHandler BeforeContextChanged;
		public event ContextChanged OnContextChanged;
		public event EventHandler AfterContextChanged;
		public event EventHandler OnDataRetrieved;
		public event EventHandler OnDataClosing;
		public event EventHandler OnDataClosed;
		public event EventHandler OnRISFormActivated;
		public event EventHandler BeforeGetData;

		protected List<RISContext> mContexts = null;
		protected bool cancelPatientHistory = false;
		protected bool allowPatientIdentification = true;
		private bool mPopulatePPS = false;
		protected PatientHistory.PatientHistory mPatientHistoryControl;
		public StatNextWorklistHelper StatNextWorklistHelper;

		protected bool mIsValid;
		internal decimal mRisActionKey;

		public UltraDockManager ultraDockManager1;
		protected AutoHideControl _RISFormAutoHideControl;
		protected UnpinnedTabArea _RISFormUnpinnedTabAreaBottom;
		protected UnpinnedTabArea _RISFormUnpinnedTabAreaTop;
		protected UnpinnedTabArea _RISFormUnpinnedTabAreaRight;
		protected UnpinnedTabArea _RISFormUnpinnedTabAreaLeft;
		public Panel pnlPatientIdentification;
		protected WindowDockingArea windowDockingArea1;
		protected DockableWindow dockableWindow1;
		protected PatientIdentification patientIdentification;
		protected WindowDockingArea windowDockingArea3;
		protected Panel pnlBottomButtons;
		protected Panel pnlForPatientHistory;
		protected WindowDockingArea windowDockingArea2;
		protected DockableWindow dockableWindow2;
		protected DockableWindow dockableWindow3;

		public GUILockManager mGuiLockManager = null;
		public bool CloseDisabled = false;
		
		public string mBackgroundThreadName = String.Empty;

		/// <summary>
		/// Flag to check if the LinkForm is opened for the context
		/// or not
		/// </summary>
		private bool bIsLinkManagerOpened = false;

		/// <summary>
		/// Flag to check if the backgroundThread has finished its execution
		/// and error is delayed.
		/// </summary>
		private bool _isBackgroundThreadErrorDelayed = false;

		/// <summary>
		/// Flag to check if GetData() needs to be called or not.
		/// </summary>
		public bool bDoGetData = true;

		/// <summary>
		/// Flag to check whether the CAF is getting loaded for first time
		/// or not.
		/// Default value is true.
		/// </summary>
		public bool bIsFirstShow = true;

		/// <summary>
		/// This GUID is unique to each form instance and keys this form's entry in
		/// DocumentTogetherHelper.
		/// </summary>
		private string sCAFguid = Guid.NewGuid().ToString();

        public bool SuppressOverrideNotifications { get; set; } = false;

        protected bool mShouldSuppressDeceasedWarn = false;
        public string ContextMemberColumn
		{
			get
			{
                // The member name is compared upper-cased, so "ppsKey" and "PPSKEY" both map to
                // PPS_KEY. Any other member, including the default empty string, yields null.
                switch (mContextMember.ToUpper())
				{
					case "PPSKEY":
						return "PPS_KEY";
					case "SPSID":
						return "SPS_ID";
					case "ORDERID":
						return "ORDER_KEY";
					case "PATIENTPK":
						return "PATIENT_KEY";
					case "SITEWORKLISTKEY":
						return "SITE_WORKLIST_KEY";
					default:
						return null;
				}
			}
		}
		public string mActionParams = string.Empty;
		/// <summary>
		/// A list of <see cref="ISaveable">ISaveable</see> that will be called during <see cref="Save">Save</see>
		/// </summary>
		protected SaveableList mSaveables = null;
		/// <summary>
		/// A list of <see cref="ILoadable">ILoadable</see> that will be called during <see cref="ISIDropping">ISIDropping</see>
		/// or other loads.
		/// </summary>
		protected LoadableList mLoadables = null;
		/// <summary>
		/// Indicates if there have been any changes to <see cref="ISaveable">ISaveable</see> classes
		/// </summary>
			//Flag to indicate if there are changes
		private bool mHasChanges = false;
		public bool AbortLoad
		{
			get { return mAbortLoad; }
			set { mAbortLoad = value; }
		}
		private bool mAbortLoad = false;

		private string _errMsgFromBackgroundThread = string.Empty;
		/// <summary>
		/// A reference to the method that gets triggered when the 
		/// background thread finishes execution when user exits search panel.
		/// </summary>
		private BackgroundThreadAdapter.HandleUpdateDataAfterAsync _handleUpdateDataAfterAsync = null;
		public bool AllowAsyncSave = true;
		#region Key Strokes
		public Dictionary<ShortcutsEnums.ShortcutAction, object> cafShorcutsDictionary = new Dictionary<ShortcutsEnums.ShortcutAction, object>();
		#endregion
		#region Webservice Method
		private string mWebServiceMethod = "";
		private string mContextMember = "";
		#endregion
		#region Context Affecting
		private bool mGetDataOnLoad = true;
		public bool mCredentialsChanged = false;
		#endregion

		private bool scannedOrderDocPopped = false;

		#region Peek Context
		private DataSetContainer mNextDSC = null;
		private DateTime mNextDSCLastChangedDate = DateTime.MinValue;
		private decimal mNextPPS = decimal.MinValue;
		private decimal mNextSiteWorklistKey = decimal.MinValue;
		#endregion

		#region Data Lock Variables
		// Mutually exclusive access variables to the DataLock and PeekingLock functions.
		// These objects are used for the C# lock statements.
		// This lock is placed on the mOwnsDataLock member.
		private object peekingLock = new object();
		private bool mOwnsDataLock = false;
		/// <summary>
		/// Flag to check if the value of ViewOnly property is true then we will set ReadOnly to false, 
		/// For enabling edit on demand in Study.Notes field.
		/// </summary>
		private bool mViewOnly = false;
		/// <summary>
		/// Flag to check if the updated value of ReadOnly is true then we will ignore setting
		/// the ReadOnly to false, 
		/// For enabling edit on demand in Study.Notes field.
		/// </summary>
		private bool mReadOnly = false;
		/// <summary>
		/// Flag to check if the value of SemiViewOnly property is true then we will set ReadOnlyEWC to false, 
		/// For enabling edit on demand in Study.Notes field.
		/// </summary>
		private bool mSemiViewOnly = false;
		#endregion
		#region r2ds Crap
		#region Args
		public Dictionary<string, string> mArgs = null;
        #endregion

		#region SaveIsImpossible
		private bool mSaveIsImpossible = false;
		#endregion

		#region Save Return Status
		private object mWebServiceSaveRetVal = null;
		#endregion


		#region SaveIsNA
		private bool mSaveIsNA = false;
		#endregion

		#region Close Event Control
		private bool mIgnoreDataLockOnFormClose = false;
		#endregion

		#region Data Lock Variables
		private bool mBlnHadAcquiredTheDataLock = false;

		#region DataLock
		private LockRowsType mLockRowsType;

		#endregion
		#endregion

		#region CancellableClose
		private bool mCancellableClose = true;
		#endregion
		#region Closing stuff behavior
		private bool mCloseStudyOnSaveAutomatically = true;
		#endregion
		#region Quadru'tude
		public SignatureControl aSignatureControl = null;
		#endregion
		#endregion

		private bool bIsMultiContexts = false;
		private BaseWorkListForm mBaseWorklistForm = null;

		/// <summary>
		/// Added to the managed by the GUILockManager to handle
		/// asynchronous calls that update forms that have already
		/// been updated but are still acquiring their locks
		/// </summary>
		public Thread AsyncThread = null;
		/// <summary>
		/// Holds the result of the asynchronous call
		/// </summary>
		public System.Exception AsyncThreadResult = null;
		/// <summary>
		/// The context being peeked for use in peeking clients
		/// </summary>
		public RISContext AsyncThreadContext = null;

		/// <summary>
		/// A boolean representing whether the peek call in GUILockManager.SetFormsContext was valid so Remove Loading Screen can return back to black screen
		/// </summary>
		private bool mPeekIsValidAsOfTimeOfGettingLock = false; //LM-07936
		private bool mReadOnlyOrNoLockRequired = false;
		internal bool DoingPeekNext = false;
		private IContainer components = null;
		#endregion
		#region properties
		public bool IsMultiContexts
		{
			get { return bIsMultiContexts; }
			set { bIsMultiContexts = value; }
		}
		public bool IsBackgroundThreadErrorDelayed
		{
			get
			{
				return _isBackgroundThreadErrorDelayed;
			}
			set
			{
				_isBackgroundThreadErrorDelayed = value;
			}
		}

		public string ErrMsgFromBackgroundThread
		{
			get
			{
				return _errMsgFromBackgroundThread;
			}
			set
			{
				_errMsgFromBackgroundThread = value;
			}
		}

		public BackgroundThreadAdapter.HandleUpdateDataAfterAsync HandleUpdateDataAfterAsync
		{
			get
			{
				return _handleUpdateDataAfterAsync;
			}
			set
			{
				_handleUpdateDataAfterAsync = value;
			}
		}
		/// <summary>
		/// Get set for bIsLinkManagerOpened flag
		/// </summary>
		public bool IsLinkManagerOpened
		{
			get
			{
				return bIsLinkManagerOpened;
			}
			set
			{
				bIsLinkManagerOpened = value;
			}
		}

		#region Args
		public bool AutoLoadPACSStudy
		{
			get
			{
				//default is true if not found in mArgs
				return mArgs.ContainsKey("AutoLoadPACSStudy") ? bool.Parse(mArgs["AutoLoadPACSStudy"]) : true;
			}
		}

		/// <summary>
		/// Get property for DefaultDataWindowTabName argument value passed to 
		/// ContextAwareForm class.
		/// </summary>
		public string DefaultDataWindowTabName
		{
			get
			{
				return mArgs.ContainsKey("DefaultDataWindowTabName") ? mArgs["DefaultDataWindowTabName"] : string.Empty;
			}
		}

		/// <summary>
		/// Get property for AutoSavePreviousNext value passed to a form class. When having combined
		/// forms, such as scheduling worklist form and procedure room worklist form, where both containing
		/// WorklistControl and a copy of Next/Previous/Save buttons are at left side of the WorklistControl, the 
		/// AutoSavePreviousNext value will be true passed to the form, and this form contains logic to
		/// monitor the button group status and automate to click Save button according to the button group status.
		/// The status of the button group can be enabled, disabled, visible, invisible, 
		/// i.e. when next button is enabled and save button is disabled, it means the current selected row is already rescheduled and now it is a
		/// completed order, the Save button has been disabled, no second save is allowed. 
		/// In this case it will auto click the Next button to move the next selected row on worklist. 
		/// </summary>
		public bool AutoSavePreviousNext
		{
			get
			{
				// A missing key gives false. A present value follows the same bool.Parse rule as
				// AutoLoadPACSStudy.
				return mArgs.ContainsKey("AutoSavePreviousNext") ? bool.Parse(mArgs["AutoSavePreviousNext"]) : false;
			}
		}

		public virtual bool SupportWFRulesOnStudyLoad { get { return true; } }
		public virtual bool SupportWFRulesOnStudySave { get { return true; } }

		public Dictionary<string, string> RisActionParams
		{
			get
			{
				return mArgs;
			}
			set
			{
				mArgs = value;
			}
		}

		#endregion
		/// <summary>
		/// Property to set a form cancellable clsoe or not.
		/// If set true, the form can be closed by pressing X button.
		/// If set false, the form can be closed by pressing X button until it's in the edit mode.
		/// If in the edit mode, the form can only be closed up on Save.
		/// </summary>
		[Browsable(false)]
		public bool CancellableClose
		{
			get
			{
				return mCancellableClose;
			}
			set
			{
				mCancellableClose = value;
			}
		}

		/// <summary>
		/// Gets or sets the boolean value associated with the <see cref="ICloseableDataWindow"/>. This property
		/// allows users to specify close study behavior in the event of SAVE operation. And invokes the
		/// <see cref="CloseData()"/> method. The ReadonlyStudyMethod invokes this method when required to close the
		/// study in the event of a readonly/special access scenario
		/// </summary>
		public bool CloseStudyOnSaveAutomatically
		{
			get { return mCloseStudyOnSaveAutomatically; }
			set { mCloseStudyOnSaveAutomatically = value; }
		}
		public decimal ActiveUser
		{
			get
			{
				//Returns Signature resourceIDKey if signed, logged in user's ResourceIDKey if not signed.
				//This is used for auditing.
				if (aSignatureControl.SignatureResourceIDKey > 0)
				{
					return aSignatureControl.SignatureResourceIDKey;
				}
				else return UserContext.getInstance().resourceID_key;
			}
		}

		/// <summary>
		/// Set this true when the CAF needs to call GetData() when it is loaded for the first time.
		/// </summary>
		[Browsable(true), Category("RIS")]
		public bool GetDataOnLoad
		{
			get
			{
				return mGetDataOnLoad;
			}
			set
			{
				mGetDataOnLoad = value;
			}
		}

		/// <summary>
		/// This is one of two key properties that can be set in design time.
		///		The WebServiceMethod property is a property that binds the 
		///		<see cref="ContextAwareForm">ContextAwareForm</see> to its
		///		data source. The value of the WebServiceMethod property
		///		should exactly match the name of a method exposed by the
		///		<see cref="RISDataStore">RISDataStore</see> web service. These
		///		methods typical have the following profile:<br/>
		///		<example><code>public DataSetContainer GetPatientDataByContext(RISContext aContext);</code></example>
		///	WebServiceMethod must be set each time in design.
		/// </summary>
		[Browsable(true), Category("RIS")]
		public string WebServiceMethod
		{
			get
			{
				return mWebServiceMethod;
			}
			// Setting an empty string is ignored and keeps the previous method name, unlike
			// ContextMember where an empty string clears it. A name RISDataStore does not have
			// throws to the caller. An overloaded name raises AmbiguousMatchException, which is
			// logged and shown, and the value is not stored.
			set
			{
				//check to see if its a valid name
				if (value != "")
				{
					try
					{
						MethodInfo methodInfo = typeof(RISDataStore).GetMethod(value);
						if (methodInfo == null)
						{
							throw new Exception(
								String.Format(
									GUIIntercept.ApplyTranslation("Web method call not found: {0}")
									, value));
						}
						else
						{
							mWebServiceMethod = value;
						}
					}
					catch (AmbiguousMatchException e)
					{
						Logger.Log(100528, "R2UI - ContextAwareForm: WebServiceMethod - Message:" + e.Message);
						Logger.Log(101566, "R2UI - ContextAwareForm: WebServiceMethod - Stack Trace:" + e.StackTrace);
						MessageBoxCS.Show(
							String.Format(
									GUIIntercept.ApplyTranslation("RISDataStore has more than one method called {0}")
									, value), false);
					}

				}

			}
		}
		/// <summary>
		///	This is one of two key properties that can be set in design time. 
		///		This property indicates which RISContext member corresponds to 
		///		<see cref="WebServiceMethod"></see> web service method parameter. 
		///		The class will used reflection to get value of that RISContext 
		///		member and pass that value as the parameter to the  <see cref="WebServiceMethod"></see> web method.
		/// </summary>
		[Browsable(true), Category("RIS")]
		public string ContextMember
		{
			get
			{
				return mContextMember;
			}
			// An empty value clears the member. A name that is not a public RISContext property
			// throws to the caller. An ambiguous one is logged and shown and not stored. Names
			// must match case exactly.
			set
			{
				if (value != "")
				{
					try
					{
						PropertyInfo propertyInfo = typeof(RISContext).GetProperty(value);
						if (propertyInfo == null)
						{
							throw new Exception(
								String.Format(
									GUIIntercept.ApplyTranslation("RISContext property not found: {0}")
									, value));
						}
						else
						{
							mContextMember = value;
						}
					}
					catch (AmbiguousMatchException e)
					{
						Logger.Log(100528, "R2UI - ContextAwareForm: ContextMember - Message:" + e.Message);
						Logger.Log(101566, "R2UI - ContextAwareForm: ContextMember - Stack Trace:" + e.StackTrace);
						MessageBoxCS.Show(
							String.Format(
									GUIIntercept.ApplyTranslation("RISContext has more than one property called {0}"),
									value), false);
					}

				}
				else
				{
					mContextMember = value;
				}
			}
		}

		[Browsable(true), Category("RIS")]
		public bool PopulatePPS
		{
			get
			{
				return mPopulatePPS;
			}
			set
			{
				mPopulatePPS = value;
			}
		}

		/// <summary>
		/// Gets and sets the boolean value to determine if the mContext 
		/// holds a single set of data or store of multiple sets of data.
		/// </summary>
		public LockRowsType StudyLockRowsType
		{
			get
			{
				return mLockRowsType;
			}
			set
			{
				mLockRowsType = value;
			}
		}

		/// <summary>
		/// This property is set by the Orders form and may be set by other forms.
		/// When this is true, the form should not allow any writes to the database,
		/// but should allow other kinds of user interactions (e.g. scanning a barcode).
		/// </summary>
		public bool ViewOnly
		{
			get
			{
				return mViewOnly;
			}
			set
			{
				mViewOnly = value;
			}
		}

		/// <summary>
		/// This property is set by the Orders form and may be set by other forms.
		/// When this is true, the form should not allow any writes to the database,
		/// but should allow other kinds of user interactions (e.g. scanning a barcode).
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return mReadOnly;
			}
			set
			{
				mReadOnly = value;
			}
		}

		/// <summary>
		/// This property is to set the EWC to be readonly for the readonly and special access study flow.
		/// Will be utilized for scenarios that require the user to view the study but not be able to save any
		/// changes
		/// </summary>
		public bool SemiViewOnly
		{
			get
			{
				return mSemiViewOnly;
			}
			set
			{
				mSemiViewOnly = value;
			}
		}

		/// <summary>
		/// Specifies whether a separate lock manager must be set up for peeking, and not
		/// use the singleton peek lock manager for peeking. The LockRowsType.Itself and
		/// LockRowsType.Itself_Not_Set_Form_Lock use the same member of lock manager.
		/// However, because the singleton peek lock manager singleton is shared by all forms, 
		/// if a user navigates to a patient from different forms, a previous attempt to acquire 
		/// peek lock may not have completed, so there could be confusion between different lock
		/// for LockRowsType.Itself and LockRowsType.Itself_Not_Set_Form_Lock.
		/// </summary>
		public bool OwnsDataLock
		{
			get
			{
				return mOwnsDataLock;
			}
			set
			{
				// Only set the flag to true, because once we set the form to true,
				// at some point it has acquired the lock.  It does not matter whether
				// the lock is still in effect, because it could have been uninterruptible
				// lock.  Since mBlnHadAcquiredTheDataLock is used as an indication for
				// whether the lock manager had been used, even if it already had been
				// set off, we'll keep it set to true.
				if (value)
				{
					mBlnHadAcquiredTheDataLock = true;
				}
				mOwnsDataLock = value;
			}
		}

		/// <summary>
		/// Indicates whether the data of this form cannot be saved.
		/// </summary>
		public bool SaveIsImpossible
		{
			get
			{
				return mSaveIsImpossible;
			}
		}

		/// <summary>
		/// Holds the value returned by the web service save call.
		/// </summary>
		public object WebServiceSaveRetVal
		{
			get
			{
				return mWebServiceSaveRetVal;
			}
			set
			{
				mWebServiceSaveRetVal = value;
			}
		}

		/// <summary>
		/// Indicates whether saving does not apply to this form.
		/// </summary>
		public bool SaveIsNA
		{
			get
			{
				return mSaveIsNA;
			}
			set
			{
				mSaveIsNA = value;
			}
		}

		/// <summary>
		/// Determines whether any of the close events will actually cause the data to be
		/// closed.  Currently only the FormClosed event needs to be overridden.  It
		/// specifies whether the GUI closing event wil actually cause the data lock and
		/// cached data to be closed.  This must be set in the browser forms close event
		/// so that closing the form, closes the cached data but does not close the lock.
		/// </summary>
		public bool IgnoreDataLockOnFormClose
		{
			get
			{
				return mIgnoreDataLockOnFormClose;
			}
			set
			{
				mIgnoreDataLockOnFormClose = value;
			}
		}

		/// <summary>
		/// Return the value in this member variable, rather than signalling a fatal error
		/// in the OwnsDataLock property.  This property is used after the OwnsDataLock
		/// property is used typically, because the forms close event would have already
		/// released the OwnsDataLock and mOwnsDataLock values.  This property is used
		/// by sibling browser forms when there is no more forms closing.
		/// </summary>
		public bool HadAcquiredTheDataLock
		{
			get
			{
				return mBlnHadAcquiredTheDataLock;
			}
		}

		#endregion



		#region Constructors

		/// <summary>
		/// This is the default constructor.
		/// </summary>
		public ContextAwareForm()
			: this(false)
		{
		}

		/// <summary>
		/// overloaded constructors to accept an argument to cancel initialization of patient history control
		/// </summary>
		/// <param name="cancelPatientHistoryControl"></param>
		public ContextAwareForm(bool cancelPatientHistoryControl)
		{
			int ticks = Environment.TickCount;
			try
			{
				if (perfLogger.IsDebugEnabled)
				{
					perfLogger.Debug(string.Format("ContextAwareForm ctor started for {0}," + 0, RISName));
				}

				//Set flag to false on CAF contructor.
				IsActionButtonClicked = false;
				Logger.Log(101312, "Loading Started:" + DateTime.Now.TimeOfDay);
				InitializeComponent();

				this.dicOfControlsLayout.Add("CAFUltraDockManager", ultraDockManager1);

				UniqueLayoutManager.SavingLayoutLogger.Debug("cancelPatientHistory set to: " + cancelPatientHistoryControl);
				cancelPatientHistory = cancelPatientHistoryControl;

				// All three docked panes start closed. PaneFromControl gives null when the panel
				// is not hosted by ultraDockManager1, so each pane is checked first.
				if (ultraDockManager1.PaneFromControl(pnlBottomButtons) != null)
				{
					ultraDockManager1.PaneFromControl(pnlBottomButtons).Closed = true;
				}
				if (ultraDockManager1.PaneFromControl(pnlForPatientHistory) != null)
				{
					ultraDockManager1.PaneFromControl(pnlForPatientHistory).Closed = true;
				}
				if (ultraDockManager1.PaneFromControl(pnlPatientIdentification) != null)
				{
					ultraDockManager1.PaneFromControl(pnlPatientIdentification).Closed = true;
				}

				// The panes are closed before this return, so the designer shows them closed too.
				// At design time the saveable and loadable lists stay null, and no events or
				// services are hooked.
				if (DesignTime.Check)
				{
					return;
				}

				mSaveables = new SaveableList();
				mLoadables = new LoadableList();
				EventHelper.RegisterEvent(this, "FormClosed", new FormClosedEventHandler(ContextAwareForm_FormClosed));
				EventHelper.RegisterEvent(this, "Layout", new LayoutEventHandler(ContextAwareForm_Layout));
				EventHelper.RegisterEvent(this, "Disposed", new EventHandler(ContextAwareForm_Disposed));
				EventHelper.RegisterEvent(this, "OnContextChanged", new ContextChanged(ContextAwareForm_OnContextChanged));
                
                // Removing before adding means this form's handler is attached to the shared
                // notification at most once.
                RisServices.Client.RSNotifications.OverrideStudyLocksNotification -= new RisServices.Client.OverrideStudyLocksHandler(RSNotifications_OverrideStudyLocksNotification);
                RisServices.Client.RSNotifications.OverrideStudyLocksNotification += new RisServices.Client.OverrideStudyLocksHandler(RSNotifications_OverrideStudyLocksNotification);
                AllowAsyncSave = ((SystemConfiguration)GUIConfiguration.getInstance()).IsAsyncSaveEnabled;
				//Init Quadru'tude Control
				aSignatureControl = new SignatureControl(RISName);
				StatNextWorklistHelper = new StatNextWorklistHelper()
				{
					ParentForm = this
				};
				if (ultraDockManager1.PaneFromControl(this.pnlBottomButtons) != null)
				{
					// For the bottom buttons the whole dock area pane is closed, not only the pane
					// itself.
					ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane.Closed = true;		
				}
				EventHelper.RegisterEvent(ultraDockManager1, "BeforeDockChange", new BeforeDockChangeEventHandler(validationBeforeTheDockChange));
				LoadPatientHistoryControl();
                InitSchedulingSettingsState(null);
			}
			finally
			{
				int ticks2 = Environment.TickCount;
				if (perfLogger.IsDebugEnabled)
				{
                    // The difference between two TickCount readings stays correct across the
                    // counter's wrap, because int subtraction is unchecked by default.
                    perfLogger.Debug(string.Format("ContextAwareForm ctor ended for {0},  {1}, ContextAwareForm ctor ended for {2}  with elapsed time (ms) = {3}", RISName, ticks2 - ticks, RISName, ticks2 - ticks));
				}
			}
		}
		#endregion

		#region handling of browse forms name change
		/// <summary>
		/// Action taken when the context changes
		/// </summary>
		/// <param name="aContext">The first context that became the old context</param>
		private void ContextAwareForm_OnContextChanged(RISContext aContext)
		{
			// Resetting this lets scanned order documents pop up again for the new context.
			scannedOrderDocPopped = false;
			ScanningContextHandler.CloseAllScanDocForms();

			//Peek Next and Save Signature
			if (((SystemConfiguration)GUIConfiguration.getInstance()).IsPeekNextEnabled)
			{
				/*
				 * Don't peek next worklist forms.  This may occur every time we signing the
				 * study, because SetFormsContext (belonging to the worklist) will be called. 
				 * Do not peek next if the form name is:
				 * 
				 * - AppointmentsSchedulingForm, PatientProcedureRoomsWorklist, ExamProcedureTech
				 *   (these are the only ones that use the peek next)
				 * 
				 */
			if(NextHelper.ListOfSubscribingForms.Contains(Name))
                {
                    // PeekNext runs on its own thread and is never joined, so each context change
                    // on a subscribing form starts another peek. Only forms whose Name is listed
                    // in NextHelper.ListOfSubscribingForms peek at all.
                    Thread lThread = new Thread(new ThreadStart(PeekNext));
                    lThread.Start();
                }
			}
		}
		#endregion

		#region Data Clearing
		/// <summary>
		/// This method is used to clear the screen of all data windows and
		/// so forth.  It will be called in two contexts,
		///		1) When Next/Previous is pressed, we load the previous/next
		///		data, so we must clear the screen of any values
		///		2) When no next/previous data is available, we load no data
		///		which means clear the screen.
		/// </summary>
		internal void ClearDWControls()
		{
			// Only loadables that are ContextAwareDWContainer get cleared; other loadables keep
			// their values.
			foreach (ILoadable aLoadable in mLoadables)
			{
				//For each loadable that derives from ContextAwareContainer we should clear
				//the container.
				ContextAwareDWContainer cafDwContainer = aLoadable as ContextAwareDWContainer;
				if (cafDwContainer != null)
				{
					cafDwContainer.ClearDWControls();
				}
			}
		}
		/// <summary>
		/// update patient history control tab to the right study name
		/// </summary>
		/// <param name="aString"></param>
		public void updatePatientHistoryTitle(string aString)
		{
			// The pane is null when the patient history panel is not hosted by the dock manager,
			// and the title is then left alone.
			if (ultraDockManager1.PaneFromControl(this.pnlForPatientHistory) != null)
			{
				ultraDockManager1.PaneFromControl(this.pnlForPatientHistory).Text = aString;
			}
		}
		#endregion

		#region elements used for authorization

		/// <summary>
		/// returns the authlevel of the current user for a specific control
		/// </summary>
		/// <param name="ctr"></param>
		/// <returns></returns>
		public AuthLevelEnum IsButtonAccessable(Control ctr)
		{
			string control_string = CmHelper.GetAuthItemString(ctr);
			// A control with no authorization item string gets full access.
			if (control_string.Length == 0)
				return AuthLevelEnum.FULL;

			return AuthorizationManager.GetAuthLevelCurrentUser(control_string);
		}

        /// <summary>
        /// returns true if the currently user can see the control
        /// </summary>
        /// <param name="ctr"></param>
        /// <returns></returns>
        public bool IsButtonVisible(Control ctr)
        {
            bool control_visible = false;
            // Any level other than INVISIBLE counts as visible.
            if (IsButtonAccessable(ctr) != AuthLevelEnum.INVISIBLE)
                control_visible = true;

            return control_visible;
        }
		#endregion
		
		#region CAF Lifecycle
		/// <summary>
		/// This method is triggered when the ContextAwareForm_Disposed event
		/// is raised.
		/// </summary>
		/// <param name="sender">This will be the reference to the object that
		/// initiated this chain of events.</param>
		/// <param name="e">This contains the Disposed event args, which in
		/// this case have no additional info.</param>
		private void ContextAwareForm_Disposed(object sender, EventArgs e)
		{
            // Removing by this form's own GUID clears only this form's entry.
            DocumentTogetherHelper.RemoveDSC(sCAFguid);
            Logger.Log(101315);
			EventHelper.UnRegisterAllEvents(this);
		}

		/// <summary>
		/// Registers the form with the AuthorizationManager after the form has been shown
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ContextAwareForm_Layout(object sender, LayoutEventArgs e)
		{
			int tstart = Environment.TickCount;
			try
			{
				if (perfLogger.IsDebugEnabled)
				{
					perfLogger.Debug(string.Format("ContextAwareForm_Layout started for {0}," + 0, RISName));
				}
				Logger.Log(101317);
				Form f = sender as Form;
				if (f != null && f.Visible)
				{
					// Layout fires many times. Unhooking on the first visible layout makes the
					// form register with the AuthorizationManager only once. Layouts while the
					// form is hidden leave the handler in place, so registration waits until it is
					// shown.
					EventHelper.UnRegisterEvent(this, "Layout", new LayoutEventHandler(ContextAwareForm_Layout));
					if (SigningEnabled())
					{
						// With signing enabled, the registration carries the signature person key
						// as well as the form.
						AuthorizationManager.Register(f, this.aSignatureControl.SignaturePersonKey);
					}
					else
					{
						AuthorizationManager.Register(f);
					}
				}
			}
			finally
			{
				int tend = Environment.TickCount;
                if (perfLogger.IsDebugEnabled)
                {
                    perfLogger.Debug(string.Format("ContextAwareForm_Layout ended for {0}, {1}, ContextAwareForm_Layout ended for {2} with elapsed time (ms) = {3}", RISName, tend - tstart, RISName, tend - tstart));
                }
            }
		}

		//All knowledge about closing out forms and disposing resources is captured in the
		//ContextAwareForm and this code will be called in all cases when the form is going
		//to be closed.
		private void ContextAwareForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			int tstart = Environment.TickCount;
			try
			{
				if (perfLogger.IsInfoEnabled) perfLogger.InfoFormat("Form Closed started for {0},0", RISName);
				Logger.Log(101316);
                // CloseData runs before the event fields are released, so anything it raises still
                // reaches subscribers.
                CloseData();
				DWHelpers.ControlHelper.DisposeEvent(BeforeContextChanged);
				DWHelpers.ControlHelper.DisposeEvent(AfterContextChanged);
				DWHelpers.ControlHelper.DisposeEvent(OnDataRetrieved);
				DWHelpers.ControlHelper.DisposeEvent(OnDataClosing);
				DWHelpers.ControlHelper.DisposeEvent(OnDataClosed);
				//If there were subscribers to OnContextChanged, unsubscribe from them so that the delegates will get released
				if (OnContextChanged != null && OnContextChanged.GetInvocationList() != null)
				{
					// GetInvocationList returns a snapshot array, so removing each delegate inside
					// the loop does not disturb the iteration; afterwards OnContextChanged is
					// null.
					foreach (ContextChanged invocation in OnContextChanged.GetInvocationList())
					{
						OnContextChanged -= invocation;
					}
				}
				EventHelper.UnRegisterAllEvents(this);

				// The worklist reference may already be null, because the worklist's FormClosing
				// clears it.
				if (WorklistForm != null)
				{
					GuiHelper.RemoveLoadingScreen(WorklistForm);
					WorklistForm.Refresh();
				}
				#region Call To Dictionary
				UI.Flags.FlagCreator.getInstance().ClearLastWorkListGrid();
				#endregion
			}
			finally
			{
				int tend = Environment.TickCount;
				if (perfLogger.IsInfoEnabled) perfLogger.InfoFormat("Form Closed ended for {0},{1}", RISName, tend - tstart);
			}
		}
		#endregion
		public BaseWorkListForm WorklistForm
		{
			get { return mBaseWorklistForm; }
		}
		/// <summary>
		/// Designed to provide a context that is not set until after the Constructor, off the creating task is complete.
		/// This allows us to finalize any creation tasks that depend on the WindowRelationships that are defined in the
		/// XML.
		/// </summary>
		public override void Initialize()
		{
			Logger.Log(100042, this.Name);
			// The worklist is taken from whichever tab is active when this form initializes. When
			// that tab is another context aware form, this form takes over that form's worklist,
			// so a chain of forms opened from each other shares one worklist.
			RISForm lform = RISShellView.getInstance().getActiveTabPage();
			if (lform != null)
			{
				if (lform is BaseWorkListForm)
				{
					mBaseWorklistForm = lform as BaseWorkListForm;
				}
				else if (lform is ContextAwareForm)
				{
					mBaseWorklistForm = (lform as ContextAwareForm).WorklistForm;
				}
				if (mBaseWorklistForm != null)
				{
					// Hooking the worklist's FormClosing lets this form drop its reference when
					// the worklist closes.
					EventHelper.RegisterEvent(
					   mBaseWorklistForm,
					   "FormClosing",
					   new FormClosingEventHandler(mBaseWorklistForm_FormClosing)
					);
				}
			}
			//Have the LoadableList find all of the loadables in the control hirearchy
			//Need to make sure the form is not disposing
			if (!this.IsDisposed)
			{
				// Loadables are collected only while the form is not disposed, after the worklist
				// link has been set up.
				mLoadables.findLoadables(this);
			}

			// An IDesignerHost service exists only inside a designer, so the WebServiceMethod
			// requirement applies at run time only, and only when GetDataOnLoad is true.
			if (this.GetService(typeof(IDesignerHost)) == null)
			{
				if (((WebServiceMethod == null) || (WebServiceMethod == "")) && mGetDataOnLoad)
				{
					throw new Exception(GUIIntercept.ApplyTranslation("A context aware form needs a WebServiceMethod from which to load its data"));
				}
			}

			if (!DesignTime.Check)
			{
				if (!this.IsDisposed)
				{
					mSaveables.findSaveables(this);
					// Every saveable change is funnelled through Saveable_DataChanged, which
					// raises DataChanged and marks the form as changed.
					EventHelper.RegisterEvent(mSaveables, "OnDataChanged", new EventHandler(Saveable_DataChanged));
				}
			}
		}
		//This is if a worklist used be loaded into this browser, and we should clear
		//that reference.  It can currently mean one of two things:
		//		1) The user navigated away from the worklist using History
		//		2) The user closed the browser form and all subsequent browser forms
		private void mBaseWorklistForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			Logger.Log(101322);
			// Unhooking before dropping the reference stops the closing worklist from keeping this
			// form alive through the delegate.
			EventHelper.UnRegisterEvent(mBaseWorklistForm, "FormClosing", new FormClosingEventHandler(mBaseWorklistForm_FormClosing));
			mBaseWorklistForm = null;
		}

		/// <summary>
		/// Activates the CAF and starts LoadData call.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ContextAwareForm_Load(object sender, EventArgs e)
		{
			loadCAF();
		}

		public void loadCAF()
		{
			if (!DesignTime.Check)
			{
				Velneto.LandeTor.Lib.PerformanceLogger.BeginLoggingMainThread(this);
			}

			this.BackColor = ColourManager.getInstance().BackColour;

			// A failure while placing the buttons beside patient history is logged and swallowed,
			// so the form still loads.
			if (!cancelPatientHistory)
			{
				try
				{
					UniqueLayoutManager.SavingLayoutLogger.Debug("Call AdjustButtonsLocationForPH method");
					AdjustButtonsLocationForPH();
					UniqueLayoutManager.SavingLayoutLogger.Debug("AdjustButtonsLocationForPH method done");
				}
				catch (Exception ex)
				{
					Logger.Log(125468, ex.ToString());
				}
			}
			if (!DesignTime.Check)
			{
				// UserContext is a single shared instance, so every load resets the modality
				// schedule group key to the user's default for the whole application.
				UserContext.getInstance().ModalityScheduleGroupKey = UserContext.getInstance().DefaultModalityScheduleGroupKey;
			}
		}

		#region ISaveable Implementation
		public virtual bool MatchesRISShellRequest(object aCompareCriteria, RISContext aContext)
		{
			Logger.Log(101321);
			// Only tab pages are supposed to be opened in the DockableWindows now.
			// And only data based forms are supposed to be passed a context and
			// be loaded as tab pages.
			PropertyInfo risPropertyInfo = null;
			bool contextMemberAndEqual = true;
			// With no context member the member check passes, and the result depends only on the
			// base match.
			if (mContextMember != "")
			{
				risPropertyInfo = typeof(RISContext).GetProperty(mContextMember);
			}
			if (risPropertyInfo != null)
			{
				// Once a member resolves, a null context never matches.
				contextMemberAndEqual = false;
				if (aContext != null)
				{

					object currentContext = risPropertyInfo.GetValue(this.mContext, null);
					object newContext = risPropertyInfo.GetValue(aContext, null);
					// The configured property is read from both contexts and compared with Equals,
					// so boxed keys compare by value.
					contextMemberAndEqual = currentContext.Equals(newContext);
				}
			}
			// This uses & rather than &&, so the base comparison always runs, even when the member
			// check has already failed.
			return base.MatchesRISShellRequest(aCompareCriteria) & contextMemberAndEqual;
		}
		public virtual bool MatchesRISShellRequest(object aCompareCriteria, List<RISContext> aContexts)
		{
			Logger.Log(101321);
			// Only tab pages are supposed to be opened in the DockableWindows now.
			// And only data based forms are supposed to be passed a context and
			// be loaded as tab pages.
			PropertyInfo risPropertyInfo = null;
			bool contextMemberAndEqual = true;
			if (mContextMember != "")
			{
				risPropertyInfo = typeof(RISContext).GetProperty(mContextMember);
			}
			if (risPropertyInfo != null)
			{
				contextMemberAndEqual = false;
				if (aContexts != null)
				{
					List<object> newContextPPSkeys = new List<object>();
					foreach (RISContext newContext in aContexts)
					{
						newContextPPSkeys.Add(risPropertyInfo.GetValue(newContext, null));
					}
					List<object> currentContextPPSkeys = new List<object>();
					foreach (RISContext currentContext in mContexts)
					{
						currentContextPPSkeys.Add(risPropertyInfo.GetValue(currentContext, null));
					}
					// Counts must match and every new key must appear among the current keys, and
					// order is ignored: {5,7} against {7,5} matches, {5,7} against {5,9} does not.
					// Except compares as a set, so repeats are not weighed: new {5,5} against
					// current {5,7} matches because both hold two keys and 5 is present.
					contextMemberAndEqual = currentContextPPSkeys.Count() == newContextPPSkeys.Count() &&
				   !newContextPPSkeys.Except(currentContextPPSkeys).Any();
				}
			}
			return base.MatchesRISShellRequest(aCompareCriteria) & contextMemberAndEqual;
		}
		#endregion

		/// <summary>
		/// Called when one or more saveables report it's data has been changed.
		/// </summary>
		/// <param name="sender">The instrumented saveable that is the source of the event</param>
		/// <param name="e">Empty event args</param>
		void Saveable_DataChanged(object sender, EventArgs e)
		{
			//Forward the event to subscribers
			if (DataChanged != null)
			{
				// Subscribers receive this form as sender and null args, not the saveable that
				// changed. mHasChanges is set even when nobody listens.
				DataChanged(this, null);
			}
			//Trap the notification
			mHasChanges = true;
		}
	}
}
