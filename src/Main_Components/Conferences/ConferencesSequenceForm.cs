/*
 * Lets the user change a study's sequence number within a conference from a small tool window that
 * opens at the mouse cursor. On Load it takes the active worklist form from the shell and reads
 * SEQUENCE_ID from the first selected grid row. It also reads the conference key and the site
 * worklist key, and closes with a message if no valid conference key was found. Pressing Return
 * with a new number sends it to the data store and restarts the worklist retrieval so the grid
 * shows the change. An unchanged number just closes the form.
 */
#region NameSpaces

using System;
using System.Windows.Forms;

using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Lib;
using System.Drawing;

#endregion

namespace Velneto.LandeTor.UI.Main_Components.Conferences
{
    /// <summary>
    ///  A subclass of Form.
    ///  This class is used for Toolbox 
    /// </summary>
    public class ConferencesSequenceForm : BaseToolboxForm
    {
        #region Private Variables        

        private TextBox txtSequence;
        /// <summary>
        /// Defaults to 0, which is what the text box shows when no row is selected.
        /// </summary>
        private decimal mSequenceID;
        private BaseWorkListForm mBaseWorkListForm;

        /// <summary>
        /// Stays 0 when getKeys finds no selected row, and the Load check treats 0 as invalid.
        /// </summary>
        private decimal mConferenceKey;
        private decimal mSiteWorklistKey;
 
        #endregion

        #region Constructor

        /// <summary>
        ///  Constructor:  Initializes fields and calls InitializeComponent.
        /// </summary>
        public ConferencesSequenceForm()
        {
            InitializeComponent();

        }

        private void getKeys()
        {
            // Needs an active worklist form whose grid's first band has a SEQUENCE_ID column;
            // otherwise every key keeps its current value.
            if (mBaseWorkListForm != null && mBaseWorkListForm.WorkListControl.ultraGrid1.DisplayLayout.Bands[0].Columns.Exists("SEQUENCE_ID"))
            {
                //grid has a sequence id column and a row has been selected
                if (mBaseWorkListForm.WorkListControl.ultraGrid1.Selected.Rows.Count > 0)
                {
                    mSequenceID = (System.Decimal)mBaseWorkListForm.WorkListControl.ultraGrid1.Selected.Rows[0].Cells["SEQUENCE_ID"].Value;

                    // The controller's type string decides which conference controller to cast to;
                    // both expose ConferenceKey.
                    if (mBaseWorkListForm.WorkListControl.Controller.myType() == "ScheduledConference")
                    {
                        mConferenceKey = ((WorklistViewControllerForConferenceScheduled)mBaseWorkListForm.WorkListControl.Controller).ConferenceKey;
                    }
                    else
                    {
                        mConferenceKey = ((WorklistViewControllerForConference)mBaseWorkListForm.WorkListControl.Controller).ConferenceKey;
                    }
                    
                    mSiteWorklistKey = RISShellView.getInstance().CurrentContext.SiteWorklistKey;
                }
            }
        }

        #endregion

        #region Private Events

        private void ConferencesSequenceForm_Load(object sender, EventArgs e)
        {
            StartPosition = FormStartPosition.Manual;
            Point p = Cursor.Position;
            Location = new Point(p.X, p.Y);

            // Must be set before getKeys, which reads the grid through it; the as-cast leaves it
            // null when the active child is not a worklist form.
            mBaseWorkListForm = RISShellView.getInstance().ActiveMdiChild as BaseWorkListForm;
            getKeys();

            Text = GUIIntercept.ApplyTranslation(Text);

            txtSequence.Text = mSequenceID.ToString();
            _ = mConferenceKey;
            // With no selected row the key stays 0, so 0 <= 0 shows the message and the form
            // closes at once.
            if ( mConferenceKey == decimal.MinValue
            || mConferenceKey <= 0)
            {
                MessageBoxCS.Show("Please select a single valid row from the Worklist", "Invalid Action");
                Close();
            }
        }

        private void SetSequenceID()
        {
            ((ServiceWse)RISDataStore.getInstance()).SetStudySequenceIDInConference(mConferenceKey, mSiteWorklistKey, mSequenceID);
        }

        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                decimal dParseResult;
                bool result = decimal.TryParse(txtSequence.Text, out dParseResult);

                if (result)
                {
                    // Compared as text: typing 3 when the ID is 3 closes without saving, while
                    // typing 5 stores 5, saves it and reloads the worklist.
                    if (mSequenceID.ToString() != txtSequence.Text)
                    {
                        // Updated before SetSequenceID, which sends this field rather than the
                        // text box value.
                        mSequenceID = Convert.ToDecimal(txtSequence.Text);
                        SetSequenceID();
                        mBaseWorkListForm.WorkListControl.startWorklistRetrieve(this, null);
                    }

                    Close();
                }
                else
                {
                    // On a failed parse the form stays open and the text is selected for retyping.
                    MessageBoxCS.Show("Enter a Number");
                    txtSequence.SelectAll();
                }
            }

        }

        #endregion

        #region Windows Form Designer generated code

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
        }

        /// <summary>
        ///  Initializes the component. This is a designer-generated method.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtSequence = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtSequence
            // 
            this.txtSequence.Location = new System.Drawing.Point(3, 3);
            this.txtSequence.Name = "txtSequence";
            this.txtSequence.Size = new System.Drawing.Size(105, 20);
            this.txtSequence.TabIndex = 0;
            // 
            // ConferencesSequenceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(180, 90);
            this.Controls.Add(this.txtSequence);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximumSize = new System.Drawing.Size(130, 65);
            this.MinimumSize = new System.Drawing.Size(118, 55);
            this.Name = "ConferencesSequenceForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Sequence";
            this.Load += new System.EventHandler(this.ConferencesSequenceForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDownHandler);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        #endregion

    }
}
