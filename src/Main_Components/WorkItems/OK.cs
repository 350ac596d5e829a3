using System;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// The save button of a context aware form: saves through its web service method, is
    /// disabled while the form is busy, closes the form after a successful save, and offers to save
    /// when the form is closed with unsaved changes.
    /// </summary>
    public class OK : WebServiceActionButton
    {
        public OK()
            : base()
        {
            Logging.Logger.Log(100878m, "Loading Started:" + DateTime.Now.TimeOfDay);
            this.InitializeComponent();
            new ButtonHelpers.Busy(this);
            new ButtonHelpers.CloseOnAction(this);
            new ButtonHelpers.ActionOnClose(this, r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Do you want to save your changes?"));
            Logging.Logger.Log(100878m, "Loading Finished:" + DateTime.Now.TimeOfDay);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ubtnAction.Text = "OK";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.DisplayText = "OK";
            this.Name = "OK";
            this.ResumeLayout(false);
        }
    }
}
