namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    partial class HistoryForm
    {
        protected Skybound.AutoComplete.AutoCompleteManager m_AutoCompleteManager;
        private System.Windows.Forms.GroupBox groupBoxSearchParticipant;
        private System.Windows.Forms.Label labelSearchChatHistoryTitle;
        private System.Windows.Forms.GroupBox groupBoxPatientSearch;
        private System.Windows.Forms.GroupBox groupBoxSearchByDate;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch txtSearchUserPanel;
        private System.Windows.Forms.Label labelPatientNameAndPrimaryID;
        private System.Windows.Forms.Label labelSearchTo;
        private System.Windows.Forms.Label labelSearchFrom;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker dateTimePickerTo;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker dateTimePickerFrom;
        private System.Windows.Forms.Button btnSearchPatient;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnOpenChat;
        private System.Windows.Forms.Label lblChatResults;
        private System.Windows.Forms.Panel panelOfUltraGrid;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugChatResults;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Label lblNoRowsToDisplay;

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
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Start Date");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("End Date");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Participants");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Study");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Patient");
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Start Date", 0);
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand3 = new Infragistics.Win.UltraWinGrid.UltraGridBand("End Date", 0);
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand4 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Participants", 0);
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand5 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Study", 0);
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand6 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Patient", 0);
            this.groupBoxSearchParticipant = new System.Windows.Forms.GroupBox();
            this.txtSearchUserPanel = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch();
            this.labelSearchChatHistoryTitle = new System.Windows.Forms.Label();
            this.groupBoxPatientSearch = new System.Windows.Forms.GroupBox();
            this.btnSearchPatient = new System.Windows.Forms.Button();
            this.labelPatientNameAndPrimaryID = new System.Windows.Forms.Label();
            this.groupBoxSearchByDate = new System.Windows.Forms.GroupBox();
            this.labelSearchTo = new System.Windows.Forms.Label();
            this.labelSearchFrom = new System.Windows.Forms.Label();
            this.dateTimePickerTo = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker();
            this.dateTimePickerFrom = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnOpenChat = new System.Windows.Forms.Button();
            this.lblChatResults = new System.Windows.Forms.Label();
            this.panelOfUltraGrid = new System.Windows.Forms.Panel();
            this.lblNoRowsToDisplay = new System.Windows.Forms.Label();
            this.ugChatResults = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.btnClear = new System.Windows.Forms.Button();
            this.groupBoxSearchParticipant.SuspendLayout();
            this.groupBoxPatientSearch.SuspendLayout();
            this.groupBoxSearchByDate.SuspendLayout();
            this.panelOfUltraGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugChatResults)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxSearchParticipant
            // 
            this.groupBoxSearchParticipant.AccessibleName = "JustTranslate";
            this.groupBoxSearchParticipant.Controls.Add(this.txtSearchUserPanel);
            this.groupBoxSearchParticipant.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.groupBoxSearchParticipant.Location = new System.Drawing.Point(30, 60);
            this.groupBoxSearchParticipant.Name = "groupBoxSearchParticipant";
            this.groupBoxSearchParticipant.Size = new System.Drawing.Size(350, 72);
            this.groupBoxSearchParticipant.TabIndex = 0;
            this.groupBoxSearchParticipant.TabStop = false;
            this.groupBoxSearchParticipant.Text = "Participant Search";
            this.risFormExtender1.SetUseGroupStyle(this.groupBoxSearchParticipant, false);
            // 
            // txtSearchUserPanel
            // 
            this.txtSearchUserPanel.AllowDefaultsToAddInactiveItems = true;
            this.txtSearchUserPanel.AlternateWidth = 0;
            this.txtSearchUserPanel.AuthorizationForAddition = null;
            ((System.Windows.Forms.TextBox)this.txtSearchUserPanel).AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtSearchUserPanel.CriteriaFilter = "txtLastName";
            this.txtSearchUserPanel.DataSetName = "";
            this.txtSearchUserPanel.DataWindowContainerForAddition = null;
            this.txtSearchUserPanel.DisableSearch = false;
            this.txtSearchUserPanel.DisplayFormat = "{0}";
            this.txtSearchUserPanel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSearchUserPanel.Location = new System.Drawing.Point(16, 27);
            this.txtSearchUserPanel.Name = "txtSearchUserPanel";
            this.txtSearchUserPanel.PopupPlacement = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup.ePlacement.BottomLeft;
            this.txtSearchUserPanel.SearchControl = null;
            this.txtSearchUserPanel.SearchPanel = "IMFindContact";
            this.txtSearchUserPanel.Size = new System.Drawing.Size(301, 21);
            this.txtSearchUserPanel.SpecialKeyHandling = null;
            this.txtSearchUserPanel.TabIndex = 45;
            this.txtSearchUserPanel.TouchScreenEnhanced = false;
            this.txtSearchUserPanel.TypeAheadEnabled = true;
            // 
            // labelSearchChatHistoryTitle
            // 
            this.labelSearchChatHistoryTitle.AutoSize = true;
            this.labelSearchChatHistoryTitle.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelSearchChatHistoryTitle.Location = new System.Drawing.Point(26, 15);
            this.labelSearchChatHistoryTitle.Name = "labelSearchChatHistoryTitle";
            this.labelSearchChatHistoryTitle.Size = new System.Drawing.Size(177, 22);
            this.labelSearchChatHistoryTitle.TabIndex = 1;
            this.labelSearchChatHistoryTitle.Text = "Search Chat History";
            this.risFormExtender1.SetUseGroupStyle(this.labelSearchChatHistoryTitle, false);
            // 
            // groupBoxPatientSearch
            // 
            this.groupBoxPatientSearch.AccessibleName = "JustTranslate";
            this.groupBoxPatientSearch.Controls.Add(this.btnSearchPatient);
            this.groupBoxPatientSearch.Controls.Add(this.labelPatientNameAndPrimaryID);
            this.groupBoxPatientSearch.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.groupBoxPatientSearch.Location = new System.Drawing.Point(30, 138);
            this.groupBoxPatientSearch.Name = "groupBoxPatientSearch";
            this.groupBoxPatientSearch.Size = new System.Drawing.Size(350, 72);
            this.groupBoxPatientSearch.TabIndex = 2;
            this.groupBoxPatientSearch.TabStop = false;
            this.groupBoxPatientSearch.Text = "Patient Search";
            this.risFormExtender1.SetUseGroupStyle(this.groupBoxPatientSearch, false);
            // 
            // btnSearchPatient
            // 
            this.btnSearchPatient.BackgroundImage = global::Velneto.LandeTor.UI.Properties.Resources.patient_search_small;
            this.btnSearchPatient.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnSearchPatient.Location = new System.Drawing.Point(287, 22);
            this.btnSearchPatient.Name = "btnSearchPatient";
            this.btnSearchPatient.Size = new System.Drawing.Size(31, 31);
            this.btnSearchPatient.TabIndex = 1;
            this.btnSearchPatient.UseVisualStyleBackColor = true;
            this.btnSearchPatient.Click += new System.EventHandler(this.btnSearchPatient_Click);
            // 
            // labelPatientNameAndPrimaryID
            // 
            this.labelPatientNameAndPrimaryID.AccessibleName = "JustTranslate";
            this.labelPatientNameAndPrimaryID.AutoSize = true;
            this.labelPatientNameAndPrimaryID.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelPatientNameAndPrimaryID.Location = new System.Drawing.Point(13, 30);
            this.labelPatientNameAndPrimaryID.Name = "labelPatientNameAndPrimaryID";
            this.labelPatientNameAndPrimaryID.Size = new System.Drawing.Size(142, 14);
            this.labelPatientNameAndPrimaryID.TabIndex = 0;
            this.labelPatientNameAndPrimaryID.Text = "Patient Name And Primary ID";
            this.risFormExtender1.SetUseGroupStyle(this.labelPatientNameAndPrimaryID, false);
            // 
            // groupBoxSearchByDate
            // 
            this.groupBoxSearchByDate.AccessibleName = "JustTranslate";
            this.groupBoxSearchByDate.Controls.Add(this.labelSearchTo);
            this.groupBoxSearchByDate.Controls.Add(this.labelSearchFrom);
            this.groupBoxSearchByDate.Controls.Add(this.dateTimePickerTo);
            this.groupBoxSearchByDate.Controls.Add(this.dateTimePickerFrom);
            this.groupBoxSearchByDate.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.groupBoxSearchByDate.Location = new System.Drawing.Point(421, 60);
            this.groupBoxSearchByDate.Name = "groupBoxSearchByDate";
            this.groupBoxSearchByDate.Size = new System.Drawing.Size(392, 150);
            this.groupBoxSearchByDate.TabIndex = 1;
            this.groupBoxSearchByDate.TabStop = false;
            this.groupBoxSearchByDate.Text = "Search by Date";
            this.risFormExtender1.SetUseGroupStyle(this.groupBoxSearchByDate, false);
            // 
            // labelSearchTo
            // 
            this.labelSearchTo.AccessibleName = "JustTranslate";
            this.labelSearchTo.AutoSize = true;
            this.labelSearchTo.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelSearchTo.Location = new System.Drawing.Point(8, 83);
            this.labelSearchTo.Name = "labelSearchTo";
            this.labelSearchTo.Size = new System.Drawing.Size(54, 14);
            this.labelSearchTo.TabIndex = 3;
            this.labelSearchTo.Text = "Search to";
            this.risFormExtender1.SetUseGroupStyle(this.labelSearchTo, false);
            // 
            // labelSearchFrom
            // 
            this.labelSearchFrom.AccessibleName = "JustTranslate";
            this.labelSearchFrom.AutoSize = true;
            this.labelSearchFrom.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelSearchFrom.Location = new System.Drawing.Point(8, 36);
            this.labelSearchFrom.Name = "labelSearchFrom";
            this.labelSearchFrom.Size = new System.Drawing.Size(67, 14);
            this.labelSearchFrom.TabIndex = 2;
            this.labelSearchFrom.Text = "Search from";
            this.risFormExtender1.SetUseGroupStyle(this.labelSearchFrom, false);
            // 
            // dateTimePickerTo
            // 
            this.dateTimePickerTo.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.dateTimePickerTo.Location = new System.Drawing.Point(122, 78);
            this.dateTimePickerTo.Name = "dateTimePickerTo";
            this.dateTimePickerTo.Size = new System.Drawing.Size(244, 17);
            this.dateTimePickerTo.TabIndex = 1;
            // 
            // dateTimePickerFrom
            // 
            this.dateTimePickerFrom.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.dateTimePickerFrom.Location = new System.Drawing.Point(122, 29);
            this.dateTimePickerFrom.Name = "dateTimePickerFrom";
            this.dateTimePickerFrom.Size = new System.Drawing.Size(244, 17);
            this.dateTimePickerFrom.TabIndex = 0;
            // 
            // btnSearch
            // 
            this.btnSearch.AccessibleName = "JustTranslate";
            this.btnSearch.Location = new System.Drawing.Point(833, 183);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(87, 27);
            this.btnSearch.TabIndex = 4;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnOpenChat
            // 
            this.btnOpenChat.AccessibleName = "JustTranslate";
            this.btnOpenChat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenChat.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOpenChat.Location = new System.Drawing.Point(782, 745);
            this.btnOpenChat.Name = "btnOpenChat";
            this.btnOpenChat.Size = new System.Drawing.Size(139, 27);
            this.btnOpenChat.TabIndex = 5;
            this.btnOpenChat.Text = "Open Chat";
            this.btnOpenChat.UseVisualStyleBackColor = true;
            this.btnOpenChat.Click += new System.EventHandler(this.btnOpenChat_Click);
            // 
            // lblChatResults
            // 
            this.lblChatResults.AccessibleName = "JustTranslate";
            this.lblChatResults.AutoSize = true;
            this.lblChatResults.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblChatResults.Location = new System.Drawing.Point(27, 226);
            this.lblChatResults.Name = "lblChatResults";
            this.lblChatResults.Size = new System.Drawing.Size(79, 15);
            this.lblChatResults.TabIndex = 6;
            this.lblChatResults.Text = "Chat Results";
            this.risFormExtender1.SetUseGroupStyle(this.lblChatResults, false);
            // 
            // panelOfUltraGrid
            // 
            this.panelOfUltraGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelOfUltraGrid.Controls.Add(this.lblNoRowsToDisplay);
            this.panelOfUltraGrid.Controls.Add(this.ugChatResults);
            this.panelOfUltraGrid.Location = new System.Drawing.Point(30, 247);
            this.panelOfUltraGrid.Name = "panelOfUltraGrid";
            this.panelOfUltraGrid.Size = new System.Drawing.Size(890, 481);
            this.panelOfUltraGrid.TabIndex = 7;
            // 
            // lblNoRowsToDisplay
            // 
            this.lblNoRowsToDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNoRowsToDisplay.AutoSize = true;
            this.lblNoRowsToDisplay.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.lblNoRowsToDisplay.Location = new System.Drawing.Point(239, 239);
            this.lblNoRowsToDisplay.Name = "lblNoRowsToDisplay";
            this.lblNoRowsToDisplay.Size = new System.Drawing.Size(348, 23);
            this.lblNoRowsToDisplay.TabIndex = 5;
            this.lblNoRowsToDisplay.Text = "There are no rows to display at this time";
            this.lblNoRowsToDisplay.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.risFormExtender1.SetUseGroupStyle(this.lblNoRowsToDisplay, false);
            // 
            // ugChatResults
            // 
            this.ugChatResults.AccessibleName = "JustTranslate";
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridColumn5.Header.VisiblePosition = 4;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5});
            this.ugChatResults.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.ugChatResults.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            this.ugChatResults.DisplayLayout.BandsSerializer.Add(ultraGridBand3);
            this.ugChatResults.DisplayLayout.BandsSerializer.Add(ultraGridBand4);
            this.ugChatResults.DisplayLayout.BandsSerializer.Add(ultraGridBand5);
            this.ugChatResults.DisplayLayout.BandsSerializer.Add(ultraGridBand6);
            this.ugChatResults.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.ugChatResults.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugChatResults.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
            this.ugChatResults.DisplayLayout.MaxColScrollRegions = 1;
            this.ugChatResults.DisplayLayout.MaxRowScrollRegions = 1;
            this.ugChatResults.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ugChatResults.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.ugChatResults.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ugChatResults.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ugChatResults.DisplayLayout.Override.AllowRowLayoutCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            this.ugChatResults.DisplayLayout.Override.AllowRowLayoutCellSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
            this.ugChatResults.DisplayLayout.Override.AllowRowLayoutColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.AllowAll;
            this.ugChatResults.DisplayLayout.Override.AllowRowLayoutLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.ugChatResults.DisplayLayout.Override.AllowRowLayoutLabelSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
            this.ugChatResults.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
            this.ugChatResults.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugChatResults.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnDisplay;
            this.ugChatResults.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.Row;
            this.ugChatResults.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            this.ugChatResults.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this.ugChatResults.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            this.ugChatResults.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.None;
            this.ugChatResults.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugChatResults.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this.ugChatResults.DisplayLayout.RowConnectorStyle = Infragistics.Win.UltraWinGrid.RowConnectorStyle.None;
            this.ugChatResults.DisplayLayout.RowSelectorImages.ActiveAndAddNewRowImage = null;
            this.ugChatResults.DisplayLayout.RowSelectorImages.ActiveAndDataChangedImage = null;
            this.ugChatResults.DisplayLayout.RowSelectorImages.ActiveRowImage = null;
            this.ugChatResults.DisplayLayout.RowSelectorImages.AddNewRowImage = null;
            this.ugChatResults.DisplayLayout.RowSelectorImages.DataChangedImage = null;
            this.ugChatResults.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.ugChatResults.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugChatResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugChatResults.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.ugChatResults.Location = new System.Drawing.Point(0, 0);
            this.ugChatResults.Name = "ugChatResults";
            this.ugChatResults.Size = new System.Drawing.Size(890, 481);
            this.ugChatResults.TabIndex = 4;
            this.ugChatResults.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.ugChatResults_DoubleClickRow);
            // 
            // btnClear
            // 
            this.btnClear.AccessibleName = "JustTranslate";
            this.btnClear.Location = new System.Drawing.Point(833, 150);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(87, 27);
            this.btnClear.TabIndex = 8;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // HistoryForm
            // 
            this.AccessibleName = "JustTranslate";
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(948, 786);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.panelOfUltraGrid);
            this.Controls.Add(this.lblChatResults);
            this.Controls.Add(this.btnOpenChat);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.groupBoxSearchByDate);
            this.Controls.Add(this.groupBoxPatientSearch);
            this.Controls.Add(this.labelSearchChatHistoryTitle);
            this.Controls.Add(this.groupBoxSearchParticipant);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(964, 744);
            this.Name = "HistoryForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Search History";
            this.Load += new System.EventHandler(this.HistoryForm_Load);
            this.groupBoxSearchParticipant.ResumeLayout(false);
            this.groupBoxSearchParticipant.PerformLayout();
            this.groupBoxPatientSearch.ResumeLayout(false);
            this.groupBoxPatientSearch.PerformLayout();
            this.groupBoxSearchByDate.ResumeLayout(false);
            this.groupBoxSearchByDate.PerformLayout();
            this.panelOfUltraGrid.ResumeLayout(false);
            this.panelOfUltraGrid.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugChatResults)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
