using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Shortcuts;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common.ContextSensitiveHelp;
using Velneto.LandeTor.r2Common.Utils;
using Infragistics.Win.Misc;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
	/// <summary>
	/// This is a LandeTor base form.  Every form in LandeTor should descend from this.
	/// It provides many helpful events and methods for implementors.
	/// </summary>
	public class RISForm : Form
	{
		public RISForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// initialize our layout dictionary
			this.dicOfControlsLayout = new Dictionary<string, object>();
			// Publish a static event to announce that this form was created by the Factory
			if (RISFormCreated != null)
			{
				// Raised from the base constructor, before the handlers below are registered and
				// before RISName is assigned. Subscribers therefore still see "NoNameSpecified",
				// and the derived constructor body has not run yet.
				RISFormCreated(this,null);
			}
			//Register ourselves for the actvate event
			EventHelper.RegisterEvent(this, "Activated", new EventHandler(aForm_Activated));
			EventHelper.RegisterEvent(this, "FormClosing", new FormClosingEventHandler(RISForm_FormClosing));
			EventHelper.RegisterEvent(this, "FormClosed", new FormClosedEventHandler(aForm_FormClosed));
			EventHelper.RegisterEvent(this, "Load", new System.EventHandler(RISForm_Load));
			EventHelper.RegisterEvent(this, "Deactivate", new System.EventHandler(RISForm_Deactivate));
			//Capture the name of this panel for posting with events we raise
			Type formType = this.GetType();
			// GetField with no binding flags finds only public fields. GetValue(null) works only
			// for a static field or const, and the value must not be null, otherwise the
			// constructor throws.
			FieldInfo aField = formType.GetField("FactoryIdentifier");
			//If we find that one of our implementors has defined a FactoryIdentifier string, use it to name
			//this panel.  Otherwise, we'll fall back on the class name.
			if (aField != null)
			{
				RISName = aField.GetValue(null).ToString();
			}
			else
			{
				RISName = formType.Name;
			}
			// attach to Disposed event for general event handler cleanup
			this.Disposed += new EventHandler(RISForm_Disposed);
			// User preferences are not read in the designer. There rightToLeft stays false, so
			// MirrorSubContainers is never called.
			if (DesignTime.Check == false)
			{
				rightToLeft = UserPreferenceContainer.getInstance().RightToLeftSetting;
				if (rightToLeft == true)
				{
					this.RightToLeft = RightToLeft.Yes;
					// RightToLeftLayout only mirrors the form when RightToLeft is Yes, so both are
					// set together.
					this.RightToLeftLayout = true;
				}
			}

		}

		protected bool AllowClose
		{
			get
			{
				// mBlnNeverClose overrides mAllowClose, so setting AllowClose has no effect while
				// it is true.
				if (mBlnNeverClose)
				{
					return false;
				}
				else
					return mAllowClose;
			}
			set
			{
				mAllowClose = value;
			}
		}

        public string NavBarTag
        {
            get
            {
                return mNavBarTag;
            }
            set
            {
                mNavBarTag = value;
            }
        }

		/// <summary>
		///This static event fires, notifying subscribers that a new RISForm has been created.
		/// </summary>
		public static event RISFormEvent RISFormCreated;
		/// <summary>
		/// This static event fires, notifying subscribers that a RISForm has been loaded.
		/// </summary>
		public static event RISFormEvent RISFormLoaded;
		/// <summary>
		/// This static event fires, notifying subscribers that a RISForm has been set up to layout.
		/// </summary>
		public static event RISFormEvent RISFormSetLayout;
		/// <summary>
		/// This static event fires, notifying subscribers that a RISForm has been activated, or made visible.
		/// </summary>
		public static event RISFormEvent RISFormActivated;
		/// <summary>
		///  This static event fires, notifying subscribers that a RISForm has been deactivated
		/// </summary>
		public static event RISFormEvent RISFormDeactivated;
		/// <summary>
		/// This static event fires, notifying subscribers that a RISForm is about to close.
		/// It is cancellable.
		/// </summary>
		public static event RISFormCancellableEvent RISFormClosing;
		/// <summary>
		/// This static event fires, notifying subscribers that a RISForm has been closed.
		/// </summary>
		public static event RISFormEvent RISFormClosed;

		public string mLayoutName = string.Empty;
		// Added for UniqueLayout: used to hold the layout information of the controls
		// inside the current form.
		public Dictionary<string, object> dicOfControlsLayout = null;
		// Added for UniqueLayout manager: so that we won't load layout multi-times under RISForm_Shown event.
		protected bool mLoadLayoutInitialized = false;

        private bool mBusy = false;

		private bool mIsWordRequired = false;

        /// <summary>
        /// Property for WordRequired
        /// </summary>
        [Browsable(true)]
        public bool IsWordRequired
        {
            get
            {
                return mIsWordRequired;
            }
            set
            {
                mIsWordRequired = value;
            }
        }

		private bool mIsDictationRequired = false;

        /// <summary>
        /// Property to Determine if Dictation is Required
        /// </summary>
        [Browsable(true)]
        public bool IsDictationRequired
        {
            get
            {
                return mIsDictationRequired;
            }
            set
            {
                mIsDictationRequired = value;
            }
        }

		private bool mLoadPatientHistory = true;

        /// <summary>
        /// Property to Determine if History Data is Required
        /// </summary>
        [Browsable(true)]
        public bool LoadPatientHistory
        {
            get
            {
                return mLoadPatientHistory;
            }
            set
            {
                mLoadPatientHistory = value;
            }
        }

		private String mName = "NoNameSpecified";

		private String mTypeName = "";

		/// <summary>
		/// hook for blocking a window from closing
		/// </summary>
		protected bool mAllowClose = true;

		/// <summary>
		/// hook for blocking a window from EVER CLOSING
		/// </summary>
		protected bool mBlnNeverClose = false;

		// for shortcuts
		private List<Control> _controlsWithShortcutKeys;
		public RISFormExtender risFormExtender1;

        public bool mEnableUndoLayout = false;

        public bool mShowNavBar = true;

        private String mNavBarTag = string.Empty;

		private bool rightToLeft = false;

		public List<Control> ControlsWithShortCutKeys
		{
			get { return _controlsWithShortcutKeys; }
			set { _controlsWithShortcutKeys = value; }
		}

		#region System.Windows.Forms.Form Overrides

		/// <summary>
		/// Installed to the OnFormClosing event.  Here, we potentionally stop this form from closing, based
		/// on its responses to the RISFormClosing event
		/// </summary>
		/// <param name="e">Event Args </param>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// When the shell is already shutting down, this returns before base.OnFormClosing, so
			// no FormClosing subscriber runs, nothing is cancelled, and AfterFormClosing is not
			// raised.
			if ((this as Velneto.LandeTor.UI.Views.RISShellView)?.IsClosing == true) return;
			// Check if the RIS can close - if it can't, prevent it closing.
			bool RISClosingSafe = Velneto.LandeTor.UI.Utils.RisPacsCommunicationHelper.Instance.CanCloseRis();

			// While imaging-system communication is unsafe, the shell is always kept open. Other
			// forms are held open only when the MDI parent closes them and configuration disallows
			// it; a user closing a single child is not blocked here.
			if (!RISClosingSafe)
			{
				if (this == Velneto.LandeTor.UI.Views.RISShellView.getInstance())
				{
					e.Cancel = true;
				}
				else
				{
					if (e.CloseReason == CloseReason.MdiFormClosing)
					{
						if (!GUIConfiguration.getInstance().VueReportingMdiFormClosingAllowed)
						{
							e.Cancel = true;
						}
					}
				}
			}
            
			// If it's still possible to exit, signal via Event that we're down.
			if (!e.Cancel)
			{
				// base.OnFormClosing raises FormClosing, which reaches RISForm_FormClosing and the
				// static RISFormClosing subscribers. Any of them may set e.Cancel, so the flag is
				// read again before AfterFormClosing fires.
				base.OnFormClosing(e);
				if (e.Cancel == false)
				{
					if (this.AfterFormClosing != null)
					{
						this.AfterFormClosing(this, null);
					}
				}
			}
		}

		public event EventHandler AfterFormClosing;

		#endregion

		/// <summary>
		/// Published from RISForm_FormClosing, subscribers to this event are evented that this
		/// RISForm is about to close.
		/// </summary>
		/// <param name="sender">Sender, typically this form</param>
		/// <param name="e">CancelEventArgs</param>
		private void RISForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (RISFormClosing != null)
			{
				RISFormClosing(this, e);
			}
			// do not save layout for RISShellView.
			if (!(sender is RISShellView))
			{
				// SaveLayout runs even if a RISFormClosing subscriber above has set Cancel.
				Velneto.LandeTor.UI.Main_Components.UniqueLayout.UniqueLayoutManager.getInstance().SaveLayout(this);
			}
		}

		/// <summary>
		/// This event is published to subscribers that this Form has been deactivated
		/// </summary>
		/// <param name="sender">This Form</param>
		/// <param name="e">EventArgs</param>
		private void RISForm_Deactivate(object sender, EventArgs e)
		{
			if (RISFormDeactivated != null)
				RISFormDeactivated(this, null);
		}

		/// <summary>
		/// This is where to configure unique layout for each RISForm
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void RISForm_SetUniqueLayout(object sender, EventArgs e)
		{
			if (RISFormSetLayout != null)
				RISFormSetLayout(this, null);
		}

		/// <summary>
		/// This method is invoked by the Load event, and in turn fires the static RISFormLoaded event of class RISForm.
		/// RISForm handles its own loading ops and by calling Display() -> DoDisplay()
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RISForm_Load(object sender, EventArgs e)
		{
			if (RISFormLoaded != null)
			{
				RISFormLoaded(this, null);
			}
			if (DesignTime.Check == false)
			{
				// Needs both the global setting and the form's own opt-in on risFormExtender1.
				// Each child then still needs its own opt-in below.
				if (GUIConfiguration.getInstance().ApplyUserGroupStyleToRisForms && risFormExtender1.GetUseGroupStyle(this))
				{
					ApplyUserGroupStyle(this);
				}
				// Replaces the BackColor set in InitializeComponent whenever the form loads
				// outside the designer.
				this.BackColor = ColourManager.getInstance().BackColour;
			}
		}

        public void ApplyUserGroupStyle(Control ctrParent)
        {
            ArrayList listControls = ControlHelper.GetControlsWithoutDW(ctrParent);
            foreach (Control control in listControls)
            {
                if (control is Button || control is UltraButton)
                {
                    // ForeColor is ambient, so reading it returns the inherited colour. Assigning
                    // it back pins that colour on the button. This must come before the loop
                    // below, which recolours GroupBoxes whose colour would otherwise flow down to
                    // unpinned buttons inside them.
                    control.ForeColor = control.ForeColor;
                }
            }
            foreach (Control control in listControls)
            {
                // Only Label, CheckBox, RadioButton, DataMappedLabel and GroupBox are recoloured.
                // Other opted-in control types are left unchanged.
                if (risFormExtender1.GetUseGroupStyle(control))
                {
                    if (control is Label || control is CheckBox || control is RadioButton)
                    {
                        control.ForeColor = StyleManager.SE_Label_ForeColor;
                    }
                    else if (control is Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.DataMappedLabel)
                    {
                        control.ForeColor = StyleManager.SE_DataMappedLabel_ForeColor;
                    }
                    else if (control is GroupBox)
                    {
                        control.ForeColor = StyleManager.SE_Label_ForeColor;
                    }
                }
            }
        }
		private void RISForm_Disposed(object sender, EventArgs e)
		{
			ControlHelper.DisposeEvent(OnBusy);
			ControlHelper.DisposeEvent(OnReady);
		}
		#region RISForm event handlers

		/// <summary>
		/// This event handler is attached to the Activated event of this class.  When the Form "activates",
		/// this method raised the static RISFormActivated event of class RISForm.
		/// </summary>
		/// <param name="sender">This Form</param>
		/// <param name="e">EventArgs</param>
		private void aForm_Activated(object sender, EventArgs e)
		{
			// The shell itself is not reported, logged or given a shortcut list on activation.
			if (this != RISShellView.getInstance())
			{
				// Pushed on every activation, so the shell tab's close state follows AllowClose of
				// whichever form is currently active.
				RISShellView.getInstance().allowTabPageToClose(AllowClose);

				Logger.Log(100040, this.mName);
				if (RISFormActivated != null)
					RISFormActivated(this, null);

				// The list is built only on the first activation. Shortcut controls added later
				// are missed unless ControlsWithShortCutKeys is set back to null.
				buildControlsWithShortcutKeysList();
				RISShellView.getInstance().EnableUndoOption(this.mEnableUndoLayout);
			}
		}
		public void buildControlsWithShortcutKeysList()
		{
			if (ControlsWithShortCutKeys == null)
			{
				ControlsWithShortCutKeys = new List<Control>();
				foreach (Control ctr in Controls)
				{
					addCtrAndChildControlsToControlsWithShortcutKeys(ctr);
				}
			}
		}

		/// <summary>
		/// Post-order: children are added before their parent. The form itself is never added,
		/// because the walk starts from its Controls.
		/// </summary>
		private void addCtrAndChildControlsToControlsWithShortcutKeys(Control ctr)
		{
			foreach (Control child in ctr.Controls)
			{
				addCtrAndChildControlsToControlsWithShortcutKeys(child);
			}
			if (ctr is IShortcutsProvider)
			{
				ControlsWithShortCutKeys.Add(ctr);
			}
		}

		/// <summary>
		/// This event handler is attached to the FormClosed event.  It raises the static RISFormClosed event of class RISForm.
		/// </summary>
		/// <param name="sender">The Form whose FormClosed event was raised</param>
		/// <param name="e">EventArgs</param>
		private void aForm_FormClosed(object sender, EventArgs e)
		{
			// Detached on close, so a closed form no longer drives the shell's tab state or raises
			// RISFormActivated.
			this.Activated -= new EventHandler(aForm_Activated);
			this.FormClosed -= new FormClosedEventHandler(aForm_FormClosed);

			Logger.Log(100041, this.mName);
			if (RISFormClosed != null)
				RISFormClosed(this, null);
		}
		#endregion Event handler implementation

		#region Base class methods
		/// <summary>
		/// This method is to be overridden by implementors with Initialization rules.
		/// E.g. filling a combo box with Enumerated Values, etc.
		/// </summary>
		public virtual void Initialize() { }
        /// <summary>
        /// This method is to be overridden by implementors with Initialization rules.
        /// similar to the other Initialize() and additionally takes a Dictionary of "key", "value" that can be used by
        /// the extending implementation.
        /// E.g. filling a combo box with Enumerated Values, etc.
        /// </summary>

        public virtual void Initialize(Dictionary<String, String> aDict)
        {
            // The base version ignores the dictionary and calls the parameterless Initialize, but
            // only on a form that is not disposed.
            if (!this.IsDisposed)
            {
                Initialize();
            }
        }

		/// <summary>
		/// A method for evaluating whether a RISForm should be builded, based on a construction request
		/// from a RISShell object, or a map in a layout.  This is done so that Forms can be configured
		/// statically in layouts, or programmatically done at runtime.
		/// </summary>
		/// <param name="aCompareCriteria">What to potentially match upon (likely an Enum)</param>
		/// <returns>True, if this Form matches the request, false otherwise</returns>
		public virtual bool MatchesRISShellRequest(object aCompareCriteria) {
			// Matches on text, so an enum criterion matches when its member name equals RISName. A
			// null criterion throws.
			Boolean blnMatches = (this.RISName == aCompareCriteria.ToString());
			return blnMatches;
		}

		/// <summary>
		/// Represents a LANDETOR component's type, as defined by an enum.  An implementor should mark their
		/// form with a FactoryIdentifier.
		/// </summary>
		[Browsable(false)]
		public String RISName
		{
			get { return mName; }
			set { mName = value; }
		}

		/// <summary>
		/// Brings up a modeless form, via Form.Show().
		/// </summary>
		public virtual void Display()
		{
			if (this.InvokeRequired)
			{
				// Off the UI thread this only queues DoDisplay and returns before the form is
				// shown.
				this.BeginInvoke(new EventHandler(DoDisplay));
			}
            else
                   DoDisplay(this,null);
		}

		/// <summary>
		/// Called by the DisplayModal/Display method above.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public virtual void DoDisplay(object sender, EventArgs e)
		{
			base.Show();
		}

        /// <summary>
        /// This event can be used to obtain notification that the form is busy processing a background request
        /// and a lock needs to be placed on the user interface during this operation
        /// </summary>
		public event System.EventHandler OnBusy;

		/// <summary>
		/// This event can be used to notify the form that a previous processing request was completed (for
		/// instance a background processing request) and the lock on the user interface can be removed 
		/// </summary>
		public event System.EventHandler OnReady;

		/// <summary>
		/// Fires the OnBusy event.  This form will lock down in response.
		/// </summary>
		public virtual void fireOnBusy()
		{
			// Busy state and the wait cursor are set before subscribers run. A throwing subscriber
			// is logged and swallowed, and any subscribers after it in the invocation list are
			// skipped.
			this.mBusy = true;
			this.Cursor = Cursors.WaitCursor;
			if (OnBusy != null)
			{
				try
				{
					OnBusy(this, null);
				}
				catch (Exception exp)
				{
					Logger.Log(100528, "R2UI - RISForm: fireOnBusy - Message:" + exp.Message);
					Logger.Log(101566, "R2UI - RISForm: fireOnBusy - Stack Trace:" + exp.StackTrace);
				}
			}
		}

		/// <summary>
		/// Fires the OnReady event.  This form should revert back to working behavior.
		/// </summary>
		public virtual void fireOnReady()
		{
			if (OnReady != null)
			{
				try
				{
					OnReady(this, null);
				}
				catch (Exception exp)
				{
					Logger.Log(100528, "R2UI - RISContext: DSC - Message:" + exp.Message);
					Logger.Log(101566, "R2UI - RISContext: DSC - Stack Trace:" + exp.StackTrace);
				}
			}
			// Reset after the handlers, and also when one of them throws, since that exception is
			// caught above.
			this.Cursor = Cursors.Default;
			this.mBusy = false;
		}

		#endregion Base class methods

		private void RISForm_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is set in InitializeComponent, so the form sees F1 before the focused
			// control. Forms that are not top level, such as MDI children, are ignored here.
			if (e.KeyCode == Keys.F1 && this.TopLevel)
			{
				Velneto.LandeTor.r2Common.ContextSensitiveHelp.ContextHelp aHelp = new Velneto.LandeTor.r2Common.ContextSensitiveHelp.ContextHelp();
				aHelp.getHelpForActiveControl(this.ActiveControl);

			}
		}

		// Added for UniqueLayout: Trigger the UniqueLayout Model to load personalized layout
		private void RISForm_Shown(object sender, EventArgs e)
		{
			// Protected, so a derived form can set this to true beforehand to skip loading a saved
			// layout. It also keeps a repeated Shown from reloading it.
			if (!this.mLoadLayoutInitialized)
			{
				// the layout information will be loaded via sending a msg to Main Thread.
				if (this.InvokeRequired)
				{
					// Set the Layout to the Main UI thread.
					this.BeginInvoke(new EventHandler(RISForm_Shown), new object[] { sender, e });
				}
				else
				{
					Velneto.LandeTor.UI.Main_Components.UniqueLayout.UniqueLayoutManager.getInstance().LoadLayout(this);
					this.mLoadLayoutInitialized = true;
				}
			}
		}

        private void RISForm_Load_1(object sender, EventArgs e)
        {
            // rightToLeft is read only once in the constructor, so changing the user preference
            // affects forms created afterwards, not open ones.
            if (rightToLeft == true)
            {
                MirrorSubContainers();
            }
        }

		protected void MirrorSubContainers()
		{
			ArrayList listControls = ControlHelper.GetControlsByType(this, typeof(Panel), typeof(INotMirrorable));
			listControls.AddRange(ControlHelper.GetControlsByType(this, typeof(GroupBox), typeof(INotMirrorable)));
			listControls.AddRange(ControlHelper.GetControlsByType(this, typeof(Infragistics.Win.Misc.UltraGroupBox), typeof(INotMirrorable)));
			listControls.AddRange(ControlHelper.GetControlsByType(this, typeof(TabPage), typeof(INotMirrorable)));
			MirrorHelper.MirrorContainerList(listControls);
		}


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RISForm));
            this.risFormExtender1 = new Base.RISFormExtender();
            this.SuspendLayout();
            // 
            // RISForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(222)))), ((int)(((byte)(238)))));
            this.ClientSize = new Size(292, 266);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.KeyPreview = true;
            this.Name = "RISForm";
            this.Text = "RISForm";
            this.Load += new EventHandler(this.RISForm_Load_1);
            this.Shown += new EventHandler(this.RISForm_Shown);
            this.KeyDown += new KeyEventHandler(this.RISForm_KeyDown);
            this.ResumeLayout(false);

		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Public delegates
		public delegate void RISFormEvent(RISForm aForm, EventArgs e);
		/// <summary>
		/// RISFormClosing passes the FormClosingEventArgs here, so a subscriber that sets Cancel
		/// stops the real close.
		/// </summary>
		public delegate void RISFormCancellableEvent(RISForm aForm, System.ComponentModel.CancelEventArgs e);
		#endregion Public delegates


        private System.ComponentModel.IContainer components = null;
    }
}
