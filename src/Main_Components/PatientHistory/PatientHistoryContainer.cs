/*
 * Hosts one PatientHistory control at a time and fills the container with it. It also keeps a
 * static reference to the most recently constructed container. getInstance returns that reference
 * and builds a new container only when none exists yet.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Controls;
using System.ComponentModel;

namespace Velneto.LandeTor.UI.Main_Components.PatientHistory
{
    public class PatientHistoryContainer : UserControl, IComponents
    {
        private static PatientHistoryContainer _instance = null;
        public bool Pinned { get; set; }

        public static PatientHistoryContainer getInstance()
        {

            if(_instance == null)
                _instance = new PatientHistoryContainer();
            return _instance;
        }

        private System.ComponentModel.IContainer components = null;

        public PatientHistoryContainer()
        {
            // Every construction, including one made by a designer, overwrites the shared
            // instance, so getInstance then returns the newest container rather than the first.
            _instance = this;
            InitializeComponent();
        }

        public void ShowPatientHistory(PatientHistory aControl)
        {
            // Clearing first removes any earlier child, so passing null leaves the container
            // empty.
            this.Controls.Clear();
            if (aControl != null)
            {
                aControl.Visible = true;
                this.Controls.Add(aControl);
                // Fill docking makes the child take the container's whole client area.
                aControl.Dock = DockStyle.Fill;
            }
        }

        private void PatientHistoryContainer_DoubleClick(object sender, EventArgs e)
        {
        }

        public System.ComponentModel.IContainer Components
        {
            get { return components; }
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PatientHistoryContainer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "PatientHistoryContainer";
            this.DoubleClick += new System.EventHandler(this.PatientHistoryContainer_DoubleClick);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
