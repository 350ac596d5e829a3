namespace Velneto.LandeTor.UI.Main_Components.ResourceCalendar {
	partial class ResourceScheduleView {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResourceScheduleView));
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinEditors.DropDownEditorButton dropDownEditorButton1 = new Infragistics.Win.UltraWinEditors.DropDownEditorButton("Cal");
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.btnOK = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
			this.btnPrint = new System.Windows.Forms.Button();
			this.cmbPrinters = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
			this.lblPrinters = new System.Windows.Forms.Label();
			this.ugModalityUsage = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
			this.lblPerson = new System.Windows.Forms.Label();
			this.cbxPerson = new System.Windows.Forms.ComboBox();
			this.lblDate = new System.Windows.Forms.Label();
			this.dtDate = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker();
			this.btnApply = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
			this.windowDockingArea1.SuspendLayout();
			this.dockableWindow1.SuspendLayout();
			this.windowDockingArea3.SuspendLayout();
			this.windowDockingArea2.SuspendLayout();
			this.dockableWindow2.SuspendLayout();
			this.dockableWindow3.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ugModalityUsage)).BeginInit();
			this.flowLayoutPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dtDate)).BeginInit();
			this.SuspendLayout();
			// 
			// ultraDockManager1
			// 
			this.ultraDockManager1.DefaultGroupSettings.ForceSerialization = true;
			this.ultraDockManager1.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
			this.ultraDockManager1.DefaultPaneSettings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
			this.ultraDockManager1.DefaultPaneSettings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False;
			this.ultraDockManager1.NavigatorSettings.PaneListMaxColumns = 1;
			// 
			// _RISFormUnpinnedTabAreaBottom
			// 
			this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 421);
			this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(756, 0);
			// 
			// _RISFormUnpinnedTabAreaTop
			// 
			this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(756, 0);
			// 
			// _RISFormUnpinnedTabAreaRight
			// 
			this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(756, 0);
			this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 421);
			// 
			// _RISFormUnpinnedTabAreaLeft
			// 
			this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 421);
			// 
			// pnlPatientIdentification
			// 
			this.pnlPatientIdentification.Size = new System.Drawing.Size(756, 77);
			// 
			// windowDockingArea1
			// 
			this.windowDockingArea1.Size = new System.Drawing.Size(756, 100);
			// 
			// dockableWindow1
			// 
			this.dockableWindow1.Size = new System.Drawing.Size(756, 95);
			this.dockableWindow1.TabIndex = 38;
			// 
			// dockableWindow2
			// 
			this.dockableWindow2.TabIndex = 40;
			// 
			// dockableWindow3
			// 
			this.dockableWindow3.TabIndex = 39;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.btnOK);
			this.flowLayoutPanel1.Controls.Add(this.btnPrint);
			this.flowLayoutPanel1.Controls.Add(this.cmbPrinters);
			this.flowLayoutPanel1.Controls.Add(this.lblPrinters);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 388);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(756, 33);
			this.flowLayoutPanel1.TabIndex = 3;
			// 
			// btnOK
			// 
			this.btnOK.AccessibleName = "UI.Misc.PrintSchedule.OpenForm";
			this.btnOK.ActionSucceeded = true;
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.AsyncSave = false;
			this.btnOK.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnOK.DisplayText = "Close";
			this.btnOK.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("btnOK.ExtraSaveArgs")));
			this.btnOK.FitWidthToText = false;
			this.btnOK.ForceSave = false;
			this.btnOK.Location = new System.Drawing.Point(678, 3);
			this.btnOK.Name = "btnOK";
			this.btnOK.ParentContextForm = null;
			this.btnOK.ParentControl = null;
			this.btnOK.Size = new System.Drawing.Size(75, 25);
			this.btnOK.TabIndex = 43;
			this.btnOK.WebServiceMethod = "";
			// 
			// btnPrint
			// 
			this.btnPrint.AccessibleName = "UI.Misc.PrintSchedule.OpenForm";
			this.btnPrint.Location = new System.Drawing.Point(597, 3);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(75, 25);
			this.btnPrint.TabIndex = 44;
			this.btnPrint.Text = "Print";
			this.btnPrint.UseVisualStyleBackColor = true;
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// cmbPrinters
			// 
			this.cmbPrinters.AllowDefaultsToAddInactiveItems = true;
			this.cmbPrinters.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cmbPrinters.FormattingEnabled = true;
			this.cmbPrinters.Location = new System.Drawing.Point(404, 4);
			this.cmbPrinters.Margin = new System.Windows.Forms.Padding(2, 4, 2, 2);
			this.cmbPrinters.Name = "cmbPrinters";
			this.cmbPrinters.Size = new System.Drawing.Size(188, 21);
			this.cmbPrinters.TabIndex = 45;
			this.cmbPrinters.Visible = false;
			// 
			// lblPrinters
			// 
			this.lblPrinters.AccessibleName = "";
			this.lblPrinters.AutoSize = true;
			this.lblPrinters.Location = new System.Drawing.Point(354, 8);
			this.lblPrinters.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
			this.lblPrinters.Name = "lblPrinters";
			this.lblPrinters.Size = new System.Drawing.Size(45, 13);
			this.lblPrinters.TabIndex = 46;
			this.lblPrinters.Text = "Printers:";
			this.lblPrinters.Visible = false;
			// 
			// ugModalityUsage
			// 
			appearance1.BackColor = System.Drawing.SystemColors.Window;
			appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			this.ugModalityUsage.DisplayLayout.Appearance = appearance1;
			this.ugModalityUsage.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.ugModalityUsage.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
			appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance2.BorderColor = System.Drawing.SystemColors.Window;
			this.ugModalityUsage.DisplayLayout.GroupByBox.Appearance = appearance2;
			appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ugModalityUsage.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
			this.ugModalityUsage.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance4.BackColor2 = System.Drawing.SystemColors.Control;
			appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ugModalityUsage.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
			this.ugModalityUsage.DisplayLayout.MaxColScrollRegions = 1;
			this.ugModalityUsage.DisplayLayout.MaxRowScrollRegions = 1;
			appearance5.BackColor = System.Drawing.SystemColors.Window;
			appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ugModalityUsage.DisplayLayout.Override.ActiveCellAppearance = appearance5;
			appearance6.BackColor = System.Drawing.SystemColors.Highlight;
			appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.ugModalityUsage.DisplayLayout.Override.ActiveRowAppearance = appearance6;
			this.ugModalityUsage.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.ugModalityUsage.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.ugModalityUsage.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			this.ugModalityUsage.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.ugModalityUsage.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance7.BackColor = System.Drawing.SystemColors.Window;
			this.ugModalityUsage.DisplayLayout.Override.CardAreaAppearance = appearance7;
			appearance8.BorderColor = System.Drawing.Color.Silver;
			appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this.ugModalityUsage.DisplayLayout.Override.CellAppearance = appearance8;
			this.ugModalityUsage.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
			this.ugModalityUsage.DisplayLayout.Override.CellPadding = 0;
			appearance9.BackColor = System.Drawing.SystemColors.Control;
			appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance9.BorderColor = System.Drawing.SystemColors.Window;
			this.ugModalityUsage.DisplayLayout.Override.GroupByRowAppearance = appearance9;
			appearance10.TextHAlignAsString = "Left";
			this.ugModalityUsage.DisplayLayout.Override.HeaderAppearance = appearance10;
			this.ugModalityUsage.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.ugModalityUsage.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
			appearance11.BackColor = System.Drawing.SystemColors.Window;
			appearance11.BorderColor = System.Drawing.Color.Silver;
			this.ugModalityUsage.DisplayLayout.Override.RowAppearance = appearance11;
			this.ugModalityUsage.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.ugModalityUsage.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.ugModalityUsage.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.ugModalityUsage.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			this.ugModalityUsage.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			this.ugModalityUsage.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.CellsOnly;
			appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
			this.ugModalityUsage.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
			this.ugModalityUsage.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.ugModalityUsage.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.ugModalityUsage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ugModalityUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ugModalityUsage.Location = new System.Drawing.Point(0, 140);
			this.ugModalityUsage.Name = "ugModalityUsage";
			this.ugModalityUsage.Size = new System.Drawing.Size(756, 248);
			this.ugModalityUsage.TabIndex = 36;
			this.ugModalityUsage.Text = "ultraGrid1";
			// 
			// flowLayoutPanel2
			// 
			this.flowLayoutPanel2.AccessibleName = "";
			this.flowLayoutPanel2.Controls.Add(this.lblPerson);
			this.flowLayoutPanel2.Controls.Add(this.cbxPerson);
			this.flowLayoutPanel2.Controls.Add(this.lblDate);
			this.flowLayoutPanel2.Controls.Add(this.dtDate);
			this.flowLayoutPanel2.Controls.Add(this.btnApply);
			this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 100);
			this.flowLayoutPanel2.Name = "flowLayoutPanel2";
			this.flowLayoutPanel2.Padding = new System.Windows.Forms.Padding(5, 5, 0, 0);
			this.flowLayoutPanel2.Size = new System.Drawing.Size(756, 40);
			this.flowLayoutPanel2.TabIndex = 37;
			// 
			// lblPerson
			// 
			this.lblPerson.AccessibleName = "UI.Misc.PrintSchedule.SelectOtherResources";
			this.lblPerson.AutoSize = true;
			this.lblPerson.Location = new System.Drawing.Point(8, 15);
			this.lblPerson.Margin = new System.Windows.Forms.Padding(3, 10, 3, 0);
			this.lblPerson.Name = "lblPerson";
			this.lblPerson.Size = new System.Drawing.Size(56, 13);
			this.lblPerson.TabIndex = 2;
			this.lblPerson.Text = "Resource:";
			// 
			// cbxPerson
			// 
			this.cbxPerson.AccessibleName = "UI.Misc.PrintSchedule.SelectOtherResources";
			this.cbxPerson.FormattingEnabled = true;
			this.cbxPerson.Location = new System.Drawing.Point(70, 11);
			this.cbxPerson.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
			this.cbxPerson.Name = "cbxPerson";
			this.cbxPerson.Size = new System.Drawing.Size(121, 21);
			this.cbxPerson.TabIndex = 1;
			this.cbxPerson.SelectedIndexChanged += new System.EventHandler(this.cbxPerson_SelectedIndexChanged);
			// 
			// lblDate
			// 
			this.lblDate.AccessibleName = "";
			this.lblDate.AutoSize = true;
			this.lblDate.Location = new System.Drawing.Point(197, 15);
			this.lblDate.Margin = new System.Windows.Forms.Padding(3, 10, 3, 0);
			this.lblDate.Name = "lblDate";
			this.lblDate.Size = new System.Drawing.Size(33, 13);
			this.lblDate.TabIndex = 3;
			this.lblDate.Text = "Date:";
			// 
			// dtDate
			// 
			this.dtDate.AccessibleName = "";
			this.dtDate.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			dropDownEditorButton1.ButtonStyle = Infragistics.Win.UIElementButtonStyle.PopupSoftBorderless;
			dropDownEditorButton1.Key = "Cal";
			this.dtDate.ButtonsRight.Add(dropDownEditorButton1);
			this.dtDate.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
			this.dtDate.Location = new System.Drawing.Point(236, 11);
			this.dtDate.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
			this.dtDate.Name = "dtDate";
			this.dtDate.Size = new System.Drawing.Size(106, 17);
			this.dtDate.TabIndex = 0;
			this.dtDate.ValueChanged += new System.EventHandler(this.dtDate_ValueChanged);
			// 
			// btnApply
			// 
			this.btnApply.AccessibleName = "";
			this.btnApply.Location = new System.Drawing.Point(348, 8);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(75, 25);
			this.btnApply.TabIndex = 4;
			this.btnApply.Text = "Generate";
			this.btnApply.UseVisualStyleBackColor = true;
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// ResourceScheduleView
			// 
			this.AccessibleName = "UI.Misc.PrintSchedule.OpenForm";
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(756, 421);
			this.Controls.Add(this.ugModalityUsage);
			this.Controls.Add(this.flowLayoutPanel2);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Name = "ResourceScheduleView";
			this.Text = "Print Schedule";
			this.Load += new System.EventHandler(this.ResourceScheduleView_Load);
			this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
			this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
			this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
			this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
			this.Controls.SetChildIndex(this.windowDockingArea1, 0);
			this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
			this.Controls.SetChildIndex(this.flowLayoutPanel2, 0);
			this.Controls.SetChildIndex(this.ugModalityUsage, 0);
			this.Controls.SetChildIndex(this.windowDockingArea3, 0);
			this.Controls.SetChildIndex(this.windowDockingArea2, 0);
			this.Controls.SetChildIndex(this._RISFormAutoHideControl, 0);
			((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
			this.windowDockingArea1.ResumeLayout(false);
			this.dockableWindow1.ResumeLayout(false);
			this.dockableWindow1.PerformLayout();
			this.windowDockingArea3.ResumeLayout(false);
			this.windowDockingArea2.ResumeLayout(false);
			this.dockableWindow2.ResumeLayout(false);
			this.dockableWindow2.PerformLayout();
			this.dockableWindow3.ResumeLayout(false);
			this.dockableWindow3.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ugModalityUsage)).EndInit();
			this.flowLayoutPanel2.ResumeLayout(false);
			this.flowLayoutPanel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dtDate)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private Velneto.LandeTor.UI.Main_Components.WorkItems.OK btnOK;
		private Infragistics.Win.UltraWinGrid.UltraGrid ugModalityUsage;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
		private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker dtDate;
		private System.Windows.Forms.Label lblPerson;
		private System.Windows.Forms.ComboBox cbxPerson;
		private System.Windows.Forms.Label lblDate;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.Button btnPrint;
		private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox cmbPrinters;
		private System.Windows.Forms.Label lblPrinters;
	}
}
