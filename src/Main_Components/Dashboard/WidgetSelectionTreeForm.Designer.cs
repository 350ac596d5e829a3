namespace Velneto.LandeTor.UI.Main_Components.Dashboard
{
    partial class WidgetSelectionTreeForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WidgetSelectionTreeForm));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ugbWidgets = new Infragistics.Win.Misc.UltraGroupBox();
            this.utWidgetTree = new Velneto.LandeTor.r2Common.Controls.SearchTreeView.UltraSearchTree();
            this.ugbWidgetSettings = new Infragistics.Win.Misc.UltraGroupBox();
            this.pnlSettings = new Infragistics.Win.Misc.UltraPanel();
            this.widgetSettingsControl1 = new Velneto.LandeTor.r2Dashboard.Controls.WidgetSettingsControl();
            this.pnlBottomPanel = new Infragistics.Win.Misc.UltraPanel();
            this.btnOK = new Infragistics.Win.Misc.UltraButton();
            this.btnCancel = new Infragistics.Win.Misc.UltraButton();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.ultraFormManager1 = new Infragistics.Win.UltraWinForm.UltraFormManager(this.components);
            this._RISForm_UltraFormManager_Dock_Area_Left = new Infragistics.Win.UltraWinForm.UltraFormDockArea();
            this._RISForm_UltraFormManager_Dock_Area_Right = new Infragistics.Win.UltraWinForm.UltraFormDockArea();
            this._RISForm_UltraFormManager_Dock_Area_Top = new Infragistics.Win.UltraWinForm.UltraFormDockArea();
            this._RISForm_UltraFormManager_Dock_Area_Bottom = new Infragistics.Win.UltraWinForm.UltraFormDockArea();
            this.ultraDockManager1 = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._WidgetSelectionTreeFormUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._WidgetSelectionTreeFormUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._WidgetSelectionTreeFormUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._WidgetSelectionTreeFormUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._WidgetSelectionTreeFormAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.ultraPanel1 = new Infragistics.Win.Misc.UltraPanel();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbWidgets)).BeginInit();
            this.ugbWidgets.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbWidgetSettings)).BeginInit();
            this.ugbWidgetSettings.SuspendLayout();
            this.pnlSettings.ClientArea.SuspendLayout();
            this.pnlSettings.SuspendLayout();
            this.pnlBottomPanel.ClientArea.SuspendLayout();
            this.pnlBottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFormManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.ultraPanel1.ClientArea.SuspendLayout();
            this.ultraPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 401F));
            this.tableLayoutPanel1.Controls.Add(this.ugbWidgets, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ugbWidgetSettings, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(814, 627);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // ugbWidgets
            // 
            appearance1.BackColor = System.Drawing.Color.White;
            this.ugbWidgets.Appearance = appearance1;
            this.ugbWidgets.Controls.Add(this.utWidgetTree);
            this.ugbWidgets.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugbWidgets.Location = new System.Drawing.Point(3, 3);
            this.ugbWidgets.Name = "ugbWidgets";
            this.ugbWidgets.Size = new System.Drawing.Size(407, 621);
            this.ugbWidgets.StyleSetName = "DashboardForm";
            this.ugbWidgets.TabIndex = 0;
            this.ugbWidgets.Text = "KPIs";
            this.ugbWidgets.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2003;
            // 
            // utWidgetTree
            // 
            this.utWidgetTree.AutoSize = true;
            this.utWidgetTree.BackColor = System.Drawing.SystemColors.Control;
            this.utWidgetTree.CheckRecursively = false;
            this.utWidgetTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.utWidgetTree.ExternamToolTipsProvider = null;
            this.utWidgetTree.Location = new System.Drawing.Point(3, 16);
            this.utWidgetTree.Name = "utWidgetTree";
            this.utWidgetTree.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.Default;
            this.utWidgetTree.SearchBoxVisible = true;
            this.utWidgetTree.SelectedNodesKeys = ((System.Collections.Generic.List<string>)(resources.GetObject("utWidgetTree.SelectedNodesKeys")));
            this.utWidgetTree.Size = new System.Drawing.Size(401, 602);
            this.utWidgetTree.TabIndex = 0;
            this.utWidgetTree.TreeStyleSetName = "";
            // 
            // ugbWidgetSettings
            // 
            appearance2.BackColor = System.Drawing.Color.White;
            this.ugbWidgetSettings.Appearance = appearance2;
            this.ugbWidgetSettings.Controls.Add(this.pnlSettings);
            this.ugbWidgetSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugbWidgetSettings.Location = new System.Drawing.Point(416, 3);
            this.ugbWidgetSettings.Name = "ugbWidgetSettings";
            this.ugbWidgetSettings.Size = new System.Drawing.Size(395, 621);
            this.ugbWidgetSettings.StyleSetName = "DashboardForm";
            this.ugbWidgetSettings.TabIndex = 1;
            this.ugbWidgetSettings.Text = "KPI Settings";
            this.ugbWidgetSettings.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2003;
            // 
            // pnlSettings
            // 
            appearance3.BackColor = System.Drawing.Color.White;
            this.pnlSettings.Appearance = appearance3;
            this.pnlSettings.AutoSize = true;
            // 
            // pnlSettings.ClientArea
            // 
            this.pnlSettings.ClientArea.Controls.Add(this.widgetSettingsControl1);
            this.pnlSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSettings.Location = new System.Drawing.Point(3, 16);
            this.pnlSettings.Margin = new System.Windows.Forms.Padding(1);
            this.pnlSettings.Name = "pnlSettings";
            this.pnlSettings.Size = new System.Drawing.Size(389, 602);
            this.pnlSettings.StyleSetName = "DashboardForm";
            this.pnlSettings.TabIndex = 0;
            // 
            // widgetSettingsControl1
            // 
            this.widgetSettingsControl1.AutoSize = true;
            this.widgetSettingsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.widgetSettingsControl1.DrillDownWorklistName = "";
            this.widgetSettingsControl1.IsAutoRefresh = true;
            this.widgetSettingsControl1.IsFilterLocked = false;
            this.widgetSettingsControl1.Location = new System.Drawing.Point(0, 0);
            this.widgetSettingsControl1.Name = "widgetSettingsControl1";
            this.widgetSettingsControl1.Size = new System.Drawing.Size(389, 602);
            this.widgetSettingsControl1.TabIndex = 0;
            this.widgetSettingsControl1.WidgetName = "";
            // 
            // pnlBottomPanel
            // 
            appearance4.BackColor = System.Drawing.Color.White;
            this.pnlBottomPanel.Appearance = appearance4;
            // 
            // pnlBottomPanel.ClientArea
            // 
            this.pnlBottomPanel.ClientArea.Controls.Add(this.btnOK);
            this.pnlBottomPanel.ClientArea.Controls.Add(this.btnCancel);
            this.pnlBottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottomPanel.Location = new System.Drawing.Point(0, 627);
            this.pnlBottomPanel.Name = "pnlBottomPanel";
            this.pnlBottomPanel.Size = new System.Drawing.Size(814, 34);
            this.pnlBottomPanel.StyleSetName = "DashboardForm";
            this.pnlBottomPanel.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(88)))), ((int)(((byte)(119)))));
            appearance5.ForeColor = System.Drawing.Color.White;
            this.btnOK.Appearance = appearance5;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(646, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.ShowFocusRect = false;
            this.btnOK.ShowOutline = false;
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.StyleSetName = "DashboardForm";
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.btnOK.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(88)))), ((int)(((byte)(119)))));
            appearance6.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Appearance = appearance6;
            this.btnCancel.Location = new System.Drawing.Point(727, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.ShowFocusRect = false;
            this.btnCancel.ShowOutline = false;
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.StyleSetName = "DashboardForm";
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.btnCancel.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // ultraFormManager1
            // 
            this.ultraFormManager1.Form = this;
            appearance7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(88)))), ((int)(((byte)(119)))));
            appearance7.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(88)))), ((int)(((byte)(119)))));
            appearance7.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.ultraFormManager1.FormStyleSettings.CaptionAreaActiveAppearance = appearance7;
            appearance8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(88)))), ((int)(((byte)(119)))));
            appearance8.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(88)))), ((int)(((byte)(119)))));
            appearance8.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.ultraFormManager1.FormStyleSettings.CaptionAreaAppearance = appearance8;
            this.ultraFormManager1.FormStyleSettings.Style = Infragistics.Win.UltraWinForm.UltraFormStyle.Office2013;
            this.ultraFormManager1.StyleSetName = "DashboardForm";
            this.ultraFormManager1.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            // 
            // _RISForm_UltraFormManager_Dock_Area_Left
            // 
            this._RISForm_UltraFormManager_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._RISForm_UltraFormManager_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(88)))), ((int)(((byte)(119)))));
            this._RISForm_UltraFormManager_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinForm.DockedPosition.Left;
            this._RISForm_UltraFormManager_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._RISForm_UltraFormManager_Dock_Area_Left.FormManager = this.ultraFormManager1;
            this._RISForm_UltraFormManager_Dock_Area_Left.InitialResizeAreaExtent = 1;
            this._RISForm_UltraFormManager_Dock_Area_Left.Location = new System.Drawing.Point(0, 30);
            this._RISForm_UltraFormManager_Dock_Area_Left.Name = "_RISForm_UltraFormManager_Dock_Area_Left";
            this._RISForm_UltraFormManager_Dock_Area_Left.Size = new System.Drawing.Size(1, 661);
            this._RISForm_UltraFormManager_Dock_Area_Left.StyleSetName = "DashboardForm";
            // 
            // _RISForm_UltraFormManager_Dock_Area_Right
            // 
            this._RISForm_UltraFormManager_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._RISForm_UltraFormManager_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(88)))), ((int)(((byte)(119)))));
            this._RISForm_UltraFormManager_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinForm.DockedPosition.Right;
            this._RISForm_UltraFormManager_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._RISForm_UltraFormManager_Dock_Area_Right.FormManager = this.ultraFormManager1;
            this._RISForm_UltraFormManager_Dock_Area_Right.InitialResizeAreaExtent = 1;
            this._RISForm_UltraFormManager_Dock_Area_Right.Location = new System.Drawing.Point(815, 30);
            this._RISForm_UltraFormManager_Dock_Area_Right.Name = "_RISForm_UltraFormManager_Dock_Area_Right";
            this._RISForm_UltraFormManager_Dock_Area_Right.Size = new System.Drawing.Size(1, 661);
            this._RISForm_UltraFormManager_Dock_Area_Right.StyleSetName = "DashboardForm";
            // 
            // _RISForm_UltraFormManager_Dock_Area_Top
            // 
            this._RISForm_UltraFormManager_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._RISForm_UltraFormManager_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(88)))), ((int)(((byte)(119)))));
            this._RISForm_UltraFormManager_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinForm.DockedPosition.Top;
            this._RISForm_UltraFormManager_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._RISForm_UltraFormManager_Dock_Area_Top.FormManager = this.ultraFormManager1;
            this._RISForm_UltraFormManager_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._RISForm_UltraFormManager_Dock_Area_Top.Name = "_RISForm_UltraFormManager_Dock_Area_Top";
            this._RISForm_UltraFormManager_Dock_Area_Top.Size = new System.Drawing.Size(816, 30);
            this._RISForm_UltraFormManager_Dock_Area_Top.StyleSetName = "DashboardForm";
            // 
            // _RISForm_UltraFormManager_Dock_Area_Bottom
            // 
            this._RISForm_UltraFormManager_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._RISForm_UltraFormManager_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(88)))), ((int)(((byte)(119)))));
            this._RISForm_UltraFormManager_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinForm.DockedPosition.Bottom;
            this._RISForm_UltraFormManager_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._RISForm_UltraFormManager_Dock_Area_Bottom.FormManager = this.ultraFormManager1;
            this._RISForm_UltraFormManager_Dock_Area_Bottom.InitialResizeAreaExtent = 1;
            this._RISForm_UltraFormManager_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 691);
            this._RISForm_UltraFormManager_Dock_Area_Bottom.Name = "_RISForm_UltraFormManager_Dock_Area_Bottom";
            this._RISForm_UltraFormManager_Dock_Area_Bottom.Size = new System.Drawing.Size(816, 1);
            this._RISForm_UltraFormManager_Dock_Area_Bottom.StyleSetName = "DashboardForm";
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.CompressUnpinnedTabs = false;
            this.ultraDockManager1.HostControl = this;
            this.ultraDockManager1.StyleSetName = "DashboardForm";
            // 
            // _WidgetSelectionTreeFormUnpinnedTabAreaLeft
            // 
            this._WidgetSelectionTreeFormUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._WidgetSelectionTreeFormUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._WidgetSelectionTreeFormUnpinnedTabAreaLeft.Location = new System.Drawing.Point(1, 30);
            this._WidgetSelectionTreeFormUnpinnedTabAreaLeft.Name = "_WidgetSelectionTreeFormUnpinnedTabAreaLeft";
            this._WidgetSelectionTreeFormUnpinnedTabAreaLeft.Owner = this.ultraDockManager1;
            this._WidgetSelectionTreeFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 661);
            this._WidgetSelectionTreeFormUnpinnedTabAreaLeft.TabIndex = 6;
            // 
            // _WidgetSelectionTreeFormUnpinnedTabAreaRight
            // 
            this._WidgetSelectionTreeFormUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._WidgetSelectionTreeFormUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._WidgetSelectionTreeFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(815, 30);
            this._WidgetSelectionTreeFormUnpinnedTabAreaRight.Name = "_WidgetSelectionTreeFormUnpinnedTabAreaRight";
            this._WidgetSelectionTreeFormUnpinnedTabAreaRight.Owner = this.ultraDockManager1;
            this._WidgetSelectionTreeFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 661);
            this._WidgetSelectionTreeFormUnpinnedTabAreaRight.TabIndex = 7;
            // 
            // _WidgetSelectionTreeFormUnpinnedTabAreaTop
            // 
            this._WidgetSelectionTreeFormUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._WidgetSelectionTreeFormUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._WidgetSelectionTreeFormUnpinnedTabAreaTop.Location = new System.Drawing.Point(1, 30);
            this._WidgetSelectionTreeFormUnpinnedTabAreaTop.Name = "_WidgetSelectionTreeFormUnpinnedTabAreaTop";
            this._WidgetSelectionTreeFormUnpinnedTabAreaTop.Owner = this.ultraDockManager1;
            this._WidgetSelectionTreeFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(814, 0);
            this._WidgetSelectionTreeFormUnpinnedTabAreaTop.TabIndex = 8;
            // 
            // _WidgetSelectionTreeFormUnpinnedTabAreaBottom
            // 
            this._WidgetSelectionTreeFormUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._WidgetSelectionTreeFormUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._WidgetSelectionTreeFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(1, 691);
            this._WidgetSelectionTreeFormUnpinnedTabAreaBottom.Name = "_WidgetSelectionTreeFormUnpinnedTabAreaBottom";
            this._WidgetSelectionTreeFormUnpinnedTabAreaBottom.Owner = this.ultraDockManager1;
            this._WidgetSelectionTreeFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(814, 0);
            this._WidgetSelectionTreeFormUnpinnedTabAreaBottom.TabIndex = 9;
            // 
            // _WidgetSelectionTreeFormAutoHideControl
            // 
            this._WidgetSelectionTreeFormAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._WidgetSelectionTreeFormAutoHideControl.Location = new System.Drawing.Point(1, 30);
            this._WidgetSelectionTreeFormAutoHideControl.Name = "_WidgetSelectionTreeFormAutoHideControl";
            this._WidgetSelectionTreeFormAutoHideControl.Owner = this.ultraDockManager1;
            this._WidgetSelectionTreeFormAutoHideControl.Size = new System.Drawing.Size(0, 613);
            this._WidgetSelectionTreeFormAutoHideControl.TabIndex = 10;
            // 
            // ultraPanel1
            // 
            // 
            // ultraPanel1.ClientArea
            // 
            this.ultraPanel1.ClientArea.Controls.Add(this.tableLayoutPanel1);
            this.ultraPanel1.ClientArea.Controls.Add(this.pnlBottomPanel);
            this.ultraPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraPanel1.Location = new System.Drawing.Point(1, 30);
            this.ultraPanel1.Name = "ultraPanel1";
            this.ultraPanel1.Size = new System.Drawing.Size(814, 661);
            this.ultraPanel1.StyleSetName = "DashboardForm";
            this.ultraPanel1.TabIndex = 11;
            // 
            // WidgetSelectionTreeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(816, 692);
            this.ControlBox = false;
            this.Controls.Add(this._WidgetSelectionTreeFormAutoHideControl);
            this.Controls.Add(this.ultraPanel1);
            this.Controls.Add(this._WidgetSelectionTreeFormUnpinnedTabAreaTop);
            this.Controls.Add(this._WidgetSelectionTreeFormUnpinnedTabAreaBottom);
            this.Controls.Add(this._WidgetSelectionTreeFormUnpinnedTabAreaLeft);
            this.Controls.Add(this._WidgetSelectionTreeFormUnpinnedTabAreaRight);
            this.Controls.Add(this._RISForm_UltraFormManager_Dock_Area_Left);
            this.Controls.Add(this._RISForm_UltraFormManager_Dock_Area_Right);
            this.Controls.Add(this._RISForm_UltraFormManager_Dock_Area_Top);
            this.Controls.Add(this._RISForm_UltraFormManager_Dock_Area_Bottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "WidgetSelectionTreeForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "KPI Selection";
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugbWidgets)).EndInit();
            this.ugbWidgets.ResumeLayout(false);
            this.ugbWidgets.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbWidgetSettings)).EndInit();
            this.ugbWidgetSettings.ResumeLayout(false);
            this.ugbWidgetSettings.PerformLayout();
            this.pnlSettings.ClientArea.ResumeLayout(false);
            this.pnlSettings.ClientArea.PerformLayout();
            this.pnlSettings.ResumeLayout(false);
            this.pnlSettings.PerformLayout();
            this.pnlBottomPanel.ClientArea.ResumeLayout(false);
            this.pnlBottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFormManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.ultraPanel1.ClientArea.ResumeLayout(false);
            this.ultraPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Infragistics.Win.Misc.UltraGroupBox ugbWidgets;
        private Infragistics.Win.Misc.UltraGroupBox ugbWidgetSettings;
        private Infragistics.Win.Misc.UltraPanel pnlBottomPanel;
        private Infragistics.Win.Misc.UltraButton btnOK;
        private Infragistics.Win.Misc.UltraButton btnCancel;
        private Velneto.LandeTor.r2Common.Controls.SearchTreeView.UltraSearchTree utWidgetTree;
        private Infragistics.Win.Misc.UltraPanel pnlSettings;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private r2Dashboard.Controls.WidgetSettingsControl widgetSettingsControl1;
        private Infragistics.Win.UltraWinForm.UltraFormDockArea _RISForm_UltraFormManager_Dock_Area_Left;
        private Infragistics.Win.UltraWinForm.UltraFormManager ultraFormManager1;
        private Infragistics.Win.UltraWinForm.UltraFormDockArea _RISForm_UltraFormManager_Dock_Area_Right;
        private Infragistics.Win.UltraWinForm.UltraFormDockArea _RISForm_UltraFormManager_Dock_Area_Top;
        private Infragistics.Win.UltraWinForm.UltraFormDockArea _RISForm_UltraFormManager_Dock_Area_Bottom;
        private Infragistics.Win.UltraWinDock.UltraDockManager ultraDockManager1;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _WidgetSelectionTreeFormUnpinnedTabAreaLeft;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _WidgetSelectionTreeFormUnpinnedTabAreaRight;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _WidgetSelectionTreeFormUnpinnedTabAreaTop;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _WidgetSelectionTreeFormUnpinnedTabAreaBottom;
        private Infragistics.Win.UltraWinDock.AutoHideControl _WidgetSelectionTreeFormAutoHideControl;
        private Infragistics.Win.Misc.UltraPanel ultraPanel1;

    }
}
