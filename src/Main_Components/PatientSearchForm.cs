/*
 * Hosts the shared patient search control in a dialog window and turns the control's events into a
 * dialog result. A selected patient is passed to PatientSelectedAction and then, while
 * CloseAfterSelect is true, closes the window with OK. The control's Cancel button closes the
 * window with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.Patient_Search;

namespace Velneto.LandeTor.UI.Main_Components
{
    /// <summary>
    /// A window holding the patient search: the chosen patient is handed to
    /// PatientSelectedAction, after which the window closes (unless CloseAfterSelect is turned
    /// off).
    /// </summary>
    public class PatientSearchForm : Form
    {
        private BasePatientSearchControl mSearchControl;

        /// <summary>
        /// Called with the chosen patient's details.
        /// </summary>
        public event Action<DataSetContainer> PatientSelectedAction;

        public PatientSearchForm()
        {
            CloseAfterSelect = true;
            mSearchControl = PatientSearchManager.Instance.getControl();
            mSearchControl.Dock = DockStyle.Fill;
            mSearchControl.CancelButton = true;
            mSearchControl.AllowPersonAsPatient = true;
            mSearchControl.PatientSelected += SearchControl_PatientSelected;
            mSearchControl.CancelClicked += delegate { DialogResult = DialogResult.Cancel; Close(); };
            Controls.Add(mSearchControl);
            // Pressing Enter in the window runs a search through the control's Search button.
            AcceptButton = mSearchControl.btnSearch;
            Text = GUIIntercept.ApplyTranslation("Patient Search");
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            // The window starts at the control's own size; MinimumSize then stops it from being
            // shrunk below 400 by 300.
            ClientSize = new Size(mSearchControl.Width, mSearchControl.Height);
            MinimumSize = new Size(400, 300);
        }

        public bool CloseAfterSelect { get; set; }

        private void SearchControl_PatientSelected(object sender, DataSetContainer aContext)
        {
            if (PatientSelectedAction != null)
            {
                // Subscribers run before the window closes, so they still see it open.
                PatientSelectedAction(aContext);
            }
            // With CloseAfterSelect off, the window stays open and each further selection raises
            // the event again.
            if (CloseAfterSelect)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
