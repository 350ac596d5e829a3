using System;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// Summary description for Apply.
    /// </summary>
    public class Apply : WebServiceActionButton
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Button that applies pending changes through the web service action and then reloads its
        /// view.
        /// </summary>
        public Apply()
            : base()
        {
            Logging.Logger.Log(100878m, "Loading Started:" + DateTime.Now.TimeOfDay);
            // The helpers are created only for their side effects on this button; the locals are
            // never read, so the helpers must wire themselves up in their constructors.
            object asdf = new ButtonHelpers.HasChanges(this);
            object asdfs = new ButtonHelpers.ReloadAfterAction(this);
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            this.InitializeComponent();

            // Start and finish entries share one log code, so the timestamps bracket the whole
            // construction.
            Logging.Logger.Log(100878m, "Loading Finished:" + DateTime.Now.TimeOfDay);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Logging.Logger.Log(100877m);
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
            this.ubtnAction.Text = "Apply";
            // 
            // Apply
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.DisplayText = "Apply";
            this.Name = "Apply";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
