namespace Velneto.LandeTor.UI.Main_Components.TextSearch
{
    partial class TextSearch
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            splitContainer1.Panel1.Controls.Remove(panelForDW);// need to remove otherwise the caching will be useless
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
            this.components = new System.ComponentModel.Container();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel8 = new System.Windows.Forms.Panel();
            this.btnSaveCriteria = new System.Windows.Forms.Button();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnLastResults = new System.Windows.Forms.Button();
            this.panelForDW = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.gridFiltersList = new System.Windows.Forms.DataGridView();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnRename = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnNewSearch = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemSave = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemRun = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemView = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuNew = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuRename = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel8.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridFiltersList)).BeginInit();
            this.panel3.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "JustTranslate";
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(551, 43);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(98, 25);
            this.btnCancel.TabIndex = 110;
            this.btnCancel.Text = "Close";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.btnCancel);
            this.panel8.Controls.Add(this.btnSaveCriteria);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel8.Location = new System.Drawing.Point(0, 0);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(652, 71);
            this.panel8.TabIndex = 114;
            // 
            // btnSaveCriteria
            // 
            this.btnSaveCriteria.AccessibleName = "UI.ReportSearch.SaveFilter";
            this.btnSaveCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSaveCriteria.Location = new System.Drawing.Point(6, 10);
            this.btnSaveCriteria.Name = "btnSaveCriteria";
            this.btnSaveCriteria.Size = new System.Drawing.Size(128, 25);
            this.btnSaveCriteria.TabIndex = 118;
            this.btnSaveCriteria.Text = "Save Search Criteria";
            this.btnSaveCriteria.UseVisualStyleBackColor = true;
            this.btnSaveCriteria.Click += new System.EventHandler(this.BtnSaveCriteriaClick);
            // 
            // btnSearch
            // 
            this.btnSearch.AccessibleName = "UI.ReportSearch.RunQuery";
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSearch.Location = new System.Drawing.Point(259, 11);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(98, 25);
            this.btnSearch.TabIndex = 102;
            this.btnSearch.Text = "Perform Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.ButtonSearchNowClick);
            // 
            // btnLastResults
            // 
            this.btnLastResults.AccessibleName = "UI.ReportSearch.ViewResults";
            this.btnLastResults.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnLastResults.Location = new System.Drawing.Point(259, 42);
            this.btnLastResults.Name = "btnLastResults";
            this.btnLastResults.Size = new System.Drawing.Size(98, 25);
            this.btnLastResults.TabIndex = 116;
            this.btnLastResults.Text = "View Results";
            this.btnLastResults.UseVisualStyleBackColor = true;
            this.btnLastResults.Click += new System.EventHandler(this.BtnLastResultsClick);
            // 
            // panelForDW
            // 
            this.panelForDW.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelForDW.Location = new System.Drawing.Point(0, 0);
            this.panelForDW.Name = "panelForDW";
            this.panelForDW.Size = new System.Drawing.Size(652, 510);
            this.panelForDW.TabIndex = 9;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(420, 585);
            this.panel1.TabIndex = 113;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.gridFiltersList);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(420, 513);
            this.panel4.TabIndex = 121;
            // 
            // gridFiltersList
            // 
            this.gridFiltersList.AllowUserToAddRows = false;
            this.gridFiltersList.AllowUserToDeleteRows = false;
            this.gridFiltersList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridFiltersList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridFiltersList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.gridFiltersList.Location = new System.Drawing.Point(0, 0);
            this.gridFiltersList.Margin = new System.Windows.Forms.Padding(10);
            this.gridFiltersList.MultiSelect = false;
            this.gridFiltersList.Name = "gridFiltersList";
            this.gridFiltersList.ReadOnly = true;
            this.gridFiltersList.RowHeadersVisible = false;
            this.gridFiltersList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridFiltersList.Size = new System.Drawing.Size(420, 513);
            this.gridFiltersList.TabIndex = 119;
            this.gridFiltersList.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.GridFiltersListCellMouseClick);
            this.gridFiltersList.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.GridFiltersListCellMouseDoubleClick);
            this.gridFiltersList.SelectionChanged += new System.EventHandler(this.GridFiltersListSelectionChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.btnLastResults);
            this.panel3.Controls.Add(this.btnSearch);
            this.panel3.Controls.Add(this.btnRename);
            this.panel3.Controls.Add(this.btnDelete);
            this.panel3.Controls.Add(this.btnNewSearch);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 513);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(420, 72);
            this.panel3.TabIndex = 120;
            // 
            // btnRename
            // 
            this.btnRename.AccessibleName = "UI.ReportSearch.RenameFilter";
            this.btnRename.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRename.Location = new System.Drawing.Point(108, 11);
            this.btnRename.Name = "btnRename";
            this.btnRename.Size = new System.Drawing.Size(98, 25);
            this.btnRename.TabIndex = 122;
            this.btnRename.Text = "Rename";
            this.btnRename.UseVisualStyleBackColor = true;
            this.btnRename.Click += new System.EventHandler(this.BtnRenameClick);
            // 
            // btnDelete
            // 
            this.btnDelete.AccessibleName = "UI.ReportSearch.DeleteFilter";
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDelete.Location = new System.Drawing.Point(108, 41);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(98, 25);
            this.btnDelete.TabIndex = 119;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.BtnDeleteClick);
            // 
            // btnNewSearch
            // 
            this.btnNewSearch.AccessibleName = "UI.ReportSearch.NewFilter";
            this.btnNewSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNewSearch.Location = new System.Drawing.Point(4, 11);
            this.btnNewSearch.Name = "btnNewSearch";
            this.btnNewSearch.Size = new System.Drawing.Size(98, 25);
            this.btnNewSearch.TabIndex = 121;
            this.btnNewSearch.Text = "New Search";
            this.btnNewSearch.UseVisualStyleBackColor = true;
            this.btnNewSearch.Click += new System.EventHandler(this.BtnNewSearchClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemSave,
            this.toolStripMenuItemRun,
            this.toolStripMenuItemView,
            this.toolStripSeparator1,
            this.toolStripMenuNew,
            this.toolStripMenuRename,
            this.toolStripMenuDelete});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(178, 142);
            // 
            // toolStripMenuItemSave
            // 
            this.toolStripMenuItemSave.AccessibleName = "UI.ReportSearch.SaveFilter";
            this.toolStripMenuItemSave.Name = "toolStripMenuItemSave";
            this.toolStripMenuItemSave.Size = new System.Drawing.Size(177, 22);
            this.toolStripMenuItemSave.Text = "Save Search Criteria";
            this.toolStripMenuItemSave.Click += new System.EventHandler(this.ToolStripMenuItemSaveClick);
            // 
            // toolStripMenuItemRun
            // 
            this.toolStripMenuItemRun.AccessibleName = "UI.ReportSearch.RunQuery";
            this.toolStripMenuItemRun.Name = "toolStripMenuItemRun";
            this.toolStripMenuItemRun.Size = new System.Drawing.Size(177, 22);
            this.toolStripMenuItemRun.Text = "Perform Search";
            this.toolStripMenuItemRun.Click += new System.EventHandler(this.ToolStripMenuItemRunClick);
            // 
            // toolStripMenuItemView
            // 
            this.toolStripMenuItemView.AccessibleName = "UI.ReportSearch.ViewResults";
            this.toolStripMenuItemView.Name = "toolStripMenuItemView";
            this.toolStripMenuItemView.Size = new System.Drawing.Size(177, 22);
            this.toolStripMenuItemView.Text = "View Results";
            this.toolStripMenuItemView.Click += new System.EventHandler(this.ToolStripMenuItemViewClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(174, 6);
            // 
            // toolStripMenuNew
            // 
            this.toolStripMenuNew.AccessibleName = "UI.ReportSearch.NewFilter";
            this.toolStripMenuNew.Name = "toolStripMenuNew";
            this.toolStripMenuNew.Size = new System.Drawing.Size(177, 22);
            this.toolStripMenuNew.Text = "New Search";
            this.toolStripMenuNew.Click += new System.EventHandler(this.ToolStripMenuNewClick);
            // 
            // toolStripMenuRename
            // 
            this.toolStripMenuRename.AccessibleName = "UI.ReportSearch.RenameFilter";
            this.toolStripMenuRename.Name = "toolStripMenuRename";
            this.toolStripMenuRename.Size = new System.Drawing.Size(177, 22);
            this.toolStripMenuRename.Text = "Rename";
            this.toolStripMenuRename.Click += new System.EventHandler(this.ToolStripMenuRenameClick);
            // 
            // toolStripMenuDelete
            // 
            this.toolStripMenuDelete.AccessibleName = "UI.ReportSearch.DeleteFilter";
            this.toolStripMenuDelete.Name = "toolStripMenuDelete";
            this.toolStripMenuDelete.Size = new System.Drawing.Size(177, 22);
            this.toolStripMenuDelete.Text = "Delete";
            this.toolStripMenuDelete.Click += new System.EventHandler(this.ToolStripMenuDeleteClick);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(420, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panelForDW);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel8);
            this.splitContainer1.Size = new System.Drawing.Size(652, 585);
            this.splitContainer1.SplitterDistance = 510;
            this.splitContainer1.TabIndex = 114;
            // 
            // TextSearch
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Silver;
            this.ClientSize = new System.Drawing.Size(1072, 585);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(730, 419);
            this.Name = "TextSearch";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TextSearchFormClosing);
            this.Load += new System.EventHandler(this.TextSearchFormLoad);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(TextSearchLayout);
            this.panel8.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridFiltersList)).EndInit();
            this.panel3.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panelForDW;
        private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnLastResults;
        private System.Windows.Forms.Button btnSaveCriteria;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.DataGridView gridFiltersList;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button btnNewSearch;
        private System.Windows.Forms.Button btnRename;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSave;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRun;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemView;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuNew;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuRename;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuDelete;
        private System.Windows.Forms.SplitContainer splitContainer1;
    }
}
