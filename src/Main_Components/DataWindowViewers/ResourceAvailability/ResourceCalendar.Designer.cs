using Velneto.LandeTor.UI.Main_Components.Base;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ResourceAvailability
{
    public class ResourceCalendar : RISForm
    {
        public static readonly string FactoryIdentifier = "ResourceAvailabilityViewer";
        private System.ComponentModel.IContainer components = null;
        private ResourceAvailabilityViewControl resAvailabilityControl;
        public ResourceCalendar()
        {
            InitializeComponent();
            this.NavBarTag = "Resource Calendar";
            this.mShowNavBar = false;
            Velneto.LandeTor.r2Common.Login.AuthorizationManager.Register(this);
        }

        private void EditAptItemClick(decimal spsID)
        {
            // This screen holds no context: the booking's study must not take the worklist row's patient.
            Velneto.LandeTor.UI.Views.RISShellView.getInstance().CurrentContext = null;
            Velneto.LandeTor.UI.Views.RISShellView.getInstance().AppointmentCalendarCtr_EditAppointmentClick(spsID);
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.resAvailabilityControl = new ResourceAvailabilityViewControl();
            this.SuspendLayout();

            this.resAvailabilityControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resAvailabilityControl.Location = new System.Drawing.Point(0, 0);
            this.resAvailabilityControl.Name = "resAvailabilityControl";
            this.resAvailabilityControl.Size = new System.Drawing.Size(1162, 497);
            this.resAvailabilityControl.TabIndex = 0;
            this.resAvailabilityControl.EditResourceAppointmentEvent += new Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ResourceAvailability.ResourceAvailabilityViewControl.EditResourceAppointmentDelegate(this.EditAptItemClick);
            // 
            // ResourceCalendar
            // 
            this.AccessibleName = "JustTranslate";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1162, 497);
            this.Controls.Add(this.resAvailabilityControl);
            this.Name = "ResourceCalendar";
            this.Text = "Resource Availability Viewer";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
