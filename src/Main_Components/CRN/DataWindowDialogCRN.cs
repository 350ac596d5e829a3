/*
 * Shows a dialog whose extra buttons (Create New, View Prior, Next, Previous) forward their clicks
 * to parameterless CRNVersions events that the owner subscribes to. The constructor puts the base
 * OK and Cancel buttons on one bottom row before the designer code adds the extra buttons to it.
 * The Enable and Disable methods let the owner toggle each extra button, and the handlerViewPriors
 * setter switches between the two button sets.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;

namespace Velneto.LandeTor.UI.Main_Components.CRN
{
    public partial  class DataWindowDialogCRN : DataWindowDialog
    {
        public DataWindowDialogCRN()
        {
            // This must run before InitializeComponent, which reads btnPosHeight as the Y of every
            // added button. For example, a 300-pixel-high form puts the row at y=234, while
            // skipping this step leaves the buttons at y=0.
            this.btnPosHeight = this.Size.Height - 66;
            base.BtnCancel.Location = new Point(309, this.btnPosHeight);
            base.BtnOK.Location = new Point(228, this.btnPosHeight);
            this.InitializeComponent();
        }
        /// <summary>
        /// Each event is raised with no arguments by its matching button handler, and a click does
        /// nothing when no handler is attached.
        /// </summary>
        public event CRNVersions createNew;
        public event CRNVersions viewPrior;
       
        public event CRNVersions showPrevious;
        public event CRNVersions showNext;
        /// <summary>
        /// Once the form has closed, this detaches the four click handlers and then this handler
        /// itself.
        /// </summary>
        private void DataWindowDialogCRN_FormClosed(object sender, FormClosedEventArgs e)
        {
            btnViewPrior.Click -= btnViewPrior_Clicked;
            btnCreateNew.Click -= btnCreateNew_Clicked;
            btnNext.Click -= btnNext_Clicked;
            btnPrevious.Click -= btnPrevious_Clicked;
            this.FormClosed -= DataWindowDialogCRN_FormClosed;
        }
        private void btnCreateNew_Clicked(object sender, EventArgs e)
        {
            if (this.createNew != null)
            {
                this.createNew();
            }
        }
        private void btnViewPrior_Clicked(object sender, EventArgs e)
        {
            if (this.viewPrior != null)
            {
                this.viewPrior();
            }
        }
        private void btnNext_Clicked(object sender, EventArgs e)
        {
            if (this.showNext != null)
            {
                this.showNext();
            }
        }

        private void btnPrevious_Clicked(object sender, EventArgs e)
        {
            if (this.showPrevious != null)
            {
                this.showPrevious();
            }
        }

        #region Disabling

        public void DisableCreateNewBtn()
        {
            this.btnCreateNew.Enabled = false;
        }

        public void DisableOKBtn()
        {
            base.BtnOK.Enabled = false;
        }

        public void DisableViewPriorBtn()
        {
            this.btnViewPrior.Enabled = false;
        }

        /// <summary>
        /// These methods only change Enabled, while the visibility of Next and Previous is set
        /// through handlerViewPriors.
        /// </summary>
        public void DisableNext()
        {
            this.btnNext.Enabled = false;
        }

		public void DisablePrevious()
		{
			this.btnPrevious.Enabled = false;
		}
		#endregion

		#region Enabling
		public void EnableCreateNewBtn()
        {
            this.btnCreateNew.Enabled = true;
        }

        public void EnableViewPriorBtn()
        {
            this.btnViewPrior.Enabled = true;
        }

        public void EnableNextAndPrevious()
        {
            btnNext.Enabled = true;
            btnPrevious.Enabled = true;
        }

        public void EnableNext()
        {
            btnNext.Enabled = true;
        }

        public void EnablePrevious()
        {
            btnPrevious.Enabled = true;
        }
        #endregion
    }
}
