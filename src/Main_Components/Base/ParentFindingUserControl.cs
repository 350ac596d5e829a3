using System;
using System.Windows.Forms;

using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib.util;


namespace Velneto.LandeTor.UI.Main_Components.Base
{
    /// <summary>
    /// Base panel that asks a ParentFinder to report the first ancestor of a chosen type, keeps it
    /// in ParentControl and raises OnParentFound.
    /// </summary>
    public class ParentFindingUserControl : UserControl
    {
        /// <summary>
        /// Raised once per FindParent call that succeeds. The sender is the found control and the
        /// args are null, so handlers must not read e.
        /// </summary>
        public event EventHandler OnParentFound;

        public Control ParentControl
        {
            get { return mParent; }
            set { mParent = value; }
        }

        private Control mParent = null;

        #region Constructor


        public ParentFindingUserControl()
            : base()
        {
            InitializeComponent();

            Disposed +=new EventHandler(ParentFindingUserControl_Disposed);
        }

        /// <summary>
        /// Clean up and release memory 
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void ParentFindingUserControl_Disposed(object sender, EventArgs e) 
        { 
            // Drops listeners and the parent reference on dispose, so this control holds nothing
            // of the form around it.
            ControlHelper.DisposeEvent(OnParentFound);
            EventHelper.UnRegisterAllEvents(this);
            mParent = null;
        }

        #endregion

        #region Find Parents

        /// <summary>
        /// Sets up the ParentFinder to notify this control when it's instance
        /// of the given type is found.
        /// </summary>
        /// <param name="aParentType">The parent type to search for and notify about.</param>
        public virtual void FindParent(Type aParentType)
        {
            // The finder is not stored. It is reached again only as the sender in ParentFound,
            // which disposes it.
            ParentFinder lParentFinder = new ParentFinder(this, aParentType, new EventHandler(ParentFound));
        }


        /// <summary>
        /// Then the given parent type is found, this method is called.
        /// This method in turn notifies anyone who has registered for the OnParentFound event.
        /// </summary>
        /// <param name="sender">The ParentFinder that found the parent.</param>
        /// <param name="e">Not used</param>
        protected virtual void ParentFound(object sender, EventArgs e)
        {
            ParentFinder lParentFinder = (ParentFinder)sender;

            // A new delegate for the same target and method is equal to the one passed in
            // FindParent, so this removes that registration. Unregister before Dispose so the
            // finder cannot call back into a handler that is already finished.
            lParentFinder.UnRegisterEvent("TargetParentFound", new EventHandler(ParentFound));

            // Set before listeners are told, so a handler reading ParentControl sees the found
            // control.
            ParentControl = lParentFinder.Found;

            lParentFinder.Dispose();

            if (OnParentFound != null)
            {
                OnParentFound(ParentControl, null);
            }
        }

        #endregion 

        #region Dispose  

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        
        
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }

        #endregion
    }
}
