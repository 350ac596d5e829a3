namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ModalityAvailability {
	partial class ContextAwareModalityAvailabilityException {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			// unregister events
			Velneto.LandeTor.Datastore.RISDataStore.getInstance().LookupTableChanged -= new Velneto.LandeTor.Datastore.RISDataStore.LookupTableChangedHandler(this.ContextAwareModalityAvailabilityException_LookupTableChanged);
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareModalityAvailabilityException));
			Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
			Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance35 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance36 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance37 = new Infragistics.Win.Appearance();
			this.dgExceptions = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.cmsExceptions = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnEdit = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnOK = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnPrev = new System.Windows.Forms.Button();
			this.rbAll = new System.Windows.Forms.RadioButton();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnCal = new System.Windows.Forms.Button();
			this.rbByMonth = new System.Windows.Forms.RadioButton();
			this.rbByDay = new System.Windows.Forms.RadioButton();
			this.dtCurrent = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker();
			this.gbxExceptions = new Infragistics.Win.Misc.UltraGroupBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.gbForSelected = new Infragistics.Win.Misc.UltraGroupBox();
			this.btnScheduleRefresh = new System.Windows.Forms.Button();
			this.btnEditAppointment = new System.Windows.Forms.Button();
			this.ugAppointmentsBooked = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.cmsAppointments = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.editAppointmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.btnCancel = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.ttExceptions = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dgExceptions)).BeginInit();
			this.cmsExceptions.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dtCurrent)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gbxExceptions)).BeginInit();
			this.gbxExceptions.SuspendLayout();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbForSelected)).BeginInit();
			this.gbForSelected.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ugAppointmentsBooked)).BeginInit();
			this.cmsAppointments.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// dgExceptions
			// 
			this.dgExceptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dgExceptions.ContextMenuStrip = this.cmsExceptions;
			appearance3.BackColor = System.Drawing.SystemColors.Window;
			appearance3.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			this.dgExceptions.DisplayLayout.Appearance = appearance3;
			ultraGridBand1.UseRowLayout = true;
			this.dgExceptions.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
			this.dgExceptions.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			appearance7.BackColor = System.Drawing.SystemColors.ActiveBorder;
			appearance7.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance7.BorderColor = System.Drawing.SystemColors.Window;
			this.dgExceptions.DisplayLayout.GroupByBox.Appearance = appearance7;
			appearance8.ForeColor = System.Drawing.SystemColors.GrayText;
			this.dgExceptions.DisplayLayout.GroupByBox.BandLabelAppearance = appearance8;
			this.dgExceptions.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			appearance9.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance9.BackColor2 = System.Drawing.SystemColors.Control;
			appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance9.ForeColor = System.Drawing.SystemColors.GrayText;
			this.dgExceptions.DisplayLayout.GroupByBox.PromptAppearance = appearance9;
			this.dgExceptions.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
			this.dgExceptions.DisplayLayout.MaxColScrollRegions = 2;
			this.dgExceptions.DisplayLayout.MaxRowScrollRegions = 2;
			appearance10.BackColor = System.Drawing.SystemColors.Window;
			appearance10.ForeColor = System.Drawing.SystemColors.ControlText;
			this.dgExceptions.DisplayLayout.Override.ActiveCellAppearance = appearance10;
			appearance11.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.dgExceptions.DisplayLayout.Override.ActiveRowAppearance = appearance11;
			this.dgExceptions.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.dgExceptions.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.WithinBand;
			this.dgExceptions.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.dgExceptions.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
			this.dgExceptions.DisplayLayout.Override.AllowRowLayoutCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
			this.dgExceptions.DisplayLayout.Override.AllowRowLayoutCellSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
			this.dgExceptions.DisplayLayout.Override.AllowRowLayoutColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.AllowAll;
			this.dgExceptions.DisplayLayout.Override.AllowRowLayoutLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
			this.dgExceptions.DisplayLayout.Override.AllowRowLayoutLabelSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
			this.dgExceptions.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			appearance12.BackColor = System.Drawing.SystemColors.Window;
			this.dgExceptions.DisplayLayout.Override.CardAreaAppearance = appearance12;
			appearance13.BorderColor = System.Drawing.Color.Silver;
			appearance13.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this.dgExceptions.DisplayLayout.Override.CellAppearance = appearance13;
			this.dgExceptions.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this.dgExceptions.DisplayLayout.Override.CellPadding = 0;
			this.dgExceptions.DisplayLayout.Override.ColumnSizingArea = Infragistics.Win.UltraWinGrid.ColumnSizingArea.EntireColumn;
			appearance14.Image = global::Velneto.LandeTor.UI.Properties.Resources.Filter_clear;
			this.dgExceptions.DisplayLayout.Override.FilterClearButtonAppearance = appearance14;
			this.dgExceptions.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.RowAndBand;
			this.dgExceptions.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
			appearance15.BackColor = System.Drawing.SystemColors.Control;
			appearance15.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance15.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance15.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance15.BorderColor = System.Drawing.SystemColors.Window;
			this.dgExceptions.DisplayLayout.Override.GroupByRowAppearance = appearance15;
			appearance16.TextHAlignAsString = "Left";
			this.dgExceptions.DisplayLayout.Override.HeaderAppearance = appearance16;
			this.dgExceptions.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
			this.dgExceptions.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.XPThemed;
			appearance17.BackColor = System.Drawing.SystemColors.Window;
			appearance17.BorderColor = System.Drawing.Color.Silver;
			this.dgExceptions.DisplayLayout.Override.RowAppearance = appearance17;
			this.dgExceptions.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.SeparateElement;
			this.dgExceptions.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
			this.dgExceptions.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFixed;
			this.dgExceptions.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.EntireRow;
			appearance18.BackColor = System.Drawing.Color.RoyalBlue;
			appearance18.BorderColor = System.Drawing.Color.Fuchsia;
			appearance18.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
			appearance18.BorderColor3DBase = System.Drawing.Color.Fuchsia;
			appearance18.Cursor = System.Windows.Forms.Cursors.Hand;
			this.dgExceptions.DisplayLayout.Override.SelectedRowAppearance = appearance18;
			this.dgExceptions.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.dgExceptions.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.dgExceptions.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			appearance19.BackColor = System.Drawing.SystemColors.ControlLight;
			this.dgExceptions.DisplayLayout.Override.TemplateAddRowAppearance = appearance19;
			this.dgExceptions.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.dgExceptions.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.dgExceptions.Location = new System.Drawing.Point(6, 8);
			this.dgExceptions.Name = "dgExceptions";
			this.dgExceptions.Size = new System.Drawing.Size(552, 127);
			this.dgExceptions.TabIndex = 38;
			this.dgExceptions.Text = "ultraGrid1";
			this.dgExceptions.Visible = false;
			this.dgExceptions.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.dgExceptions_InitializeLayout);
			this.dgExceptions.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.dgExceptions_AfterSelectChange);
			this.dgExceptions.AfterRowActivate += new System.EventHandler(this.dgExceptions_AfterRowActivate);
			// 
			// cmsExceptions
			// 
			this.cmsExceptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.editToolStripMenuItem,
            this.deleteToolStripMenuItem});
			this.cmsExceptions.Name = "cmsExceptions";
			this.cmsExceptions.Size = new System.Drawing.Size(117, 70);
			// 
			// addToolStripMenuItem
			// 
			this.addToolStripMenuItem.AccessibleName = "UI.Misc.AvailabilityExceptions.Modify";
			this.addToolStripMenuItem.Name = "addToolStripMenuItem";
			this.addToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
			this.addToolStripMenuItem.Text = "Add";
			this.addToolStripMenuItem.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// editToolStripMenuItem
			// 
			this.editToolStripMenuItem.AccessibleName = "UI.Misc.AvailabilityExceptions.Modify";
			this.editToolStripMenuItem.Enabled = false;
			this.editToolStripMenuItem.Name = "editToolStripMenuItem";
			this.editToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
			this.editToolStripMenuItem.Text = "Edit";
			this.editToolStripMenuItem.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// deleteToolStripMenuItem
			// 
			this.deleteToolStripMenuItem.AccessibleName = "UI.Misc.AvailabilityExceptions.Modify";
			this.deleteToolStripMenuItem.Enabled = false;
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			this.deleteToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
			this.deleteToolStripMenuItem.Text = "Delete";
			this.deleteToolStripMenuItem.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.AccessibleName = "UI.Misc.AvailabilityExceptions.Modify";
			this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAdd.Location = new System.Drawing.Point(321, 141);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(75, 23);
			this.btnAdd.TabIndex = 39;
			this.btnAdd.Text = "&Add";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.AccessibleName = "UI.Misc.AvailabilityExceptions.Modify";
			this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEdit.Enabled = false;
			this.btnEdit.Location = new System.Drawing.Point(402, 141);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(75, 23);
			this.btnEdit.TabIndex = 40;
			this.btnEdit.Text = "&Edit";
			this.btnEdit.UseVisualStyleBackColor = true;
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.AccessibleName = "UI.Misc.AvailabilityExceptions.Modify";
			this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDelete.Enabled = false;
			this.btnDelete.Location = new System.Drawing.Point(483, 141);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(75, 23);
			this.btnDelete.TabIndex = 41;
			this.btnDelete.Text = "&Delete";
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnOK
			// 
			this.btnOK.AccessibleName = "UI.Misc.AvailabilityExceptions.OpenForm";
			this.btnOK.ActionSucceeded = true;
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnOK.DisplayText = "Close";
			this.btnOK.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("btnOK.ExtraSaveArgs")));
			this.btnOK.ForceSave = false;
			this.btnOK.Location = new System.Drawing.Point(495, 403);
			this.btnOK.Name = "btnOK";
			this.btnOK.ParentContextForm = null;
			this.btnOK.ParentControl = null;
			this.btnOK.Size = new System.Drawing.Size(75, 25);
			this.btnOK.TabIndex = 42;
			this.btnOK.WebServiceMethod = "";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnPrev);
			this.panel1.Controls.Add(this.rbAll);
			this.panel1.Controls.Add(this.btnNext);
			this.panel1.Controls.Add(this.btnCal);
			this.panel1.Controls.Add(this.rbByMonth);
			this.panel1.Controls.Add(this.rbByDay);
			this.panel1.Controls.Add(this.dtCurrent);
			this.panel1.Location = new System.Drawing.Point(9, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(393, 31);
			this.panel1.TabIndex = 43;
			// 
			// btnPrev
			// 
			this.btnPrev.AccessibleName = "UI.Misc.AvailabilityExceptions.Buttons.Previous";
			this.btnPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnPrev.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnPrev.Location = new System.Drawing.Point(250, 3);
			this.btnPrev.Name = "btnPrev";
			this.btnPrev.Size = new System.Drawing.Size(30, 23);
			this.btnPrev.TabIndex = 47;
			this.btnPrev.Text = "<<";
			this.ttExceptions.SetToolTip(this.btnPrev, "Previous");
			this.btnPrev.UseVisualStyleBackColor = true;
			this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
			// 
			// rbAll
			// 
			this.rbAll.AccessibleName = "UI.Misc.AvailabilityExceptions.OpenForm";
			this.rbAll.AutoSize = true;
			this.rbAll.Location = new System.Drawing.Point(16, 6);
			this.rbAll.Name = "rbAll";
			this.rbAll.Size = new System.Drawing.Size(36, 17);
			this.rbAll.TabIndex = 2;
			this.rbAll.Text = "All";
			this.rbAll.UseVisualStyleBackColor = true;
			// 
			// btnNext
			// 
			this.btnNext.AccessibleName = "UI.Misc.AvailabilityExceptions.Buttons.Next";
			this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnNext.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnNext.Location = new System.Drawing.Point(286, 3);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(30, 23);
			this.btnNext.TabIndex = 48;
			this.btnNext.Text = ">>";
			this.ttExceptions.SetToolTip(this.btnNext, "Next");
			this.btnNext.UseVisualStyleBackColor = true;
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnCal
			// 
			this.btnCal.AccessibleName = "UI.Misc.AvailabilityExceptions.Buttons.Calendar";
			this.btnCal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCal.Image = global::Velneto.LandeTor.UI.Properties.Resources.calender;
			this.btnCal.Location = new System.Drawing.Point(324, 3);
			this.btnCal.Name = "btnCal";
			this.btnCal.Size = new System.Drawing.Size(30, 23);
			this.btnCal.TabIndex = 49;
			this.ttExceptions.SetToolTip(this.btnCal, "Choose a date.");
			this.btnCal.UseVisualStyleBackColor = true;
			this.btnCal.Click += new System.EventHandler(this.btnCal_Click);
			// 
			// rbByMonth
			// 
			this.rbByMonth.AccessibleName = "UI.Misc.AvailabilityExceptions.OpenForm";
			this.rbByMonth.AutoSize = true;
			this.rbByMonth.Location = new System.Drawing.Point(76, 6);
			this.rbByMonth.Name = "rbByMonth";
			this.rbByMonth.Size = new System.Drawing.Size(70, 17);
			this.rbByMonth.TabIndex = 1;
			this.rbByMonth.Text = "By Month";
			this.rbByMonth.UseVisualStyleBackColor = true;
			// 
			// rbByDay
			// 
			this.rbByDay.AccessibleName = "UI.Misc.AvailabilityExceptions.OpenForm";
			this.rbByDay.AutoSize = true;
			this.rbByDay.Checked = true;
			this.rbByDay.Location = new System.Drawing.Point(161, 6);
			this.rbByDay.Name = "rbByDay";
			this.rbByDay.Size = new System.Drawing.Size(59, 17);
			this.rbByDay.TabIndex = 0;
			this.rbByDay.TabStop = true;
			this.rbByDay.Text = "By Day";
			this.rbByDay.UseVisualStyleBackColor = true;
			// 
			// dtCurrent
			// 
			this.dtCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.dtCurrent.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.dtCurrent.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
			this.dtCurrent.Location = new System.Drawing.Point(333, 6);
			this.dtCurrent.Name = "dtCurrent";
			this.dtCurrent.Size = new System.Drawing.Size(10, 17);
			this.dtCurrent.TabIndex = 50;
			// 
			// gbxExceptions
			// 
			this.gbxExceptions.AccessibleName = "";
			this.gbxExceptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbxExceptions.Controls.Add(this.panel3);
			this.gbxExceptions.Location = new System.Drawing.Point(3, 40);
			this.gbxExceptions.Name = "gbxExceptions";
			this.gbxExceptions.Size = new System.Drawing.Size(573, 359);
			this.gbxExceptions.TabIndex = 46;
			this.gbxExceptions.Tag = "Modality Availability Exceptions for {0}";
			this.gbxExceptions.Text = "Modality Availability Exceptions for {0}";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.dgExceptions);
			this.panel3.Controls.Add(this.btnDelete);
			this.panel3.Controls.Add(this.btnAdd);
			this.panel3.Controls.Add(this.gbForSelected);
			this.panel3.Controls.Add(this.btnEdit);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(3, 16);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(567, 340);
			this.panel3.TabIndex = 48;
			// 
			// gbForSelected
			// 
			this.gbForSelected.AccessibleName = "UI.Misc.AvailabilityExceptions.OpenForm";
			this.gbForSelected.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbForSelected.Controls.Add(this.btnScheduleRefresh);
			this.gbForSelected.Controls.Add(this.btnEditAppointment);
			this.gbForSelected.Controls.Add(this.ugAppointmentsBooked);
			this.gbForSelected.Location = new System.Drawing.Point(6, 170);
			this.gbForSelected.Name = "gbForSelected";
			this.gbForSelected.Size = new System.Drawing.Size(552, 167);
			this.gbForSelected.TabIndex = 47;
			this.gbForSelected.Tag = "";
			this.gbForSelected.Text = "Appointments Booked During Selected Availability";
			// 
			// btnScheduleRefresh
			// 
			this.btnScheduleRefresh.AccessibleName = "UI.Misc.AvailabilityExceptions.Refresh";
			this.btnScheduleRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnScheduleRefresh.Location = new System.Drawing.Point(354, 138);
			this.btnScheduleRefresh.Name = "btnScheduleRefresh";
			this.btnScheduleRefresh.Size = new System.Drawing.Size(87, 23);
			this.btnScheduleRefresh.TabIndex = 40;
			this.btnScheduleRefresh.Text = "Refresh";
			this.btnScheduleRefresh.UseVisualStyleBackColor = true;
			this.btnScheduleRefresh.Click += new System.EventHandler(this.btnScheduleRefresh_Click);
			// 
			// btnEditAppointment
			// 
			this.btnEditAppointment.AccessibleName = "UI.Misc.AvailabilityExceptions.Reschedule";
			this.btnEditAppointment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEditAppointment.Location = new System.Drawing.Point(447, 138);
			this.btnEditAppointment.Name = "btnEditAppointment";
			this.btnEditAppointment.Size = new System.Drawing.Size(99, 23);
			this.btnEditAppointment.TabIndex = 39;
			this.btnEditAppointment.Text = "&Reschedule";
			this.btnEditAppointment.UseVisualStyleBackColor = true;
			this.btnEditAppointment.Click += new System.EventHandler(this.btnEditAppointment_Click);
			// 
			// ugAppointmentsBooked
			// 
			this.ugAppointmentsBooked.AccessibleName = "";
			this.ugAppointmentsBooked.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ugAppointmentsBooked.ContextMenuStrip = this.cmsAppointments;
			appearance21.BackColor = System.Drawing.SystemColors.Window;
			appearance21.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			this.ugAppointmentsBooked.DisplayLayout.Appearance = appearance21;
			ultraGridBand2.UseRowLayout = true;
			this.ugAppointmentsBooked.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
			this.ugAppointmentsBooked.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			appearance25.BackColor = System.Drawing.SystemColors.ActiveBorder;
			appearance25.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance25.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance25.BorderColor = System.Drawing.SystemColors.Window;
			this.ugAppointmentsBooked.DisplayLayout.GroupByBox.Appearance = appearance25;
			appearance26.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ugAppointmentsBooked.DisplayLayout.GroupByBox.BandLabelAppearance = appearance26;
			this.ugAppointmentsBooked.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			appearance27.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance27.BackColor2 = System.Drawing.SystemColors.Control;
			appearance27.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance27.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ugAppointmentsBooked.DisplayLayout.GroupByBox.PromptAppearance = appearance27;
			this.ugAppointmentsBooked.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
			this.ugAppointmentsBooked.DisplayLayout.MaxColScrollRegions = 2;
			this.ugAppointmentsBooked.DisplayLayout.MaxRowScrollRegions = 2;
			appearance28.BackColor = System.Drawing.SystemColors.Window;
			appearance28.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ugAppointmentsBooked.DisplayLayout.Override.ActiveCellAppearance = appearance28;
			appearance29.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.ugAppointmentsBooked.DisplayLayout.Override.ActiveRowAppearance = appearance29;
			this.ugAppointmentsBooked.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.ugAppointmentsBooked.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.WithinBand;
			this.ugAppointmentsBooked.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.ugAppointmentsBooked.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
			this.ugAppointmentsBooked.DisplayLayout.Override.AllowRowLayoutCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
			this.ugAppointmentsBooked.DisplayLayout.Override.AllowRowLayoutCellSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
			this.ugAppointmentsBooked.DisplayLayout.Override.AllowRowLayoutColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.AllowAll;
			this.ugAppointmentsBooked.DisplayLayout.Override.AllowRowLayoutLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
			this.ugAppointmentsBooked.DisplayLayout.Override.AllowRowLayoutLabelSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
			this.ugAppointmentsBooked.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			appearance30.BackColor = System.Drawing.SystemColors.Window;
			this.ugAppointmentsBooked.DisplayLayout.Override.CardAreaAppearance = appearance30;
			appearance31.BorderColor = System.Drawing.Color.Silver;
			appearance31.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this.ugAppointmentsBooked.DisplayLayout.Override.CellAppearance = appearance31;
			this.ugAppointmentsBooked.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this.ugAppointmentsBooked.DisplayLayout.Override.CellPadding = 0;
			this.ugAppointmentsBooked.DisplayLayout.Override.ColumnSizingArea = Infragistics.Win.UltraWinGrid.ColumnSizingArea.EntireColumn;
			appearance32.Image = global::Velneto.LandeTor.UI.Properties.Resources.Filter_clear;
			this.ugAppointmentsBooked.DisplayLayout.Override.FilterClearButtonAppearance = appearance32;
			this.ugAppointmentsBooked.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.RowAndBand;
			this.ugAppointmentsBooked.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
			appearance33.BackColor = System.Drawing.SystemColors.Control;
			appearance33.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance33.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance33.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance33.BorderColor = System.Drawing.SystemColors.Window;
			this.ugAppointmentsBooked.DisplayLayout.Override.GroupByRowAppearance = appearance33;
			appearance34.TextHAlignAsString = "Left";
			this.ugAppointmentsBooked.DisplayLayout.Override.HeaderAppearance = appearance34;
			this.ugAppointmentsBooked.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
			this.ugAppointmentsBooked.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.XPThemed;
			appearance35.BackColor = System.Drawing.SystemColors.Window;
			appearance35.BorderColor = System.Drawing.Color.Silver;
			this.ugAppointmentsBooked.DisplayLayout.Override.RowAppearance = appearance35;
			this.ugAppointmentsBooked.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.SeparateElement;
			this.ugAppointmentsBooked.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
			this.ugAppointmentsBooked.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFixed;
			this.ugAppointmentsBooked.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.EntireRow;
			appearance36.BackColor = System.Drawing.Color.RoyalBlue;
			appearance36.BorderColor = System.Drawing.Color.Fuchsia;
			appearance36.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
			appearance36.BorderColor3DBase = System.Drawing.Color.Fuchsia;
			appearance36.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ugAppointmentsBooked.DisplayLayout.Override.SelectedRowAppearance = appearance36;
			this.ugAppointmentsBooked.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.ugAppointmentsBooked.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.ugAppointmentsBooked.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			appearance37.BackColor = System.Drawing.SystemColors.ControlLight;
			this.ugAppointmentsBooked.DisplayLayout.Override.TemplateAddRowAppearance = appearance37;
			this.ugAppointmentsBooked.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.ugAppointmentsBooked.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.ugAppointmentsBooked.Location = new System.Drawing.Point(6, 24);
			this.ugAppointmentsBooked.Name = "ugAppointmentsBooked";
			this.ugAppointmentsBooked.Size = new System.Drawing.Size(540, 108);
			this.ugAppointmentsBooked.TabIndex = 38;
			this.ugAppointmentsBooked.Text = "ultraGrid1";
			this.ugAppointmentsBooked.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugAppointmentsBooked_InitializeLayout);
			this.ugAppointmentsBooked.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.ugAppointmentsBooked_DoubleClickRow);
			this.ugAppointmentsBooked.AfterRowActivate += new System.EventHandler(this.ugAppointmentsBooked_AfterRowActivate);
			// 
			// cmsAppointments
			// 
			this.cmsAppointments.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editAppointmentToolStripMenuItem});
			this.cmsAppointments.Name = "cmsAppointments";
			this.cmsAppointments.Size = new System.Drawing.Size(141, 26);
			// 
			// editAppointmentToolStripMenuItem
			// 
			this.editAppointmentToolStripMenuItem.AccessibleName = "UI.Misc.AvailabilityExceptions.Reschedule";
			this.editAppointmentToolStripMenuItem.Name = "editAppointmentToolStripMenuItem";
			this.editAppointmentToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
			this.editAppointmentToolStripMenuItem.Text = "Reschedule";
			this.editAppointmentToolStripMenuItem.Click += new System.EventHandler(this.btnEditAppointment_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleName = "UI.Misc.AvailabilityExceptions.OpenForm";
			this.btnCancel.ActionSucceeded = true;
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnCancel.DisplayText = "Cancel";
			this.btnCancel.Location = new System.Drawing.Point(495, 403);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.ParentContextForm = null;
			this.btnCancel.ParentControl = null;
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 51;
			this.btnCancel.Visible = false;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btnOK);
			this.panel2.Controls.Add(this.btnCancel);
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Controls.Add(this.gbxExceptions);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(579, 432);
			this.panel2.TabIndex = 52;
			// 
			// ContextAwareModalityAvailabilityException
			// 
			this.AccessibleName = "UI.Misc.AvailabilityExceptions.OpenForm";
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(579, 432);
			this.Controls.Add(this.panel2);
			this.Name = "ContextAwareModalityAvailabilityException";
			this.Text = "Modality Availability Exceptions";
			this.Load += new System.EventHandler(this.ContextAwareModalityAvailabilityException_Load);
			((System.ComponentModel.ISupportInitialize)(this.dgExceptions)).EndInit();
			this.cmsExceptions.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dtCurrent)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gbxExceptions)).EndInit();
			this.gbxExceptions.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gbForSelected)).EndInit();
			this.gbForSelected.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ugAppointmentsBooked)).EndInit();
			this.cmsAppointments.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		public Infragistics.Win.UltraWinGrid.UltraGrid dgExceptions;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnEdit;
		private System.Windows.Forms.Button btnDelete;
		private Velneto.LandeTor.UI.Main_Components.WorkItems.OK btnOK;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.RadioButton rbAll;
		private System.Windows.Forms.RadioButton rbByMonth;
		private System.Windows.Forms.RadioButton rbByDay;
		private Infragistics.Win.Misc.UltraGroupBox gbxExceptions;
		private System.Windows.Forms.Button btnPrev;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnCal;
		private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker dtCurrent;
		private Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel btnCancel;
		private System.Windows.Forms.Panel panel2;
		private Infragistics.Win.Misc.UltraGroupBox gbForSelected;
		public Infragistics.Win.UltraWinGrid.UltraGrid ugAppointmentsBooked;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Button btnEditAppointment;
		private System.Windows.Forms.ContextMenuStrip cmsAppointments;
		private System.Windows.Forms.ToolStripMenuItem editAppointmentToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip cmsExceptions;
		private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
		private System.Windows.Forms.ToolTip ttExceptions;
		private System.Windows.Forms.Button btnScheduleRefresh;
	}
}
