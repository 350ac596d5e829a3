/*
 * Builds a floating, always-on-top window of patient history sections, each a panel with a bold
 * header and a read-only RTF body. Add records each section's text in a table keyed by its header
 * and can attach a copy button named after that header. A copy click sends ReportingDirector a
 * one-entry table for its section, holding either the whole body or the selected RTF, along with a
 * flag saying which. The Copy all button replays each panel button's click with null arguments so
 * that every section goes over whole.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinTabControl;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.FrontUI;
using Velneto.LandeTor.Logging;

namespace Velneto.LandeTor.UI.r2PatientHistory
{
    public class PatientHistoryViewer : RISForm
    {
        private UltraFlowLayoutManager ultraFlowLayoutManager1;
        /// <summary>
        /// Maps each added section's header to its RTF text; copy clicks look up their section here
        /// by the button's name.
        /// </summary>
        System.Collections.Hashtable mUserInputs = null;
        private System.ComponentModel.IContainer components = null;
        #region Construction
        public PatientHistoryViewer()
        {
            Logger.Log(101885, "Loading Started:" + DateTime.Now.TimeOfDay);
            InitializeComponent();
            
            
            Logger.Log(101885, "Loading Finished:" + DateTime.Now.TimeOfDay);
        }

        
        public void Add( string aHeader, string aText, Size aSize,bool aShowCopyToReport)
        {
            // Empty text adds nothing. Hashtable.Add throws on a repeated header before any panel
            // is built, so headers must be unique within one viewer.
            if (string.IsNullOrEmpty(aText))
                return;
            Logger.Log(101886, "aHeader:" + aHeader + " aText:" + aText + " aSize:" + aSize + " aShowCopyToReport:" + aShowCopyToReport);

            if (mUserInputs == null)
            {
                mUserInputs = new Hashtable();
            }
            mUserInputs.Add(aHeader, aText);

            Panel panel = new Panel();
            Label header = new Label();
            RichTextBox body = new RichTextBox();
            Button copyToReport = null;
            
            panel.Controls.Add(body);
            panel.Controls.Add(header);

            panel.BorderStyle = BorderStyle.Fixed3D;
            panel.Size = aSize;

            body.BackColor = Color.LightGray;
            body.BorderStyle = BorderStyle.Fixed3D;
            body.Dock = DockStyle.Fill;
            body.Location = new System.Drawing.Point(0, 24);
            body.ReadOnly = true;
            body.ScrollBars = RichTextBoxScrollBars.Vertical;
            body.Size = new System.Drawing.Size(285, 123);
            body.Rtf = aText;

            header.AutoSize = false;
            header.Dock = DockStyle.Top;
            header.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            header.Location = new System.Drawing.Point(0, 0);
            header.Size = new System.Drawing.Size(61, 24);
            // Drops everything up to and including the first '-', so "2-Allergies" shows as
            // "Allergies". With no '-', IndexOf returns -1 and Remove(0, 0) leaves the header
            // unchanged.
            header.Text = aHeader.Remove(0, aHeader.IndexOf('-') + 1);

            if (aShowCopyToReport)
            {
                copyToReport = new Button();
                panel.Controls.Add(copyToReport);
                copyToReport.Text = ">>";
                // The full header, including any prefix, is the key that the click handler uses.
                copyToReport.Name = aHeader;
                copyToReport.Width /= 2;
                copyToReport.Click += new EventHandler(wCopyToReport_Click);
                copyToReport.Location = new System.Drawing.Point(panel.Left + panel.Width - copyToReport.Width - 10, 0);
                // Keeps the button above the docked header label and body.
                copyToReport.BringToFront();
            }

            Controls.Add(panel);
            
        }

        void wCopyToReport_Click(object sender, EventArgs e)
        {
            Logger.Log(101890);
            //If a string is selected then pass just that.
            Button btn = (Button)sender;
            String aKey = btn.Name;
            bool mCopyWholeField=true;
            RichTextBox mSelectedText = null;
            // A selection counts only for a real click; copy-all passes null event args, which
            // forces the whole field.
            foreach (Control c in btn.Parent.Controls)
            {
                if (c is RichTextBox && ((RichTextBox)c).SelectionLength != 0 && e != null)
                {
                    mSelectedText = (RichTextBox)c;
                    mCopyWholeField = false;
                    break;
                }
            }

            // Starts from a copy of all inputs and removes every other key, leaving just this
            // section. The loop reads mUserInputs, so removing entries from the copy is allowed.
            Hashtable newHashTable = new Hashtable(mUserInputs);
            foreach (string key in mUserInputs.Keys)
            {
                if (key != aKey)
                {
                    newHashTable.Remove(key);
                }
            }
            if (mSelectedText != null && e != null)
            {
                // Only the selected part, as RTF, replaces the section text; mCopyWholeField is
                // false in this case.
                newHashTable[aKey] = mSelectedText.SelectedRtf;
            }
            ReportingDirector.getInstance().SetUserInput(newHashTable, mCopyWholeField);
        }

        public void Add(string aHeader, string aText, Size aSize)
        {
            //Do ther original with copy button
            Logger.Log(101886, "aHeader:" + aHeader + " aText:" + aText + " aSize:" + aSize);
            Add(aHeader, aText, aSize, true);
        }
        #endregion

        private void PatientHistoryViewer_Deactivate(object sender, EventArgs e)
        {
        }

        private void lblClose_Click(object sender, EventArgs e)
        {
            Logger.Log(101888);
            Close();
        }

        /// <summary>
        /// Loop through all panels and call the existing method wCopyToReport_Click for all Buttons by passing the panel where they reside
        /// Do not copy-all any enpty panels we might have added(if any)
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ultraLabel1_Click(object sender, EventArgs e)
        {
            Logger.Log(101889);
            foreach (Control ctrl in Controls)
            {
                // Skips a panel named panel1. The Copy all button sits directly on the form rather
                // than in a panel, so this loop never reaches it.
                if (ctrl is Panel && ctrl.Name != "panel1")
                {
                    foreach (Control ctrl1 in ctrl.Controls)
                    {
                        if (ctrl1 is Button && ctrl.Text != "Copy All")
                        {
                            // Null arguments mark a copy-all call, so each section goes over whole
                            // even if text is selected, and SetUserInput is called once per
                            // section.
                            wCopyToReport_Click(ctrl1, null);
                        }
                    }
                }
            }
        }

        public void AddCopyAllButton()
        {
            Logger.Log(101887);
            Button button = new Button();
            this.Controls.Add(button);
            button.Text = "Copy all";
            button.Click += new EventHandler(ultraLabel1_Click);
            // Placed at the top right, using the form's width at the time of the call.
            button.Location = new System.Drawing.Point(Width - button.Width - 10, 0);
        }

        private void PatientHistoryViewer_DoubleClick(object sender, EventArgs e)
        {
            
        }

        #region DISPOSE
        protected override void Dispose(bool disposing)
        {
            Logger.Log(101884);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region InitializeComponent
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ultraFlowLayoutManager1 = new Infragistics.Win.Misc.UltraFlowLayoutManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraFlowLayoutManager1
            // 
            this.ultraFlowLayoutManager1.ContainerControl = this;
            // 
            // PatientHistoryViewer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.GhostWhite;
            this.ClientSize = new System.Drawing.Size(294, 148);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PatientHistoryViewer";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "PatientHistoryViewer";
            this.TopMost = true;
            this.Deactivate += new System.EventHandler(this.PatientHistoryViewer_Deactivate);
            this.DoubleClick += new System.EventHandler(this.PatientHistoryViewer_DoubleClick);
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
