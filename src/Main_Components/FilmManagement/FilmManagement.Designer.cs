namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Infragistics.Win.UltraWinGrid;
    using Velneto.LandeTor.r2Common.Controls;

    public partial class FilmManagement
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlMainArea = new System.Windows.Forms.Panel();
            this.ultraGroupBox2 = new Infragistics.Win.Misc.UltraGroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtPatientID = new System.Windows.Forms.MaskedTextBox();
            this.btnSrcPatientSearch = new Infragistics.Win.Misc.UltraButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.ultraGrid1 = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.ubtnNewFolder = new Infragistics.Win.Misc.UltraButton();
            this.ubtnNewArchive = new Infragistics.Win.Misc.UltraButton();
            this.ubtnEdit = new Infragistics.Win.Misc.UltraButton();
            this.ubtnEditSave = new Infragistics.Win.Misc.UltraButton();
            this.ubtnDelete = new Infragistics.Win.Misc.UltraButton();
            this.ubtnMoveExam = new Infragistics.Win.Misc.UltraButton();
            this.ubtnLoan = new Infragistics.Win.Misc.UltraButton();
            this.ubtnReturn = new Infragistics.Win.Misc.UltraButton();
            this.ubtnRelocate = new Infragistics.Win.Misc.UltraButton();
            this.ubtnFolderNotes = new Infragistics.Win.Misc.UltraButton();
            this.ubtnFutureLoan = new Infragistics.Win.Misc.UltraButton();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.ubtnClose = new Infragistics.Win.Misc.UltraButton();
            this.cmstripGB = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmsColumnChooser = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.selectColumnsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.upccNew = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
            this.ugbNew = new Infragistics.Win.Misc.UltraGroupBox();
            this.errorProvider = new ErrorProviderFixed();
            this.pnlMainArea.SuspendLayout();
            this.ultraGroupBox2.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.cmsColumnChooser.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1: the film type and marker icons (0 PACS exam, 2 archived film, 4 folder,
            // 6 empty folder, 7 exam on loan, 9 loaned archive, 10 validation marker, 11 returned).
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            for (int i = 0; i < 12; i++)
            {
                this.imageList1.Images.Add(new Bitmap(16, 16));
            }
            // 
            // pnlMainArea
            // 
            this.pnlMainArea.Controls.Add(this.splitContainer1);
            this.pnlMainArea.Controls.Add(this.ultraGroupBox2);
            this.pnlMainArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMainArea.Location = new System.Drawing.Point(0, 0);
            this.pnlMainArea.Name = "pnlMainArea";
            this.pnlMainArea.Size = new System.Drawing.Size(900, 650);
            this.pnlMainArea.TabIndex = 0;
            // 
            // ultraGroupBox2
            // 
            this.ultraGroupBox2.Controls.Add(this.label1);
            this.ultraGroupBox2.Controls.Add(this.txtPatientID);
            this.ultraGroupBox2.Controls.Add(this.btnSrcPatientSearch);
            this.ultraGroupBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.ultraGroupBox2.Location = new System.Drawing.Point(0, 0);
            this.ultraGroupBox2.Name = "ultraGroupBox2";
            this.ultraGroupBox2.Size = new System.Drawing.Size(900, 44);
            this.ultraGroupBox2.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Patient ID:";
            // 
            // txtPatientID
            // 
            this.txtPatientID.Location = new System.Drawing.Point(80, 14);
            this.txtPatientID.Name = "txtPatientID";
            this.txtPatientID.Size = new System.Drawing.Size(150, 20);
            this.txtPatientID.TabIndex = 1;
            this.txtPatientID.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPatientID_KeyDown);
            this.txtPatientID.Leave += new System.EventHandler(this.txtPatientID_Leave);
            // 
            // btnSrcPatientSearch
            // 
            this.btnSrcPatientSearch.Location = new System.Drawing.Point(236, 12);
            this.btnSrcPatientSearch.Name = "btnSrcPatientSearch";
            this.btnSrcPatientSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSrcPatientSearch.TabIndex = 2;
            this.btnSrcPatientSearch.Text = "Search...";
            this.btnSrcPatientSearch.Click += new System.EventHandler(this.btnSrcPatientSearch_Click);
            // 
            // splitContainer1: the patient header DataWindow above, the folders below
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 44);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(900, 606);
            this.splitContainer1.SplitterDistance = 120;
            this.splitContainer1.TabIndex = 1;
            // 
            // splitContainer2: the folder grid and the buttons
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer2.Panel1.Controls.Add(this.ultraGrid1);
            this.splitContainer2.Panel2.Controls.Add(this.flowLayoutPanel1);
            this.splitContainer2.Size = new System.Drawing.Size(900, 482);
            this.splitContainer2.SplitterDistance = 440;
            this.splitContainer2.TabIndex = 0;
            // 
            // ultraGrid1
            // 
            this.ultraGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGrid1.Location = new System.Drawing.Point(0, 0);
            this.ultraGrid1.Name = "ultraGrid1";
            this.ultraGrid1.Size = new System.Drawing.Size(900, 440);
            this.ultraGrid1.TabIndex = 0;
            this.ultraGrid1.AfterCellActivate += new System.EventHandler(this.ultraGrid1_AfterCellActivate);
            this.ultraGrid1.AfterCellListCloseUp += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.ultraGrid1_AfterCellListCloseUp);
            this.ultraGrid1.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.ultraGrid1_AfterCellUpdate);
            this.ultraGrid1.AfterEnterEditMode += new System.EventHandler(this.ultraGrid1_AfterEnterEditMode);
            this.ultraGrid1.AfterExitEditMode += new System.EventHandler(this.ultraGrid1_AfterExitEditMode);
            this.ultraGrid1.AfterRowCollapsed += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.ultraGrid1_AfterRowCollapsed);
            this.ultraGrid1.AfterRowExpanded += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.ultraGrid1_AfterRowExpanded);
            this.ultraGrid1.AfterRowInsert += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.ultraGrid1_AfterRowInsert);
            this.ultraGrid1.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ultraGrid1_AfterSelectChange);
            this.ultraGrid1.BeforeRowCollapsed += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler(this.ultraGrid1_BeforeRowCollapsed);
            this.ultraGrid1.BeforeRowExpanded += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler(this.ultraGrid1_BeforeRowExpanded);
            this.ultraGrid1.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.ultraGrid1_CellChange);
            this.ultraGrid1.CellDataError += new Infragistics.Win.UltraWinGrid.CellDataErrorEventHandler(this.ultraGrid1_CellDataError);
            this.ultraGrid1.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ultraGrid1_InitializeLayout);
            this.ultraGrid1.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.ultraGrid1_InitializeRow);
            this.ultraGrid1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ultraGrid1_KeyDown);
            this.ultraGrid1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ultraGrid1_KeyUp);
            this.ultraGrid1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ultraGrid1_MouseClick);
            this.ultraGrid1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ultraGrid1_MouseDown);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.ubtnNewFolder);
            this.flowLayoutPanel1.Controls.Add(this.ubtnNewArchive);
            this.flowLayoutPanel1.Controls.Add(this.ubtnEdit);
            this.flowLayoutPanel1.Controls.Add(this.ubtnEditSave);
            this.flowLayoutPanel1.Controls.Add(this.ubtnDelete);
            this.flowLayoutPanel1.Controls.Add(this.ubtnMoveExam);
            this.flowLayoutPanel1.Controls.Add(this.ubtnLoan);
            this.flowLayoutPanel1.Controls.Add(this.ubtnReturn);
            this.flowLayoutPanel1.Controls.Add(this.ubtnRelocate);
            this.flowLayoutPanel1.Controls.Add(this.ubtnFolderNotes);
            this.flowLayoutPanel1.Controls.Add(this.ubtnFutureLoan);
            this.flowLayoutPanel1.Controls.Add(this.btnRefresh);
            this.flowLayoutPanel1.Controls.Add(this.ubtnClose);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(900, 38);
            this.flowLayoutPanel1.TabIndex = 0;
            InitializeButton(this.ubtnNewFolder, "ubtnNewFolder", "UI.FilmManagement.Buttons.Folder", new System.EventHandler(this.ubtnNewFolder_Click));
            InitializeButton(this.ubtnNewArchive, "ubtnNewArchive", "UI.FilmManagement.Buttons.Archive", new System.EventHandler(this.ubtnNewArchive_Click));
            InitializeButton(this.ubtnEdit, "ubtnEdit", "UI.FilmManagement.Buttons.Edit", new System.EventHandler(this.ubtnEdit_Click));
            InitializeButton(this.ubtnEditSave, "ubtnEditSave", "UI.FilmManagement.Buttons.Edit", new System.EventHandler(this.ubtnEditSave_Click));
            this.ubtnEditSave.Text = "Save Edit";
            InitializeButton(this.ubtnDelete, "ubtnDelete", "UI.FilmManagement.Buttons.Delete", new System.EventHandler(this.ubtnDelete_Click));
            InitializeButton(this.ubtnMoveExam, "ubtnMoveExam", "UI.FilmManagement.Buttons.MoveExam", new System.EventHandler(this.ubtnMoveExam_Click));
            InitializeButton(this.ubtnLoan, "ubtnLoan", "UI.FilmManagement.Buttons.Loan", new System.EventHandler(this.ubtnLoan_Click));
            InitializeButton(this.ubtnReturn, "ubtnReturn", "UI.FilmManagement.Buttons.Return", new System.EventHandler(this.ubtnReturn_Click));
            InitializeButton(this.ubtnRelocate, "ubtnRelocate", "UI.FilmManagement.Buttons.Relocate", new System.EventHandler(this.ubtnRelocate_Click));
            InitializeButton(this.ubtnFolderNotes, "ubtnFolderNotes", "UI.FilmManagement.Buttons.FolderNotes", new System.EventHandler(this.ubtnFolderNotes_Click));
            this.ubtnFolderNotes.Text = "Folder Notes";
            InitializeButton(this.ubtnFutureLoan, "ubtnFutureLoan", "UI.FilmManagement.Buttons.FutureLoan", new System.EventHandler(this.ubtnFutureLoan_Click));
            this.ubtnFutureLoan.Text = "Future Loan";
            InitializeButton(this.ubtnClose, "ubtnClose", null, new System.EventHandler(this.ubtnClose_Click));
            // 
            // btnRefresh
            // 
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(75, 26);
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // cmsColumnChooser
            // 
            this.cmsColumnChooser.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.selectColumnsToolStripMenuItem });
            this.cmsColumnChooser.Name = "cmsColumnChooser";
            // 
            // selectColumnsToolStripMenuItem
            // 
            this.selectColumnsToolStripMenuItem.Name = "selectColumnsToolStripMenuItem";
            this.selectColumnsToolStripMenuItem.Text = "Select Columns...";
            this.selectColumnsToolStripMenuItem.Click += new System.EventHandler(this.selectColumnsToolStripMenuItem_Click);
            // 
            // cmstripGB
            // 
            this.cmstripGB.Name = "cmstripGB";
            // 
            // ugbNew / upccNew: the popup that offers New Folder and New Archive
            // 
            this.ugbNew.Name = "ugbNew";
            this.ugbNew.Size = new System.Drawing.Size(120, 70);
            this.upccNew.PopupControl = this.ugbNew;
            // 
            // FilmManagement
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 650);
            this.Controls.Add(this.pnlMainArea);
            this.Name = "FilmManagement";
            this.Text = "Film and Folder Management";
            this.pnlMainArea.ResumeLayout(false);
            this.ultraGroupBox2.ResumeLayout(false);
            this.ultraGroupBox2.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.cmsColumnChooser.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// One button of the button bar; the permission key is kept in AccessibleName, as the
        /// program's forms do, for the authorization manager.
        /// </summary>
        private static void InitializeButton(Infragistics.Win.Misc.UltraButton aButton, string aName, string aPermission, EventHandler aClick)
        {
            aButton.Name = aName;
            aButton.AccessibleName = aPermission;
            aButton.Size = new System.Drawing.Size(90, 26);
            aButton.Click += aClick;
        }

        #endregion
    }
}
