/*
 * Shows the worklists that belong to one worklist group and opens the one the user picks.
 * Initialize must be called before the form loads. It keeps the argument dictionary, whose
 * WLGroupName entry chooses the group on Load and whose OpenedWLNavBar entry is passed on when a
 * worklist is opened. Load walks three tables of the WorklistSpec lookup data set: from group name
 * to group keys, through the group cross table to spec keys, and then to each spec's name and
 * title. It lists one row per spec. Double-click or Select opens the selected worklist through the
 * shell, and the panel's Layout handler keeps the list sized to the window.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Controls;
namespace Velneto.LandeTor.UI.Main_Components.PatientConditions
{
    public class PatientRemindersConditionSearch : RISForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Arguments handed to Initialize. The field is null until then, so Load and
        /// openWorkListArguments depend on Initialize having run.
        /// </summary>
        private Dictionary<string, string> mDict;

         public PatientRemindersConditionSearch()
        {
            mShowNavBar = false;
            NavBarTag = "stam";
            InitializeComponent();
            AuthorizationManager.Register(this);

        }

        public override void Initialize(Dictionary<string, string> aDict)
        {
            mDict = aDict;
            base.Initialize(aDict);
        }

        private void PatientRemindersConditionSearch_Load(object sender, EventArgs e)
        {
            // The indexer throws KeyNotFoundException if the dictionary has no WLGroupName entry.
            string openedWL = mDict["WLGroupName"];
            loadPatientRemindersConditions(openedWL);
        }

        private void loadPatientRemindersConditions(string groupName)
        {
            lstConditionsView.Columns.Clear();
            // Column 0 has width 0, so WORKLIST_NAME is kept for opening but not shown. Column 1
            // takes the form's caption as its header.
            lstConditionsView.Columns.Add("WORKLIST_NAME", 0, HorizontalAlignment.Left);
            lstConditionsView.Columns.Add(this.Text, 900, HorizontalAlignment.Left);
            WorklistSpec worklistSpec = (WorklistSpec)RISDataStore.getInstance().getLookupTable("WorklistSpec");

            // These queries are deferred. Nothing runs until the foreach below, and
            // worklistGroupKeys and worklistKeys are enumerated again for every row that Contains
            // tests. Group names are compared with ==, so the case must match exactly.
            var worklistGroupKeys = from r in worklistSpec.WORKLIST_SPEC_GROUP.AsEnumerable()
                     where r.Field<string>("GROUP_NAME") == groupName
                     select r.Field<decimal>("WORKLIST_SPEC_GROUP_KEY");


            var worklistKeys = from r in worklistSpec.WORKLIST_SPEC_X_GROUP.AsEnumerable()
                               where worklistGroupKeys.Contains(r.Field<decimal>("WORKLIST_SPEC_GROUP_KEY"))
                               select r.Field<decimal>("WORKLIST_SPEC_KEY");


            var worklists = from r in worklistSpec.WORKLIST_SPEC.AsEnumerable()
                               where worklistKeys.Contains(r.Field<decimal>("WORKLIST_SPEC_KEY"))
                               select new { key = r.Field<string>("WORKLIST_NAME"),
                                            name = r.Field<string>("WORKLIST_TITLE") };

            foreach (var wl in worklists)
            {
                // The first (hidden) cell is WORKLIST_NAME and the second, shown, WORKLIST_TITLE.
                // openSelectedWorkList passes the first cell's text on.
                ListViewItem lItem = new ListViewItem(new string[] { wl.key.ToString(), wl.name });
                lstConditionsView.Items.Add(lItem);
            }
        }
        private void lstConditionsView_DoubleClick(object sender, EventArgs e)
        {
            openSelectedWorkList();
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            openSelectedWorkList();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void openSelectedWorkList()
        {
            if (lstConditionsView.SelectedItems.Count > 0)
            {
                RISShell.ShellActions.OpenWorkList open = new RISShell.ShellActions.OpenWorkList();
                // MultiSelect is false, so at most one item is selected. Its Text is the hidden
                // first cell, the WORKLIST_NAME.
                string selectedWL = lstConditionsView.SelectedItems[0].Text;
                open.Initialize(openWorkListArguments(selectedWL));
                open.DoAction();
            }
            else
            {
                // With nothing selected, the description label's instructions are shown again as a
                // hint.
                MessageBoxCS.Show(lblDescription.Text, "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private Dictionary<string, string> openWorkListArguments(string worklistName)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("WorklistName", worklistName);
            // Throws KeyNotFoundException if the dictionary given to Initialize has no
            // OpenedWLNavBar entry.
            parameters.Add("NavBar", mDict["OpenedWLNavBar"]);
            parameters.Add("PullContextFromShell", "false");
            return parameters;
        }

        private void lstConditionsView_RightToLeftChanged(object sender, EventArgs e)
        {
            // This only switches RightToLeftLayout on. The ListView needs that setting to mirror
            // its columns when the form is right-to-left.
            if (this.RightToLeft == RightToLeft.Yes)
            {
                lstConditionsView.RightToLeftLayout = true;
            }
        }

        private void pnlMainLayout_Layout(object sender, LayoutEventArgs e)
        {
            // Leaves room inside the top-down panel for its padding, the description label and the
            // button row. With the designer's 1099 by 676 panel, the list becomes 1049 by 526 and
            // the title column 1024 wide.
            lstConditionsView.Width = pnlMainLayout.Width - 50; 
            lstConditionsView.Height = pnlMainLayout.Height - 150;
            // Layout can fire before Load has added the columns, for instance from PerformLayout
            // in InitializeComponent, so column 1 is resized only once it exists.
            if (lstConditionsView.Columns.Count > 1)
            {
                lstConditionsView.Columns[1].Width = lstConditionsView.Width - 25;
            }
           
        }

  
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private FlowLayoutPanel pnlMainLayout;
        private ListView lstConditionsView;
        private Label lblDescription;
        private FlowLayoutPanel pnlButtonsLayout;
        private Button btnClose;
        private Button btnSelect;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlMainLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lstConditionsView = new System.Windows.Forms.ListView();
            this.pnlButtonsLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSelect = new System.Windows.Forms.Button();
            this.pnlMainLayout.SuspendLayout();
            this.pnlButtonsLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMainLayout
            // 
            this.pnlMainLayout.Controls.Add(this.lblDescription);
            this.pnlMainLayout.Controls.Add(this.lstConditionsView);
            this.pnlMainLayout.Controls.Add(this.pnlButtonsLayout);
            this.pnlMainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMainLayout.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.pnlMainLayout.Location = new System.Drawing.Point(0, 0);
            this.pnlMainLayout.Name = "pnlMainLayout";
            this.pnlMainLayout.Padding = new System.Windows.Forms.Padding(20);
            this.pnlMainLayout.Size = new System.Drawing.Size(1099, 676);
            this.pnlMainLayout.TabIndex = 8;
            this.pnlMainLayout.Layout += new System.Windows.Forms.LayoutEventHandler(this.pnlMainLayout_Layout);
            // 
            // lblDescription
            // 
            this.lblDescription.AccessibleName = "JustTranslate";
            this.lblDescription.AutoSize = true;
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.lblDescription.Location = new System.Drawing.Point(23, 20);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.lblDescription.Size = new System.Drawing.Size(925, 26);
            this.lblDescription.TabIndex = 15;
            this.lblDescription.Text = "To open a Worklist double click on a row or select a row and click on Select butt" +
                "on";
            // 
            // lstConditionsView
            // 
            this.lstConditionsView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.lstConditionsView.FullRowSelect = true;
            this.lstConditionsView.Location = new System.Drawing.Point(23, 49);
            this.lstConditionsView.MultiSelect = false;
            this.lstConditionsView.Name = "lstConditionsView";
            this.lstConditionsView.Size = new System.Drawing.Size(925, 400);
            this.lstConditionsView.TabIndex = 12;
            this.lstConditionsView.UseCompatibleStateImageBehavior = false;
            this.lstConditionsView.View = System.Windows.Forms.View.Details;
            this.lstConditionsView.RightToLeftChanged += new System.EventHandler(this.lstConditionsView_RightToLeftChanged);
            this.lstConditionsView.DoubleClick += new System.EventHandler(this.lstConditionsView_DoubleClick);
            // 
            // pnlButtonsLayout
            // 
            this.pnlButtonsLayout.Controls.Add(this.btnClose);
            this.pnlButtonsLayout.Controls.Add(this.btnSelect);
            this.pnlButtonsLayout.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonsLayout.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.pnlButtonsLayout.Location = new System.Drawing.Point(23, 455);
            this.pnlButtonsLayout.Name = "pnlButtonsLayout";
            this.pnlButtonsLayout.Size = new System.Drawing.Size(925, 30);
            this.pnlButtonsLayout.TabIndex = 16;
            // 
            // btnClose
            // 
            this.btnClose.AccessibleName = "JustTranslate";
            this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.Location = new System.Drawing.Point(847, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 25);
            this.btnClose.TabIndex = 14;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnSelect
            // 
            this.btnSelect.AccessibleName = "JustTranslate";
            this.btnSelect.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSelect.Location = new System.Drawing.Point(766, 3);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(75, 25);
            this.btnSelect.TabIndex = 15;
            this.btnSelect.Text = "Select";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // PatientRemindersConditionSearch
            // 
            this.AccessibleName = "UI.PatientRemindersConditionSearch.OpenForm";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1099, 676);
            this.Controls.Add(this.pnlMainLayout);
            this.Name = "PatientRemindersConditionSearch";
            this.Text = "Patient Reminders";
            this.Load += new System.EventHandler(this.PatientRemindersConditionSearch_Load);
            this.pnlMainLayout.ResumeLayout(false);
            this.pnlMainLayout.PerformLayout();
            this.pnlButtonsLayout.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
