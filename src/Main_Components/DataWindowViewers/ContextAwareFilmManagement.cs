/*
 * Hosts the film and folder management form as a borderless child of a context-aware window, and
 * keeps the window title and the shell's shared context in step with the patient in context. The
 * constructor wires the context-change handler, Load builds the child form and loads it for the
 * current patient, and both closing hooks detach the child's data window from its split container
 * before the base close logic runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.r2Common;
using System.Windows.Markup;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.FilmManagement;
using Velneto.LandeTor.UI.Views;
using Infragistics.Win;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers {
    /// <summary>
    /// This class defines a context aware form that hosts the film and folder
    /// management of the patient in the current context.
    /// </summary>
    public class ContextAwareFilmManagement : ContextAwareForm {
        public static readonly string FactoryIdentifier = "FilmManagementForm";
        private Velneto.LandeTor.UI.Main_Components.FilmManagement.FilmManagement filmManager = null;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// This constructor defines the isContextAware flag to true
        /// </summary>
        public ContextAwareFilmManagement()
            : base(true) {
            // When the designer hosts the form, the constructor stops here, so neither the layout
            // nor the context handler is set up.
            if (Velneto.LandeTor.r2Common.Utils.DesignTime.Check)
                return;
            InitializeComponent();
            this.OnContextChanged += new ContextChanged(ContextAwareFilmManagement_OnContextChanged);
            this.NavBarTag = "Film Management";
        }

        private void ContextAwareFilmManagement_Load(object sender, EventArgs e) {
            // The child form is created only once the window loads, so CurrentContext can be read
            // by the load call below; the close handlers rely on this field having been set here.
            filmManager = new Velneto.LandeTor.UI.Main_Components.FilmManagement.FilmManagement();
            // A Form must be made non-top-level before it can be added to another control's
            // Controls collection.
            filmManager.TopLevel = false;
            filmManager.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            filmManager.Dock = DockStyle.Fill;
            this.Controls.Add(filmManager);
            filmManager.Show();
            filmManager.BringToFront();
            // The patient ID and issuer key come from this window's current context, not from a
            // parameter.
            filmManager.LoadFilmManager(this.CurrentContext.PatientID, this.CurrentContext.IssuerOfPidKey, true, DefaultableBoolean.False);

        }

        public void ContextAwareFilmManagement_OnContextChanged(RISContext aContext) {
            // Copies the new context to the shared shell view instance; the title is then built
            // from CurrentContext, with only the prefix translated.
            RISShellView.getInstance().CurrentContext = aContext;
            Text = GUIIntercept.ApplyTranslation("Film or Folder Management: ") + CurrentContext.PatientIdentifier;

        }
        protected override void OnClosed(EventArgs e)
        {
            properlyDiposeDataWindowBeforeDispose();
            base.OnClosed(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            properlyDiposeDataWindowBeforeDispose();
            base.OnClosing(e);
        }

        /// <summary>
        /// This runs from both Closing and Closed. WinForms ignores removing a control that is not
        /// in the collection, so the second call does nothing.
        /// </summary>
        private void properlyDiposeDataWindowBeforeDispose()
        {
            filmManager.splitContainer1.Panel1.Controls.Remove(filmManager.FilManagementDW);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // ContextAwareFilmManagement
            // 
            this.AccessibleName = "UI.FilmManagement.OpenForm";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(867, 687);
            this.ContextMember = "PatientPK";
            this.Name = "ContextAwareFilmManagement";
            this.Text = "Film and Folder Management";
            this.WebServiceMethod = "getPatientDetails";
            this.Load += new System.EventHandler(this.ContextAwareFilmManagement_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
