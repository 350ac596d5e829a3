using System;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// Placeholder that creates the PatientHistory control outside design time and shows or hides
    /// it as the owning RISForm is activated or deactivated. Its size is fixed at 117x19 by equal
    /// minimum and maximum sizes.
    /// </summary>
    public class PatientHistoryProxy : ALoadableProxy, IComponents
    {
        private Label lblDataWindowProxy;
        private PatientHistory.PatientHistory mTarget = null;
        private string _WorklistName = String.Empty;
        private bool _RetrieveOrderedProcedureItems = true;
        private System.ComponentModel.IContainer components = null;
        #region Constructor + methods
        /// <summary>
        /// The proxy object will hold the target but only instantiate it when needed
        /// </summary>
        public PatientHistoryProxy()
        {
            InitializeComponent();
            // At design time no target is created, so mTarget and PatientHistory stay null and the
            // setters below skip forwarding.
            if (DesignTime.Check) return;
            mTarget = new PatientHistory.PatientHistory(false);
            // The field initializers have already run, so this copies the defaults (an empty name
            // and true). Later values reach the target through the property setters.
            mTarget.WorklistName = WorklistName;
            mTarget.RetrieveOrderedProcedureItems = RetrieveOrderedProcedureItems;
            mTarget.AllowHistoryViewer = true;
            Target = mTarget;
            // The finder is not stored. The callback gets it back as sender and disposes it there.
            ParentFinder wFinder = new ParentFinder(this, typeof(RISForm), wFinder_TargetParentFound);
        }
        /// <summary>
        /// This need to be used rather then ParentRISForm of ALodeableproxy, reason is because StudyListing Controls are initialized by thread not on same thread,where as ALoadables are Initliazed on same Thread, and requires ParentFinder.
        /// </summary>
        public RISForm ParentRISForm
        {
            // Write-only. Each assignment registers both handlers on the form given.
            set
            {                
                EventHelper.RegisterEvent(value, "Deactivate", new EventHandler(ParentRISForm_Deactivate));
                EventHelper.RegisterEvent(value, "Activated", new EventHandler(ParentRISForm_FormActivated));
                 
            }
        }
        /// <summary>
        /// This method gets called from the ParentRISForm Deactivate event
        /// This will hide the PatientHistory control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ParentRISForm_Deactivate(object sender, EventArgs e)
        {
            //Show in ParentRIS form, based on context show/hide the control. This will make it invisible
            PatientHistoryContainer.getInstance().ShowPatientHistory(null);
            // Both containers are cleared on deactivate, but activation below restores only the
            // PatientHistoryContainer. The data window container is not re-shown here.
            PatientHistoryDataWindowContainer.getInstance().ShowPatientHistoryDataWindowContainer(null);
        }
        /// <summary>
        /// This method gets called from the ParentRISForm Activated event
        /// This will make display of PatientHistory Control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ParentRISForm_FormActivated(object sender, EventArgs e)
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " SiteWorklistStrategy ParentRISForm_FormActivated started");
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            // The finally block writes the finished entry and the elapsed time even if
            // ShowPatientHistory throws.
            try
            {
                //Show in ParentRIS form, based on context show/hide the control
                PatientHistoryContainer.getInstance().ShowPatientHistory(this.PatientHistory);

            }
            finally
            {
                // ElapsedMilliseconds is read before Stop, so the time logged includes the
                // ShowPatientHistory call.
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " SiteWorklistStrategy ParentRISForm_FormActivated finished and took: " + sw.ElapsedMilliseconds);
                sw.Stop();
                sw = null;
            }
        }

        /// <summary>
        /// This is called when ParentFinder finds the TargetParent
        /// </summary>
        private void wFinder_TargetParentFound(object sender, EventArgs e)
        {
            Logger.Log(100918);
            ParentFinder wFinder = (ParentFinder)sender;
            // Unregistering first means this handler runs at most once for this finder.
            EventHelper.UnRegisterEvent(wFinder, "TargetParentFound", new EventHandler(wFinder_TargetParentFound));

            // The found parent must be a ContextAwareForm, otherwise these casts throw
            // InvalidCastException.
            mTarget.ParentRISForm = (ContextAwareForm)wFinder.Found;
            // This assignment wires the Deactivate and Activated handlers through the setter
            // above.
            ParentRISForm = (ContextAwareForm)(wFinder.Found);
            wFinder.Dispose();
        }
        #endregion

        #region "Public Interface"
        /// <summary>
        /// Gets the hosted PatientHistory control
        /// </summary>
        public PatientHistory.PatientHistory PatientHistory { get { return mTarget; } }
        /// <summary>
        /// defines the name of the worklist this proxy is loaded into
        /// </summary>
        public string WorklistName
        {
            get { return _WorklistName; }
            set
            {
                _WorklistName = value;
                // PatientHistory is null only when the constructor returned early at design time.
                if (PatientHistory != null)
                {
                    PatientHistory.WorklistName = _WorklistName;
                }
            }
        }
        /// <summary>
        /// defines whether the PatientHistory retrieves ordered procedure items
        /// </summary>
        public bool RetrieveOrderedProcedureItems
        {
            get { return _RetrieveOrderedProcedureItems; }
            set
            {
                _RetrieveOrderedProcedureItems = value;
                if (PatientHistory != null)
                {
                    PatientHistory.RetrieveOrderedProcedureItems = _RetrieveOrderedProcedureItems;
                }
            }
        }

        /// <summary>
        /// Disposes Proxy object but the PatientHistory object  is only disposed if the proxy was used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (PatientHistory != null)
            {
                PatientHistory.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region IComponents Members
        /// <summary>
        /// 10.1 members items need access to this container for their formDesigner call.
        /// The requirement of adding this came from DropDownButtonSet.
        /// </summary>
        public System.ComponentModel.IContainer Components
        {
            get { return components; }
        }
        #endregion

        #region Designer
        private void InitializeComponent()
        {
            this.lblDataWindowProxy = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblDataWindowProxy
            // 
            this.lblDataWindowProxy.AutoSize = true;
            this.lblDataWindowProxy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDataWindowProxy.Location = new System.Drawing.Point(0, 0);
            this.lblDataWindowProxy.Name = "lblDataWindowProxy";
            this.lblDataWindowProxy.Size = new System.Drawing.Size(98, 13);
            this.lblDataWindowProxy.TabIndex = 0;
            this.lblDataWindowProxy.Text = "PatientHistoryProxy";
            // 
            // PatientHistoryProxy
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.lblDataWindowProxy);
            this.MaximumSize = new System.Drawing.Size(117, 19);
            this.MinimumSize = new System.Drawing.Size(117, 19);
            this.Name = "PatientHistoryProxy";
            this.Size = new System.Drawing.Size(117, 19);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
