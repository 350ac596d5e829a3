namespace Velneto.LandeTor.UI.Main_Components.Conferences
{
    partial class ConferencesViewAddForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblConName = new System.Windows.Forms.Label();
            this.lblOrg = new System.Windows.Forms.Label();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnView = new System.Windows.Forms.Button();
            this.gbGeneral = new System.Windows.Forms.GroupBox();
            this.lblCurrConfRoom = new System.Windows.Forms.Label();
            this.lblConfRoom = new System.Windows.Forms.Label();
            this.lblCurrOrgStructure = new System.Windows.Forms.Label();
            this.lblCurrOrderingOrg = new System.Windows.Forms.Label();
            this.lblCurrConName = new System.Windows.Forms.Label();
            this.lblOrgStructure = new System.Windows.Forms.Label();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.chkRemoveFromConf = new System.Windows.Forms.CheckBox();
            this.gbSchedule = new System.Windows.Forms.GroupBox();
            this.cmsContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miSetDefault = new System.Windows.Forms.ToolStripMenuItem();
            this.miFavoritesAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlCalender = new System.Windows.Forms.Panel();
            this.toolStripTodayHelper = new System.Windows.Forms.ToolStrip();
            this.toolStripbtnToday = new System.Windows.Forms.ToolStripButton();
            this.toolStripMonthsScroll = new System.Windows.Forms.ToolStrip();
            this.toolStripbtnPrevious = new System.Windows.Forms.ToolStripButton();
            this.toolStripbtnNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStriplblMonth = new System.Windows.Forms.ToolStripLabel();
            this.gbCalender = new System.Windows.Forms.GroupBox();
            this.gbLegend = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblHoliday = new System.Windows.Forms.Label();
            this.lblConferenceDays = new System.Windows.Forms.Label();
            this.pnlPink = new System.Windows.Forms.Panel();
            this.pnlBlue = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtConfSearch = new System.Windows.Forms.TextBox();
            this.lblOrgSearch = new System.Windows.Forms.Label();
            this.trvConfList = new System.Windows.Forms.TreeView();
            this.gbOrgConf = new System.Windows.Forms.GroupBox();
            this.lblDefaultConfName = new System.Windows.Forms.Label();
            this.btnRemoveDefaultConf = new System.Windows.Forms.Button();
            this.lblDefaultConf = new System.Windows.Forms.Label();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.ttOrderingOrgs = new System.Windows.Forms.ToolTip(this.components);
            this.ttConfRoom = new System.Windows.Forms.ToolTip(this.components);
            this.ttConfName = new System.Windows.Forms.ToolTip(this.components);
            this.ttOrgStructure = new System.Windows.Forms.ToolTip(this.components);
            this.ttDefaultConf = new System.Windows.Forms.ToolTip(this.components);
            this.gbFavorites = new System.Windows.Forms.GroupBox();
            this.lblDefaultFavName = new System.Windows.Forms.Label();
            this.lblDefualtFav = new System.Windows.Forms.Label();
            this.btnOrgStructureToggle = new System.Windows.Forms.Button();
            this.trvFavorites = new System.Windows.Forms.TreeView();
            this.cmsFavoritesMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miFavoritesRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.miFavoritesClear = new System.Windows.Forms.ToolStripMenuItem();
            this.miDefaultFavoriteConference = new System.Windows.Forms.ToolStripMenuItem();
            this.ttShowHideOrgs = new System.Windows.Forms.ToolTip(this.components);
            this.ttDefaultFavorite = new System.Windows.Forms.ToolTip(this.components);
            this.gbGeneral.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.cmsContextMenu.SuspendLayout();
            this.pnlCalender.SuspendLayout();
            this.toolStripTodayHelper.SuspendLayout();
            this.toolStripMonthsScroll.SuspendLayout();
            this.gbCalender.SuspendLayout();
            this.gbLegend.SuspendLayout();
            this.pnlBlue.SuspendLayout();
            this.gbOrgConf.SuspendLayout();
            this.gbFavorites.SuspendLayout();
            this.cmsFavoritesMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblConName
            // 
            this.lblConName.AccessibleName = "JustTranslate";
            this.lblConName.AutoSize = true;
            this.lblConName.Location = new System.Drawing.Point(6, 23);
            this.lblConName.Name = "lblConName";
            this.lblConName.Size = new System.Drawing.Size(96, 13);
            this.lblConName.TabIndex = 18;
            this.lblConName.Text = "Conference Name:";
            // 
            // lblOrg
            // 
            this.lblOrg.AccessibleName = "JustTranslate";
            this.lblOrg.AutoSize = true;
            this.lblOrg.Location = new System.Drawing.Point(6, 50);
            this.lblOrg.Name = "lblOrg";
            this.lblOrg.Size = new System.Drawing.Size(117, 13);
            this.lblOrg.TabIndex = 20;
            this.lblOrg.Text = "Ordering Organizations:";
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleName = "UI.Conferences.Assign.Buttons.Assign";
            this.btnAdd.Location = new System.Drawing.Point(498, 9);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(127, 23);
            this.btnAdd.TabIndex = 11;
            this.btnAdd.Text = "Add to Conference";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Visible = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "JustTranslate";
            this.btnCancel.Location = new System.Drawing.Point(631, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnView
            // 
            this.btnView.AccessibleName = "UI.Conferences.View.Buttons.View";
            this.btnView.Location = new System.Drawing.Point(550, 9);
            this.btnView.Name = "btnView";
            this.btnView.Size = new System.Drawing.Size(75, 23);
            this.btnView.TabIndex = 11;
            this.btnView.Text = "View";
            this.btnView.UseVisualStyleBackColor = true;
            this.btnView.Visible = false;
            this.btnView.Click += new System.EventHandler(this.btnView_Click);
            // 
            // gbGeneral
            // 
            this.gbGeneral.AccessibleName = "JustTranslate";
            this.gbGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gbGeneral.Controls.Add(this.lblCurrConfRoom);
            this.gbGeneral.Controls.Add(this.lblConfRoom);
            this.gbGeneral.Controls.Add(this.lblCurrOrgStructure);
            this.gbGeneral.Controls.Add(this.lblCurrOrderingOrg);
            this.gbGeneral.Controls.Add(this.lblCurrConName);
            this.gbGeneral.Controls.Add(this.lblOrgStructure);
            this.gbGeneral.Controls.Add(this.lblConName);
            this.gbGeneral.Controls.Add(this.lblOrg);
            this.gbGeneral.Location = new System.Drawing.Point(309, 357);
            this.gbGeneral.Name = "gbGeneral";
            this.gbGeneral.Size = new System.Drawing.Size(410, 132);
            this.gbGeneral.TabIndex = 18;
            this.gbGeneral.TabStop = false;
            this.gbGeneral.Text = "General Information";
            // 
            // lblCurrConfRoom
            // 
            this.lblCurrConfRoom.AccessibleName = "JustTranslate";
            this.lblCurrConfRoom.AutoSize = true;
            this.lblCurrConfRoom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblCurrConfRoom.Location = new System.Drawing.Point(133, 106);
            this.lblCurrConfRoom.Name = "lblCurrConfRoom";
            this.lblCurrConfRoom.Size = new System.Drawing.Size(11, 13);
            this.lblCurrConfRoom.TabIndex = 16;
            this.lblCurrConfRoom.Text = "-";
            // 
            // lblConfRoom
            // 
            this.lblConfRoom.AccessibleName = "JustTranslate";
            this.lblConfRoom.AutoSize = true;
            this.lblConfRoom.Location = new System.Drawing.Point(6, 106);
            this.lblConfRoom.Name = "lblConfRoom";
            this.lblConfRoom.Size = new System.Drawing.Size(96, 13);
            this.lblConfRoom.TabIndex = 25;
            this.lblConfRoom.Text = "Conference Room:";
            // 
            // lblCurrOrgStructure
            // 
            this.lblCurrOrgStructure.AutoSize = true;
            this.lblCurrOrgStructure.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblCurrOrgStructure.Location = new System.Drawing.Point(133, 78);
            this.lblCurrOrgStructure.Name = "lblCurrOrgStructure";
            this.lblCurrOrgStructure.Size = new System.Drawing.Size(11, 13);
            this.lblCurrOrgStructure.TabIndex = 24;
            this.lblCurrOrgStructure.Text = "-";
            // 
            // lblCurrOrderingOrg
            // 
            this.lblCurrOrderingOrg.AutoSize = true;
            this.lblCurrOrderingOrg.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblCurrOrderingOrg.Location = new System.Drawing.Point(133, 50);
            this.lblCurrOrderingOrg.Name = "lblCurrOrderingOrg";
            this.lblCurrOrderingOrg.Size = new System.Drawing.Size(11, 13);
            this.lblCurrOrderingOrg.TabIndex = 22;
            this.lblCurrOrderingOrg.Text = "-";
            // 
            // lblCurrConName
            // 
            this.lblCurrConName.AutoSize = true;
            this.lblCurrConName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblCurrConName.Location = new System.Drawing.Point(133, 23);
            this.lblCurrConName.Name = "lblCurrConName";
            this.lblCurrConName.Size = new System.Drawing.Size(11, 13);
            this.lblCurrConName.TabIndex = 19;
            this.lblCurrConName.Text = "-";
            // 
            // lblOrgStructure
            // 
            this.lblOrgStructure.AccessibleName = "JustTranslate";
            this.lblOrgStructure.AutoSize = true;
            this.lblOrgStructure.Location = new System.Drawing.Point(6, 78);
            this.lblOrgStructure.Name = "lblOrgStructure";
            this.lblOrgStructure.Size = new System.Drawing.Size(115, 13);
            this.lblOrgStructure.TabIndex = 23;
            this.lblOrgStructure.Text = "Organization Structure:";
            // 
            // pnlButtons
            // 
            this.pnlButtons.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlButtons.Controls.Add(this.chkRemoveFromConf);
            this.pnlButtons.Controls.Add(this.btnView);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnAdd);
            this.pnlButtons.Location = new System.Drawing.Point(6, 667);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(713, 35);
            this.pnlButtons.TabIndex = 10;
            // 
            // chkRemoveFromConf
            // 
            this.chkRemoveFromConf.AccessibleName = "JustTranslate";
            this.chkRemoveFromConf.AutoSize = true;
            this.chkRemoveFromConf.Checked = true;
            this.chkRemoveFromConf.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRemoveFromConf.Location = new System.Drawing.Point(6, 13);
            this.chkRemoveFromConf.Name = "chkRemoveFromConf";
            this.chkRemoveFromConf.Size = new System.Drawing.Size(182, 17);
            this.chkRemoveFromConf.TabIndex = 9;
            this.chkRemoveFromConf.Text = "Remove from original conference";
            this.chkRemoveFromConf.UseVisualStyleBackColor = true;
            this.chkRemoveFromConf.Visible = false;
            // 
            // gbSchedule
            // 
            this.gbSchedule.AccessibleName = "JustTranslate";
            this.gbSchedule.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.gbSchedule.Location = new System.Drawing.Point(309, 495);
            this.gbSchedule.Name = "gbSchedule";
            this.gbSchedule.Size = new System.Drawing.Size(410, 171);
            this.gbSchedule.TabIndex = 27;
            this.gbSchedule.TabStop = false;
            this.gbSchedule.Text = "Recurrence";
            this.gbSchedule.Visible = false;
            // 
            // cmsContextMenu
            // 
            this.cmsContextMenu.AccessibleName = "JustTranslate";
            this.cmsContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miSetDefault,
            this.miFavoritesAdd});
            this.cmsContextMenu.Name = "cmsContextMenu";
            this.cmsContextMenu.Size = new System.Drawing.Size(260, 48);
            // 
            // miSetDefault
            // 
            this.miSetDefault.AccessibleName = "JustTranslate";
            this.miSetDefault.Name = "miSetDefault";
            this.miSetDefault.Size = new System.Drawing.Size(259, 22);
            this.miSetDefault.Text = "Set as My Auto Launch Conference";
            this.miSetDefault.Click += new System.EventHandler(this.miSetDefault_Click);
            // 
            // miFavoritesAdd
            // 
            this.miFavoritesAdd.AccessibleName = "JustTranslate";
            this.miFavoritesAdd.Name = "miFavoritesAdd";
            this.miFavoritesAdd.Size = new System.Drawing.Size(259, 22);
            this.miFavoritesAdd.Text = "Add to Favorites";
            this.miFavoritesAdd.Click += new System.EventHandler(this.miFavoritesAdd_Click);
            // 
            // pnlCalender
            // 
            this.pnlCalender.Controls.Add(this.toolStripTodayHelper);
            this.pnlCalender.Controls.Add(this.toolStripMonthsScroll);
            this.pnlCalender.Location = new System.Drawing.Point(23, 19);
            this.pnlCalender.Name = "pnlCalender";
            this.pnlCalender.Size = new System.Drawing.Size(366, 230);
            this.pnlCalender.TabIndex = 6;
            // 
            // toolStripTodayHelper
            // 
            this.toolStripTodayHelper.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolStripTodayHelper.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripbtnToday});
            this.toolStripTodayHelper.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStripTodayHelper.Location = new System.Drawing.Point(0, 207);
            this.toolStripTodayHelper.Name = "toolStripTodayHelper";
            this.toolStripTodayHelper.Size = new System.Drawing.Size(366, 23);
            this.toolStripTodayHelper.Stretch = true;
            this.toolStripTodayHelper.TabIndex = 9;
            this.toolStripTodayHelper.TabStop = true;
            // 
            // toolStripbtnToday
            // 
            this.toolStripbtnToday.AccessibleName = "JustTranslate";
            this.toolStripbtnToday.ForeColor = System.Drawing.Color.Black;
            this.toolStripbtnToday.Image = global::Velneto.LandeTor.UI.Properties.Resources.calender;
            this.toolStripbtnToday.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripbtnToday.Margin = new System.Windows.Forms.Padding(80, 1, 0, 2);
            this.toolStripbtnToday.MergeAction = System.Windows.Forms.MergeAction.Remove;
            this.toolStripbtnToday.Name = "toolStripbtnToday";
            this.toolStripbtnToday.Size = new System.Drawing.Size(63, 20);
            this.toolStripbtnToday.Text = "Today:";
            this.toolStripbtnToday.Click += new System.EventHandler(this.toolStripbtnToday_Click);
            // 
            // toolStripMonthsScroll
            // 
            this.toolStripMonthsScroll.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripbtnPrevious,
            this.toolStripbtnNext,
            this.toolStripSeparator1,
            this.toolStripSeparator3,
            this.toolStriplblMonth});
            this.toolStripMonthsScroll.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripMonthsScroll.Location = new System.Drawing.Point(0, 0);
            this.toolStripMonthsScroll.Name = "toolStripMonthsScroll";
            this.toolStripMonthsScroll.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.toolStripMonthsScroll.Size = new System.Drawing.Size(366, 25);
            this.toolStripMonthsScroll.TabIndex = 8;
            this.toolStripMonthsScroll.TabStop = true;
            // 
            // toolStripbtnPrevious
            // 
            this.toolStripbtnPrevious.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripbtnPrevious.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripbtnPrevious.Image = global::Velneto.LandeTor.UI.Properties.Resources.left;
            this.toolStripbtnPrevious.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripbtnPrevious.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripbtnPrevious.Name = "toolStripbtnPrevious";
            this.toolStripbtnPrevious.Size = new System.Drawing.Size(23, 22);
            this.toolStripbtnPrevious.Text = "Previous Month";
            this.toolStripbtnPrevious.Click += new System.EventHandler(this.toolStripbtnPrevious_Click);
            // 
            // toolStripbtnNext
            // 
            this.toolStripbtnNext.CheckOnClick = true;
            this.toolStripbtnNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripbtnNext.Image = global::Velneto.LandeTor.UI.Properties.Resources.right;
            this.toolStripbtnNext.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripbtnNext.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripbtnNext.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripbtnNext.Name = "toolStripbtnNext";
            this.toolStripbtnNext.Size = new System.Drawing.Size(23, 22);
            this.toolStripbtnNext.Text = "Next Month";
            this.toolStripbtnNext.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.toolStripbtnNext.Click += new System.EventHandler(this.toolStripbtnNext_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStriplblMonth
            // 
            this.toolStriplblMonth.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStriplblMonth.ForeColor = System.Drawing.Color.Black;
            this.toolStriplblMonth.Margin = new System.Windows.Forms.Padding(110, 1, 0, 2);
            this.toolStriplblMonth.Name = "toolStriplblMonth";
            this.toolStriplblMonth.Size = new System.Drawing.Size(86, 22);
            this.toolStriplblMonth.Text = "Current Month";
            this.toolStriplblMonth.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            // 
            // gbCalender
            // 
            this.gbCalender.AccessibleName = "JustTranslate";
            this.gbCalender.Controls.Add(this.pnlCalender);
            this.gbCalender.Location = new System.Drawing.Point(309, 30);
            this.gbCalender.Name = "gbCalender";
            this.gbCalender.Size = new System.Drawing.Size(410, 259);
            this.gbCalender.TabIndex = 6;
            this.gbCalender.TabStop = false;
            this.gbCalender.Text = "Calendar";
            // 
            // gbLegend
            // 
            this.gbLegend.AccessibleName = "JustTranslate";
            this.gbLegend.Controls.Add(this.label2);
            this.gbLegend.Controls.Add(this.label1);
            this.gbLegend.Controls.Add(this.lblHoliday);
            this.gbLegend.Controls.Add(this.lblConferenceDays);
            this.gbLegend.Controls.Add(this.pnlPink);
            this.gbLegend.Controls.Add(this.pnlBlue);
            this.gbLegend.Location = new System.Drawing.Point(309, 295);
            this.gbLegend.Name = "gbLegend";
            this.gbLegend.Size = new System.Drawing.Size(410, 56);
            this.gbLegend.TabIndex = 20;
            this.gbLegend.TabStop = false;
            this.gbLegend.Text = "Legend";
            // 
            // label2
            // 
            this.label2.AccessibleName = "JustTranslate";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(260, 34);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(134, 13);
            this.label2.TabIndex = 19;
            this.label2.Text = "F10 - Previous Occurrence";
            // 
            // label1
            // 
            this.label1.AccessibleName = "JustTranslate";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(260, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(115, 13);
            this.label1.TabIndex = 18;
            this.label1.Text = "F11 - Next Occurrence";
            // 
            // lblHoliday
            // 
            this.lblHoliday.AccessibleName = "JustTranslate";
            this.lblHoliday.AutoSize = true;
            this.lblHoliday.Location = new System.Drawing.Point(206, 22);
            this.lblHoliday.Name = "lblHoliday";
            this.lblHoliday.Size = new System.Drawing.Size(48, 13);
            this.lblHoliday.TabIndex = 17;
            this.lblHoliday.Text = "- Holiday";
            // 
            // lblConferenceDays
            // 
            this.lblConferenceDays.AccessibleName = "JustTranslate";
            this.lblConferenceDays.AutoSize = true;
            this.lblConferenceDays.Location = new System.Drawing.Point(40, 22);
            this.lblConferenceDays.Name = "lblConferenceDays";
            this.lblConferenceDays.Size = new System.Drawing.Size(127, 13);
            this.lblConferenceDays.TabIndex = 15;
            this.lblConferenceDays.Text = "- Conference Occurrence";
            // 
            // pnlPink
            // 
            this.pnlPink.Location = new System.Drawing.Point(180, 19);
            this.pnlPink.Name = "pnlPink";
            this.pnlPink.Size = new System.Drawing.Size(20, 19);
            this.pnlPink.TabIndex = 16;
            // 
            // pnlBlue
            // 
            this.pnlBlue.Controls.Add(this.panel2);
            this.pnlBlue.Location = new System.Drawing.Point(14, 19);
            this.pnlBlue.Name = "pnlBlue";
            this.pnlBlue.Size = new System.Drawing.Size(20, 19);
            this.pnlBlue.TabIndex = 14;
            // 
            // panel2
            // 
            this.panel2.Location = new System.Drawing.Point(0, 18);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(20, 19);
            this.panel2.TabIndex = 1;
            // 
            // txtConfSearch
            // 
            this.txtConfSearch.AccessibleName = "JustTranslate";
            this.txtConfSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.txtConfSearch.Location = new System.Drawing.Point(62, 46);
            this.txtConfSearch.Name = "txtConfSearch";
            this.txtConfSearch.Size = new System.Drawing.Size(229, 20);
            this.txtConfSearch.TabIndex = 4;
            this.txtConfSearch.Text = "Insert Conference Name";
            this.txtConfSearch.TextChanged += new System.EventHandler(this.txtConfSearch_TextChanged);
            this.txtConfSearch.Enter += new System.EventHandler(this.txtConfSearch_Enter);
            // 
            // lblOrgSearch
            // 
            this.lblOrgSearch.AccessibleName = "JustTranslate";
            this.lblOrgSearch.AutoSize = true;
            this.lblOrgSearch.Location = new System.Drawing.Point(6, 49);
            this.lblOrgSearch.Name = "lblOrgSearch";
            this.lblOrgSearch.Size = new System.Drawing.Size(41, 13);
            this.lblOrgSearch.TabIndex = 55;
            this.lblOrgSearch.Text = "Search";
            // 
            // trvConfList
            // 
            this.trvConfList.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.trvConfList.ContextMenuStrip = this.cmsContextMenu;
            this.trvConfList.Location = new System.Drawing.Point(6, 72);
            this.trvConfList.Name = "trvConfList";
            this.trvConfList.Size = new System.Drawing.Size(285, 352);
            this.trvConfList.TabIndex = 5;
            this.trvConfList.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.trvConfList_NodeMouseDoubleClick);
            this.trvConfList.Enter += new System.EventHandler(this.trvConfList_Enter);
            this.trvConfList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.trvConfList_KeyUp);
            this.trvConfList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.trvConfList_MouseClick);
            this.trvConfList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trvConfList_MouseUp);
            // 
            // gbOrgConf
            // 
            this.gbOrgConf.AccessibleName = "JustTranslate";
            this.gbOrgConf.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.gbOrgConf.Controls.Add(this.lblDefaultConfName);
            this.gbOrgConf.Controls.Add(this.btnRemoveDefaultConf);
            this.gbOrgConf.Controls.Add(this.lblDefaultConf);
            this.gbOrgConf.Controls.Add(this.trvConfList);
            this.gbOrgConf.Controls.Add(this.lblOrgSearch);
            this.gbOrgConf.Controls.Add(this.txtConfSearch);
            this.gbOrgConf.Location = new System.Drawing.Point(6, 234);
            this.gbOrgConf.Name = "gbOrgConf";
            this.gbOrgConf.Size = new System.Drawing.Size(297, 432);
            this.gbOrgConf.TabIndex = 3;
            this.gbOrgConf.TabStop = false;
            this.gbOrgConf.Text = "Organization Conferences";
            // 
            // lblDefaultConfName
            // 
            this.lblDefaultConfName.AutoEllipsis = true;
            this.lblDefaultConfName.AutoSize = true;
            this.lblDefaultConfName.Location = new System.Drawing.Point(83, 22);
            this.lblDefaultConfName.MaximumSize = new System.Drawing.Size(130, 13);
            this.lblDefaultConfName.Name = "lblDefaultConfName";
            this.lblDefaultConfName.Size = new System.Drawing.Size(10, 13);
            this.lblDefaultConfName.TabIndex = 44;
            this.lblDefaultConfName.Text = "-";
            // 
            // btnRemoveDefaultConf
            // 
            this.btnRemoveDefaultConf.AccessibleName = "JustTranslate";
            this.btnRemoveDefaultConf.Location = new System.Drawing.Point(223, 17);
            this.btnRemoveDefaultConf.Name = "btnRemoveDefaultConf";
            this.btnRemoveDefaultConf.Size = new System.Drawing.Size(68, 23);
            this.btnRemoveDefaultConf.TabIndex = 3;
            this.btnRemoveDefaultConf.TabStop = false;
            this.btnRemoveDefaultConf.Text = "Remove";
            this.btnRemoveDefaultConf.UseVisualStyleBackColor = true;
            this.btnRemoveDefaultConf.Click += new System.EventHandler(this.btnRemoveDefaultConf_Click);
            // 
            // lblDefaultConf
            // 
            this.lblDefaultConf.AccessibleName = "JustTranslate";
            this.lblDefaultConf.AutoSize = true;
            this.lblDefaultConf.Location = new System.Drawing.Point(6, 22);
            this.lblDefaultConf.Name = "lblDefaultConf";
            this.lblDefaultConf.Size = new System.Drawing.Size(71, 13);
            this.lblDefaultConf.TabIndex = 30;
            this.lblDefaultConf.Text = "Auto Launch:";
            // 
            // lblInstructions
            // 
            this.lblInstructions.AccessibleName = "JustTranslate";
            this.lblInstructions.AutoSize = true;
            this.lblInstructions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblInstructions.Location = new System.Drawing.Point(9, 9);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new System.Drawing.Size(236, 13);
            this.lblInstructions.TabIndex = 20;
            this.lblInstructions.Text = "Please select a conference from the list:";
            // 
            // gbFavorites
            // 
            this.gbFavorites.AccessibleName = "JustTranslate";
            this.gbFavorites.Controls.Add(this.lblDefaultFavName);
            this.gbFavorites.Controls.Add(this.lblDefualtFav);
            this.gbFavorites.Controls.Add(this.btnOrgStructureToggle);
            this.gbFavorites.Controls.Add(this.trvFavorites);
            this.gbFavorites.Location = new System.Drawing.Point(6, 30);
            this.gbFavorites.Name = "gbFavorites";
            this.gbFavorites.Size = new System.Drawing.Size(297, 198);
            this.gbFavorites.TabIndex = 28;
            this.gbFavorites.TabStop = false;
            this.gbFavorites.Text = "Favorite Conferences";
            // 
            // lblDefaultFavName
            // 
            this.lblDefaultFavName.AutoEllipsis = true;
            this.lblDefaultFavName.AutoSize = true;
            this.lblDefaultFavName.Location = new System.Drawing.Point(98, 17);
            this.lblDefaultFavName.MaximumSize = new System.Drawing.Size(130, 13);
            this.lblDefaultFavName.Name = "lblDefaultFavName";
            this.lblDefaultFavName.Size = new System.Drawing.Size(10, 13);
            this.lblDefaultFavName.TabIndex = 21;
            this.lblDefaultFavName.Text = "-";
            // 
            // lblDefualtFav
            // 
            this.lblDefualtFav.AccessibleName = "JustTranslate";
            this.lblDefualtFav.AutoSize = true;
            this.lblDefualtFav.Location = new System.Drawing.Point(6, 17);
            this.lblDefualtFav.Name = "lblDefualtFav";
            this.lblDefualtFav.Size = new System.Drawing.Size(85, 13);
            this.lblDefualtFav.TabIndex = 20;
            this.lblDefualtFav.Text = "Default Favorite:";
            // 
            // btnOrgStructureToggle
            // 
            this.btnOrgStructureToggle.AccessibleName = "JustTranslate";
            this.btnOrgStructureToggle.Location = new System.Drawing.Point(223, 12);
            this.btnOrgStructureToggle.Name = "btnOrgStructureToggle";
            this.btnOrgStructureToggle.Size = new System.Drawing.Size(68, 23);
            this.btnOrgStructureToggle.TabIndex = 2;
            this.btnOrgStructureToggle.TabStop = false;
            this.btnOrgStructureToggle.Text = "List View";
            this.btnOrgStructureToggle.UseVisualStyleBackColor = true;
            this.btnOrgStructureToggle.Click += new System.EventHandler(this.btnOrgStructureToggle_Click);
            // 
            // trvFavorites
            // 
            this.trvFavorites.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.trvFavorites.ContextMenuStrip = this.cmsFavoritesMenu;
            this.trvFavorites.Location = new System.Drawing.Point(9, 38);
            this.trvFavorites.Name = "trvFavorites";
            this.trvFavorites.Size = new System.Drawing.Size(282, 154);
            this.trvFavorites.TabIndex = 1;
            this.trvFavorites.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.trvConfList_NodeMouseDoubleClick);
            this.trvFavorites.Enter += new System.EventHandler(this.trvFavorites_Enter);
            this.trvFavorites.KeyUp += new System.Windows.Forms.KeyEventHandler(this.trvConfList_KeyUp);
            this.trvFavorites.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trvConfList_MouseUp);
            // 
            // cmsFavoritesMenu
            // 
            this.cmsFavoritesMenu.AccessibleName = "JustTranslate";
            this.cmsFavoritesMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miFavoritesRemove,
            this.miFavoritesClear,
            this.miDefaultFavoriteConference});
            this.cmsFavoritesMenu.Name = "cmsContextMenu";
            this.cmsFavoritesMenu.Size = new System.Drawing.Size(199, 70);
            // 
            // miFavoritesRemove
            // 
            this.miFavoritesRemove.AccessibleName = "JustTranslate";
            this.miFavoritesRemove.Name = "miFavoritesRemove";
            this.miFavoritesRemove.Size = new System.Drawing.Size(198, 22);
            this.miFavoritesRemove.Text = "Remove From Favorites";
            this.miFavoritesRemove.Click += new System.EventHandler(this.miFavoritesRemove_Click);
            // 
            // miFavoritesClear
            // 
            this.miFavoritesClear.AccessibleName = "JustTranslate";
            this.miFavoritesClear.Name = "miFavoritesClear";
            this.miFavoritesClear.Size = new System.Drawing.Size(198, 22);
            this.miFavoritesClear.Text = "Clear Favorites";
            this.miFavoritesClear.Click += new System.EventHandler(this.miFavoritesClear_Click);
            // 
            // miDefaultFavoriteConference
            // 
            this.miDefaultFavoriteConference.AccessibleName = "JustTranslate";
            this.miDefaultFavoriteConference.Name = "miDefaultFavoriteConference";
            this.miDefaultFavoriteConference.Size = new System.Drawing.Size(198, 22);
            this.miDefaultFavoriteConference.Text = "Set as Default Favorite";
            this.miDefaultFavoriteConference.Click += new System.EventHandler(this.miDefaultFavoriteConference_Click);
            // 
            // ConferencesViewAddForm
            // 
            this.AccessibleName = "JustTranslate";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(724, 707);
            this.ControlBox = false;
            this.Controls.Add(this.gbFavorites);
            this.Controls.Add(this.lblInstructions);
            this.Controls.Add(this.gbOrgConf);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.gbCalender);
            this.Controls.Add(this.gbLegend);
            this.Controls.Add(this.gbSchedule);
            this.Controls.Add(this.gbGeneral);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ConferencesViewAddForm";
            this.ShowInTaskbar = false;
            this.Text = "Conferences";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConferencesViewAddForm_FormClosed);
            this.Load += new System.EventHandler(this.ConferencesViewAddForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ConferencesViewAddForm_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ConferencesViewAddForm_KeyUp);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ConferencesViewAddForm_Layout);
            this.gbGeneral.ResumeLayout(false);
            this.gbGeneral.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.pnlButtons.PerformLayout();
            this.cmsContextMenu.ResumeLayout(false);
            this.pnlCalender.ResumeLayout(false);
            this.pnlCalender.PerformLayout();
            this.toolStripTodayHelper.ResumeLayout(false);
            this.toolStripTodayHelper.PerformLayout();
            this.toolStripMonthsScroll.ResumeLayout(false);
            this.toolStripMonthsScroll.PerformLayout();
            this.gbCalender.ResumeLayout(false);
            this.gbLegend.ResumeLayout(false);
            this.gbLegend.PerformLayout();
            this.pnlBlue.ResumeLayout(false);
            this.gbOrgConf.ResumeLayout(false);
            this.gbOrgConf.PerformLayout();
            this.gbFavorites.ResumeLayout(false);
            this.gbFavorites.PerformLayout();
            this.cmsFavoritesMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblConName;
        private System.Windows.Forms.Label lblOrg;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnView;
        private System.Windows.Forms.GroupBox gbGeneral;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.GroupBox gbSchedule;
        private System.Windows.Forms.Label lblOrgStructure;
        private System.Windows.Forms.ContextMenuStrip cmsContextMenu;
        private System.Windows.Forms.ToolStripMenuItem miSetDefault;
        private System.Windows.Forms.Panel pnlCalender;
        private System.Windows.Forms.ToolStrip toolStripMonthsScroll;
        private System.Windows.Forms.ToolStripButton toolStripbtnPrevious;
        private System.Windows.Forms.ToolStripLabel toolStriplblMonth;
        private System.Windows.Forms.ToolStripButton toolStripbtnNext;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStrip toolStripTodayHelper;
        private System.Windows.Forms.ToolStripButton toolStripbtnToday;
        private System.Windows.Forms.Label lblCurrOrgStructure;
        private System.Windows.Forms.Label lblCurrOrderingOrg;
        private System.Windows.Forms.Label lblCurrConName;
        private System.Windows.Forms.GroupBox gbCalender;
        private System.Windows.Forms.GroupBox gbLegend;
        private System.Windows.Forms.Label lblHoliday;
        private System.Windows.Forms.Label lblConferenceDays;
        private System.Windows.Forms.Panel pnlPink;
        private System.Windows.Forms.Panel pnlBlue;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox txtConfSearch;
        private System.Windows.Forms.Label lblOrgSearch;
        private System.Windows.Forms.TreeView trvConfList;
        private System.Windows.Forms.GroupBox gbOrgConf;
        private System.Windows.Forms.Label lblInstructions;
        private System.Windows.Forms.Label lblCurrConfRoom;
        private System.Windows.Forms.Label lblConfRoom;
        private System.Windows.Forms.Button btnRemoveDefaultConf;
        private System.Windows.Forms.Label lblDefaultConf;
        private System.Windows.Forms.Label lblDefaultConfName;
        private System.Windows.Forms.ToolTip ttOrderingOrgs;
        private System.Windows.Forms.ToolTip ttConfRoom;
        private System.Windows.Forms.ToolTip ttConfName;
        private System.Windows.Forms.ToolTip ttOrgStructure;
        private System.Windows.Forms.ToolTip ttDefaultConf;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox gbFavorites;
        private System.Windows.Forms.TreeView trvFavorites;
        private System.Windows.Forms.ToolStripMenuItem miFavoritesAdd;
        private System.Windows.Forms.ContextMenuStrip cmsFavoritesMenu;
        private System.Windows.Forms.ToolStripMenuItem miFavoritesRemove;
        private System.Windows.Forms.ToolStripMenuItem miFavoritesClear;
        private System.Windows.Forms.CheckBox chkRemoveFromConf;
        private System.Windows.Forms.ToolStripMenuItem miDefaultFavoriteConference;
        private System.Windows.Forms.Button btnOrgStructureToggle;
        private System.Windows.Forms.ToolTip ttShowHideOrgs;
        private System.Windows.Forms.Label lblDefaultFavName;
        private System.Windows.Forms.Label lblDefualtFav;
        private System.Windows.Forms.ToolTip ttDefaultFavorite;
    }
}
