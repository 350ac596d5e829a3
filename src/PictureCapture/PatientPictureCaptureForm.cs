/*
 * Shows the webcam preview for one patient and stores a captured still in that patient's picture
 * row. The constructor subscribes to CLIC's static completion event, and FormClosed removes the
 * subscription. Load starts the camera in the picture box and opens the CLIC crop window over it.
 * The Capture button asks CLIC to capture; the completion handler moves to the UI thread, writes
 * the bytes into the data set, raises FireCaptureCompleted and closes the form. Cancel raises
 * FireCaptureCanceled and closes. Closing shuts CLIC down and disposes the camera if one was made.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.FrontUI;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore;
using System.Drawing.Imaging;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.PictureCapture
{
    /// <summary>
    /// Patient picture capture, webcam  page 
    /// </summary>
    public partial class  PatientPictureCaptureForm : RISForm
    {
        #region Members & Event Handlers


        #region Capture
        public   DataSetContainer DSC
        {
            get { return _dsc; }
            set { _dsc = value; }
        }

        private DataSetContainer _dsc = null;
        private Button btnCapture;
        private PictureBox videoPicBox;
        private Capture cam;
        /// <summary>
        /// These are defaults only; Load replaces all three with the configured webcam resolution
        /// before starting the camera.
        /// </summary>
        int _videowidth = 640;
        int _videoheight = 480;
        short _videobpp = 24;

        /// <summary>
        /// On picture save calling it inorder to refresh the worklist
        /// </summary>
        public event EventHandler FireCaptureCompleted = null;

        /// <summary>
        /// Just inform the Window without bubbling up to the entire risV25 form        
        /// </summary>
        public event EventHandler FireCaptureCanceled = null;

        #endregion


        #endregion

        #region Construction,Form Events & Initialization

        /// <summary>
        /// Constructor taking the patient data set container
        /// </summary>
        public PatientPictureCaptureForm(DataSetContainer dsc)
        {
            

            InitializeComponent();
            DSC = dsc;

            // This is a static event: without the matching removal in FormClosed, this form would
            // stay referenced and keep receiving later captures.
            CLIC.FireCaptureCompleted += new CLIC.CaptureCompleted(CLIC_FireCaptureCompleted);
        }

        #endregion

        /// <summary>
        /// When Capturing Pictures call back, to refresh the UI
        /// </summary>
        /// <param name="capture"></param>
        private void CLIC_FireCaptureCompleted(byte[] capture)
        {
            // Arrives on the watcher thread; the work is moved to the UI thread before the DataSet is touched.
            if (InvokeRequired)
            {
                // Invoke blocks the watcher thread until the re-entered call, now on the UI
                // thread, has saved the picture and closed the form.
                Invoke(new MethodInvoker(delegate { CLIC_FireCaptureCompleted(capture); }));
                return;
            }
            SaveImageToDatabase(capture);            

            if (FireCaptureCompleted != null)
            {
                FireCaptureCompleted(this,null);                
            } 
            
            // Closing runs FormClosed, which shuts CLIC down and detaches this handler.
            Invoke(new MethodInvoker(Close));            
        }

        private System.IntPtr m_ip = System.IntPtr.Zero;

        #region DISPOSE

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
            // The same memory is also freed in FormClosed; resetting to Zero makes whichever of
            // the two runs second skip the free.
            if (m_ip != System.IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(m_ip);
                m_ip = System.IntPtr.Zero;
            }
        }

        #endregion

        #region Form Events

        /// <summary>
        /// Called when Capture Button is clicked
        /// </summary>
        private void captureBtnClick(object sender,EventArgs e)
        {
            // Capture moves focus to the crop window to send Enter; focus then returns to the
            // button.
            CLIC.GetInstance().Capture();
            ((Button)sender).Focus();
        }

        /// <summary>
        /// Destroys / nulls variables
        /// </summary>
        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            CLIC.GetInstance().ExitImageCapture();
            if (cam != null)
                cam.Dispose();
            CLIC.FireCaptureCompleted -= new CLIC.CaptureCompleted(CLIC_FireCaptureCompleted);
            if (m_ip != System.IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(m_ip);
                m_ip = System.IntPtr.Zero;
            }
        }
        #endregion

        #region Database & Picture Retrieval methods
        /// <summary>
        /// Stores the captured picture in the patient picture table of the data set
        /// </summary>
        public void SaveImageToDatabase(byte[] capture)
        {
            PatientDetail.PATIENT_PICTURERow pictureRow;
            // Reuses the first existing picture row or makes a new one, so a further capture
            // overwrites the stored picture instead of adding a row. NewPATIENT_PICTURERow does
            // not add the row, so the count is still zero at the second check and the new row is
            // added there.
            if (DSC.patientDetail.PATIENT_PICTURE.Count == 0)
            {
                pictureRow = DSC.patientDetail.PATIENT_PICTURE.NewPATIENT_PICTURERow();
            }
            else
                pictureRow = DSC.patientDetail.PATIENT_PICTURE[0];
            pictureRow.PICTURE = capture;
            pictureRow.DATE_PICTURE_TAKEN = System.DateTime.Now;
            // Requires at least one PATIENT row in the data set.
            pictureRow.PATIENT_PERSON_KEY = DSC.patientDetail.PATIENT[0].PATIENT_PERSON_KEY;

            if (DSC.patientDetail.PATIENT_PICTURE.Count == 0)
            {
                DSC.patientDetail.PATIENT_PICTURE.AddPATIENT_PICTURERow(pictureRow);
            }
        }        

        #endregion

        private void PatientPictureCaptureForm_Load(object sender, EventArgs e)
        {
            try
            {                
                this.Text = GUIIntercept.ApplyTranslation("Photo Patient");
                btnCancel.Text= GUIIntercept.ApplyTranslation("Cancel");
                btnCapture.Text = GUIIntercept.ApplyTranslation("Capture");

                // The camera is set up in videoPicBox before the crop window is positioned over
                // that same box.
                cam = new Capture();
                _videowidth = ((SystemConfiguration)GUIConfiguration.getInstance()).WebCamResolutionWidth;
                _videoheight = ((SystemConfiguration)GUIConfiguration.getInstance()).WebCamResolutionHeight;
                _videobpp = (short)((SystemConfiguration)GUIConfiguration.getInstance()).WebCamResolutionBPP;
                cam.InitializeCapture(_videowidth, _videoheight, _videobpp, videoPicBox);


                // Exits first so that the toggle loads a fresh crop window even if one was left
                // open earlier.
                CLIC.GetInstance().ExitImageCapture();
                CLIC.GetInstance().ImageCaptureToggle(videoPicBox);
            }
            catch (Exception ex)
            {
                // Any setup failure is shown and the form closes, which also runs the CLIC
                // teardown in FormClosed.
                MessageBoxCS.ShowException(ex);
                Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (FireCaptureCanceled != null)
            {
                // Listeners are told before the form closes.
                FireCaptureCanceled(this, null);
            }
            Invoke(new MethodInvoker(Close));
        }
    }
}
