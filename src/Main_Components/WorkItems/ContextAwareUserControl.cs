using System;
using System.ComponentModel;

using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// Base class for user controls which deal with context sensitive variables and want to easily find and attach themselves to their parent.
    /// </summary>
    public class ContextAwareUserControl : ParentFindingUserControl
    {
        private ContextAwareForm mCAF = null;
        #region Attributes
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion

        #region constructor/destructor

        /// <summary>
        /// Base for controls that attach to the nearest ContextAwareForm above them and react when
        /// its context changes.
        /// </summary>
        public ContextAwareUserControl()
            : base()
        {
            Logger.Log(100907m, "Loading Started:" + DateTime.Now.TimeOfDay);
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // When the parent is found the registration is passed off to the new parent.
            FindParent(typeof(ContextAwareForm));
            Logger.Log(100907m, "Loading Finished:" + DateTime.Now.TimeOfDay);
        }
        #endregion

        #region properties

        /// <summary>
        /// Stays null until the parent form is found, so subclasses must not assume a form during
        /// construction.
        /// </summary>
        public ContextAwareForm ParentContextForm
        {
            get { return mCAF; }
            set
            {
                mCAF = value;
            }
        }
        #endregion

        #region Hooking up to the parent and context notification methods

        /// <summary>
        /// Runs when the finder locates a ContextAwareForm; the cast to ContextAwareForm holds only
        /// because FindParent was given that type.
        /// </summary>
        protected override void ParentFound(object sender, EventArgs e)
        {
            Logger.Log(100906m);
            ParentFinder pf = (ParentFinder)sender;
            ParentContextForm = (ContextAwareForm)pf.Found;
            // Context changes on the form are forwarded to ParentFormContextChanged; registering
            // through EventHelper lets Dispose remove the subscription with UnRegisterAllEvents.
            EventHelper.RegisterEvent(this.ParentContextForm, "OnContextChanged", new ContextChanged(ParentFormContextChanged));
            base.ParentFound(sender, e);
        }
        /// <summary>
        /// Override to react to a new patient or work context; the base does nothing.
        /// </summary>
        protected virtual void ParentFormContextChanged(RISContext aContext) { }
        /// <summary>
        /// Override to lock or unlock editing; the base does nothing.
        /// </summary>
        public virtual void SetLock(bool aLocked) { }
        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Logger.Log(100905m);
            // Remove the event subscriptions so that the contained controls
            //  stop listening to an object thats going away very shortly.
            EventHelper.UnRegisterAllEvents(mCAF);
            // Subscriptions are removed before base disposal and whether or not disposing is true,
            // so a form that outlives this control stops calling into it.
            EventHelper.UnRegisterAllEvents(ParentContextForm);
            EventHelper.UnRegisterAllEvents(this);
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.None;
        }

        #endregion

    }
}
