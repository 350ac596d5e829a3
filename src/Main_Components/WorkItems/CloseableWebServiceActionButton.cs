/*
 * A web service action button that attaches a CloseOnAction helper to itself in its constructor
 * and then runs the designer setup.
 */
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.r2Common.ControlIntercept;
using System.Reflection.Emit;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    public class CloseableWebServiceActionButton : WebServiceActionButton
    {
        private System.ComponentModel.IContainer components = null;

        public CloseableWebServiceActionButton()
        {
            // The CloseOnAction instance is not stored in a field. It is built with this button
            // before InitializeComponent runs, so it exists ahead of any designer settings.
            new CloseOnAction(this);
            InitializeComponent();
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
            this.SuspendLayout();
            // 
            // CloseableWebServiceActionButton
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "CloseableWebServiceActionButton";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
