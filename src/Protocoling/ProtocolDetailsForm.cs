/*
 * Edits a study's protocol in a dialog on a private copy of the given container, loaded into a
 * DataWindow control created at run time. OK validates the DataWindow, copies its data back into
 * the copy and exposes the copy as ModifiedDSC. Cancel, or OK in read-only mode, leaves
 * ModifiedDSC null, so a caller needs both an OK result and a non-null ModifiedDSC to know data
 * was edited.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.UI.Protocoling
{
    /// <summary>
    /// Shows the protocol of a study (DataWindow "Protocoling") on a copy of its container. OK
    /// hands the edited copy back through <see cref="ModifiedDSC"/>; in ReadOnlyMode nothing can
    /// be edited. Override records that the user chose to override the study's protocol hold.
    /// </summary>
    public class ProtocolDetailsForm : Form
    {
        private readonly DataSetContainer mDSC;
        private DataSetContainer mModifiedDSC = null;
        private bool mReadOnlyMode = false;
        private CachableDWContainer mDWC;
        private Button btnOK;
        private Button btnCancel;
        private FlowLayoutPanel pnlButtons;

        public ProtocolDetailsForm(DataSetContainer aDSC)
        {
            // Copied first so edits in the DataWindow never reach the caller's container; a null
            // aDSC throws here.
            mDSC = aDSC.Copy();
            InitializeComponent();
            mDWC = CachableDWContainer.GetNewInstance("DataWindow.dll", "DataWindow.dwc.Protocoling");
            // When no control is created, the form shows only its buttons, and OK returns with
            // ModifiedDSC null.
            if (mDWC != null)
            {
                mDWC.Dock = DockStyle.Fill;
                Controls.Add(mDWC);
                // Brought to the front so it is docked after the bottom button panel and fills
                // only the space above it.
                mDWC.BringToFront();
                mDWC.DataWindowLoadData(mDSC.toDataSetArrayList());
            }
        }

        /// <summary>
        /// The study is shown only; OK closes like Cancel.
        /// </summary>
        public bool ReadOnlyMode
        {
            get { return mReadOnlyMode; }
            set
            {
                mReadOnlyMode = value;
                if (mDWC != null)
                {
                    mDWC.ReadOnly = value;
                }
            }
        }

        /// <summary>
        /// The study's protocol hold was overridden for this edit.
        /// </summary>
        public bool Override { get; set; }

        /// <summary>
        /// The edited container after OK; null otherwise.
        /// </summary>
        public DataSetContainer ModifiedDSC
        {
            get { return mModifiedDSC; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!mReadOnlyMode && mDWC != null)
            {
                // Invalid data keeps the dialog open with the user's entries intact.
                if (!mDWC.DataWindowValidateData())
                {
                    MessageBoxCS.Show("Please fill in all required fields", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                mDSC.PopulateFromArrayList(mDWC.DataWindowGetDataSets());
                mModifiedDSC = mDSC;
            }
            // Reached in read-only mode too, so an OK result can come with ModifiedDSC still null.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.pnlButtons = new FlowLayoutPanel();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnOK);
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            this.pnlButtons.Height = 34;
            this.pnlButtons.Name = "pnlButtons";
            // 
            // ProtocolDetailsForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(600, 420);
            this.Controls.Add(this.pnlButtons);
            this.MinimizeBox = false;
            this.Name = "ProtocolDetailsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = GUIIntercept.ApplyTranslation("Protocol Details");
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
