using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.Scanning
{
    /// <summary>
    /// Shows the resolutions (DPI) a scanner reports, for checking a device's set-up.
    /// </summary>
    public class ScanDeviceDPIForm : Form
    {
        private Label lblDevice;
        private ListBox lstDPIs;
        private Button btnClose;

        public ScanDeviceDPIForm()
        {
            InitializeComponent();
        }

        public string DeviceName
        {
            get { return lblDevice.Text; }
            set { lblDevice.Text = value; }
        }

        /// <summary>
        /// The resolutions the device supports.
        /// </summary>
        public IEnumerable DPIs
        {
            set
            {
                lstDPIs.Items.Clear();
                if (value != null)
                {
                    foreach (object dpi in value)
                    {
                        lstDPIs.Items.Add(dpi);
                    }
                }
            }
        }

        private void InitializeComponent()
        {
            lblDevice = new Label { Location = new Point(12, 12), AutoSize = true, Name = "lblDevice" };
            lstDPIs = new ListBox { Location = new Point(12, 36), Size = new Size(240, 150), Name = "lstDPIs" };
            btnClose = new Button { Text = GUIIntercept.ApplyTranslation("Close"), DialogResult = DialogResult.OK, Location = new Point(177, 196) };
            Text = GUIIntercept.ApplyTranslation("Scanner resolutions (DPI)");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(264, 231);
            AcceptButton = btnClose;
            CancelButton = btnClose;
            Controls.AddRange(new Control[] { lblDevice, lstDPIs, btnClose });
        }
    }
}
