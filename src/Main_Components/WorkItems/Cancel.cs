using System;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// Summary description for Cancel.
    /// </summary>
    public class Cancel : ActionButton
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Close button: shows busy and then closes the view it sits in.
        /// </summary>
        public Cancel()
            : base()
        {
            Logging.Logger.Log(100879m, "Loading Started:" + DateTime.Now.TimeOfDay);
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            this.InitializeComponent();

            // Unlike Apply, the helpers attach after InitializeComponent, so they see the button
            // with its designer settings already applied.
            object asdf = new ButtonHelpers.Busy(this);
            object asdfs = new ButtonHelpers.CloseOnAction(this);

            // Start and finish share code 100879, which Dispose does not reuse.
            Logging.Logger.Log(100879m, "Loading Finished:" + DateTime.Now.TimeOfDay);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Logging.Logger.Log(100880m);
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ubtnAction
            // 
            this.ubtnAction.Text = "Close";
            // 
            // Cancel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.DisplayText = "Close";
            this.Name = "Cancel";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
