using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    /// <summary>
    /// Proxy Loadable Control.
    /// Use this control when a Form or UserControl has a data request done once 
    /// but the results consumed at anytime in the future.  Consumers will use the 
    /// Cached result if it exists and is still valid. This control could be
    /// added directly into the consumer or indireclty.
    /// eg, AttachmentList may get inserted directly into the RAD Form while the ImageExportPaneList
    /// may get inserted indirectly into the RAD Form within the ImageExportAssistant.
    /// in both cases, a DataSetContainer was only created once and then cached.
    /// </summary>
    public class ALoadableProxy : UserControl, ILoadable
    {
        /// <summary>
        /// Assigning null is ignored, so once a target is set it can only be replaced by another
        /// target, never cleared through this property.
        /// </summary>
        [Browsable(false)]
        public virtual ILoadable Target
        {
            get { return this.mTarget; }
            set
            {
                if (value != null)
                    this.mTarget = value;
            }
        }

        private ILoadable mTarget = null;

        public ALoadableProxy()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Forwards the shared record set to the target; when no target has been set the call does
        /// nothing.
        /// </summary>
        public void LoadData(DataSetContainer aDSC)
        {
            if (this.mTarget != null)
                this.mTarget.LoadData(aDSC);
        }

        protected override void Dispose(bool disposing)
        {
            // Drops the target reference so the proxy no longer holds the target once disposed.
            this.mTarget = null;
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region WinForms Designer cruft 
        private void InitializeComponent() 
        {
            this.SuspendLayout();
            // 
            // ALoadableProxy
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "ALoadableProxy";
            this.Size = new System.Drawing.Size(129, 32);
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components = null;
    }
    #endregion
}
