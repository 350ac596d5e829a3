/*
 * A data window proxy that hands its DWC to the ReportingDirector singleton while its parent form
 * is active and clears it on deactivation. After the parent is found, it waits for the first
 * control added to an empty DWC and sets Suspend on DWC.mDWCC. Change tracking, validation and
 * saving do nothing here.
 */
using System;
using System.Windows.Forms;

using Velneto.LandeTor.Datastore.WebReference;

using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.ReportingController;


namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// Data window proxy that shows its data window in the reporting director while its form is active.
    /// </summary>
    public class ReportingHelperDataWindowProxy : BaseDataWindowProxy, Velneto.LandeTor.r2Common.Controls.IComponents
    {
        /// <summary>
        /// ReportingHelperDataWindowProxy - ctor
        /// </summary>
        public ReportingHelperDataWindowProxy()
        {
            InitializeComponent();
            ParentFound += new EventHandler(ReportingHelperDataWindowProxy_ParentFound);
        }

        private void ReportingHelperDataWindowProxy_ParentFound(object sender, System.EventArgs e)
        {
            // The handler removes itself, so it runs only for the first ParentFound event.
            ParentFound -= new EventHandler(ReportingHelperDataWindowProxy_ParentFound);
            // Only an empty DWC is watched. If controls are already present at this point, Suspend
            // is not set by this class.
            if (DWC.Controls.Count == 0)
            {
                DWC.ControlAdded += new ControlEventHandler(DWC_ControlAdded);
            }
        }

        private void DWC_ControlAdded(object sender, ControlEventArgs e)
        {
            // Also one-shot: only the first added control triggers the Suspend assignment.
            DWC.ControlAdded -= new ControlEventHandler(DWC_ControlAdded);
            if (DWC.mDWCC != null)
            {
                DWC.mDWCC.Suspend = true;
            }
        }

        protected override void ParentRISForm_Deactivate(object sender, System.EventArgs e)
        {
            base.ParentRISForm_Deactivate(sender, e);
            // The base handling runs first, then null is passed so the director shows no data
            // window.
            ReportingDirector.getInstance().ShowDataWindow(null);
        }

        protected override void ParentRISForm_FormActivated(object sender, System.EventArgs e)
        {
            base.ParentRISForm_FormActivated(sender, e);
            ReportingDirector.getInstance().ShowDataWindow(DWC);
        }


        
        /// <summary>
        /// The getter always returns false, while the setter still forwards the value to the base
        /// class.
        /// </summary>
        public virtual bool HasChanges
        {
            get { return false; }
            set { base.HasChanges = value; }
        }

        public virtual System.Collections.Generic.List<string> ValidateData()
        {
            return new System.Collections.Generic.List<string>();
        }
        
        /// <summary>
        /// Nothing is saved by this proxy.
        /// </summary>
        /// <param name="aDSC">DataSetContainer</param>
        /// <returns>Always true.</returns>
        public override bool Save(DataSetContainer aDSC)
        {
            // nothing is reported immediately
            return true;
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Exposes the container created in InitializeComponent through the IComponents interface.
        /// </summary>
        System.ComponentModel.IContainer Velneto.LandeTor.r2Common.Controls.IComponents.Components
        {
            get { return components; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
