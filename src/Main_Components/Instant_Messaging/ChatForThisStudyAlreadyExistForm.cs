/*
 * Shows the chats already open for a study in a grid and lets the user reopen one of them or start
 * a new chat. The user's choice is left in public fields for the caller to read after the form
 * closes. The dictionary constructor keeps the original map and binds a key-to-participants view
 * of it to the grid. Load preselects the first row. OK maps the selected row's key back to a chat
 * id through the stored map, and Cancel marks the dialog as cancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.Base;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System.Collections.Generic;
namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging 
{
    /// <summary>
    /// Summary description for ChatForThisStudyAlreadyExistForm.
    /// </summary>
    public class ChatForThisStudyAlreadyExistForm : RISForm
    {
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.RadioButton radioBtnOpenExistingChat;
        private System.Windows.Forms.RadioButton radioBtnNewChatForTheStudy;
        private System.Windows.Forms.Button buttonOK;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugParticipantsList;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Starts true, matching the existing-chat radio button that the designer checks by
        /// default. OK clears it only when New chat is checked, and Cancel always clears it.
        /// </summary>
        public bool userDecidedToUseTheExistingChat = true;
        /// <summary>
        /// Stays null unless OK finds a selected row. It then holds Item1 of that row's tuple, even
        /// when New chat is chosen.
        /// </summary>
        public string m_selectedChatId;
        public bool m_UserPressedCancel = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Keyed by the grid's Key column. Item1 is the chat id returned by OK and Item2 is the
        /// participants text shown in the grid.
        /// </summary>
        private Dictionary<string, Tuple<string, string>> m_OriginalDicOfChatAndParticipants;
        
        /// <summary>
        /// Only translates the captions; the grid is not bound and the map stays null.
        /// </summary>
        public ChatForThisStudyAlreadyExistForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            lblWarning.Text = GUIIntercept.ApplyTranslation("You already have a chat open for this study. \n Would you like to:");
            radioBtnOpenExistingChat.Text = GUIIntercept.ApplyTranslation("Existing chat for this study");
            radioBtnNewChatForTheStudy.Text = GUIIntercept.ApplyTranslation("New chat");
            buttonOK.Text = GUIIntercept.ApplyTranslation("OK");
            btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
        }

        public ChatForThisStudyAlreadyExistForm(Dictionary<string, Tuple<string, string>> dicOfSameChatRecipients)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            
            m_OriginalDicOfChatAndParticipants = dicOfSameChatRecipients;

            lblWarning.Text = GUIIntercept.ApplyTranslation("You already have a chat open for this study. \n Would you like to:");
            radioBtnOpenExistingChat.Text = GUIIntercept.ApplyTranslation("Existing chat for this study");
            radioBtnNewChatForTheStudy.Text = GUIIntercept.ApplyTranslation("New chat");
            buttonOK.Text = GUIIntercept.ApplyTranslation("OK");
            btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");

            // Projects each entry to key → Item2 so the bound grid shows just the Key and Value
            // columns. For example, key "1" → ("c7", "p1, p2") becomes a row with Key "1" and
            // Value "p1, p2", and OK later turns "1" back into "c7".
            Dictionary<string, string> tempDic = new Dictionary<string, string>();
            foreach (var keyValue in dicOfSameChatRecipients)
            {
                tempDic.Add(keyValue.Key, keyValue.Value.Item2);
            }
            ugParticipantsList.DataSource = tempDic;
            // Blanks the key column's header and renames the value column. These rely on the
            // Key/Value column names that come from binding the dictionary's entries.
            ugParticipantsList.DisplayLayout.Bands[0].Columns["Key"].Header.Caption = string.Empty;
            ugParticipantsList.DisplayLayout.Bands[0].Columns["Value"].Header.Caption = "Participants";
            // Single row selection means the OK loop assigns m_selectedChatId at most once.
            ugParticipantsList.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChatForThisStudyAlreadyExistForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.radioBtnNewChatForTheStudy = new System.Windows.Forms.RadioButton();
            this.radioBtnOpenExistingChat = new System.Windows.Forms.RadioButton();
            this.lblWarning = new System.Windows.Forms.Label();
            this.ugParticipantsList = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.ugParticipantsList)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.AutoSize = true;
            this.buttonOK.Location = new System.Drawing.Point(212, 279);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(87, 26);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // radioBtnNewChatForTheStudy
            // 
            this.radioBtnNewChatForTheStudy.AutoSize = true;
            this.radioBtnNewChatForTheStudy.Location = new System.Drawing.Point(14, 46);
            this.radioBtnNewChatForTheStudy.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.radioBtnNewChatForTheStudy.Name = "radioBtnNewChatForTheStudy";
            this.radioBtnNewChatForTheStudy.Size = new System.Drawing.Size(76, 19);
            this.radioBtnNewChatForTheStudy.TabIndex = 2;
            this.radioBtnNewChatForTheStudy.Text = "New chat";
            this.risFormExtender1.SetUseGroupStyle(this.radioBtnNewChatForTheStudy, false);
            this.radioBtnNewChatForTheStudy.UseVisualStyleBackColor = true;
            // 
            // radioBtnOpenExistingChat
            // 
            this.radioBtnOpenExistingChat.AutoSize = true;
            this.radioBtnOpenExistingChat.Checked = true;
            this.radioBtnOpenExistingChat.Location = new System.Drawing.Point(14, 70);
            this.radioBtnOpenExistingChat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.radioBtnOpenExistingChat.Name = "radioBtnOpenExistingChat";
            this.radioBtnOpenExistingChat.Size = new System.Drawing.Size(166, 19);
            this.radioBtnOpenExistingChat.TabIndex = 1;
            this.radioBtnOpenExistingChat.TabStop = true;
            this.radioBtnOpenExistingChat.Text = "Existing chat for this study";
            this.risFormExtender1.SetUseGroupStyle(this.radioBtnOpenExistingChat, false);
            this.radioBtnOpenExistingChat.UseVisualStyleBackColor = true;
            // 
            // lblWarning
            // 
            this.lblWarning.AutoSize = true;
            this.lblWarning.Location = new System.Drawing.Point(10, 9);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(243, 30);
            this.lblWarning.TabIndex = 0;
            this.lblWarning.Text = "You already have a chat open for this study. \r\nWould you like to:";
            this.risFormExtender1.SetUseGroupStyle(this.lblWarning, false);
            // 
            // ugParticipantsList
            // 
            this.ugParticipantsList.AccessibleName = "JustTranslate";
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
            this.ugParticipantsList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.ugParticipantsList.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            this.ugParticipantsList.DisplayLayout.BandsSerializer.Add(ultraGridBand3);
            this.ugParticipantsList.DisplayLayout.BandsSerializer.Add(ultraGridBand4);
            this.ugParticipantsList.DisplayLayout.BandsSerializer.Add(ultraGridBand5);
            this.ugParticipantsList.DisplayLayout.BandsSerializer.Add(ultraGridBand6);
            this.ugParticipantsList.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.ugParticipantsList.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugParticipantsList.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
            this.ugParticipantsList.DisplayLayout.MaxColScrollRegions = 1;
            this.ugParticipantsList.DisplayLayout.MaxRowScrollRegions = 1;
            this.ugParticipantsList.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ugParticipantsList.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.ugParticipantsList.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ugParticipantsList.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ugParticipantsList.DisplayLayout.Override.AllowRowLayoutCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            this.ugParticipantsList.DisplayLayout.Override.AllowRowLayoutCellSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.None;
            this.ugParticipantsList.DisplayLayout.Override.AllowRowLayoutColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.None;
            this.ugParticipantsList.DisplayLayout.Override.AllowRowLayoutLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.ugParticipantsList.DisplayLayout.Override.AllowRowLayoutLabelSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.None;
            this.ugParticipantsList.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
            this.ugParticipantsList.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugParticipantsList.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnExpand;
            this.ugParticipantsList.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.Cell;
            this.ugParticipantsList.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            this.ugParticipantsList.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this.ugParticipantsList.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            this.ugParticipantsList.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.None;
            this.ugParticipantsList.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugParticipantsList.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this.ugParticipantsList.DisplayLayout.RowConnectorStyle = Infragistics.Win.UltraWinGrid.RowConnectorStyle.None;
            this.ugParticipantsList.DisplayLayout.RowSelectorImages.ActiveAndAddNewRowImage = null;
            this.ugParticipantsList.DisplayLayout.RowSelectorImages.ActiveAndDataChangedImage = null;
            this.ugParticipantsList.DisplayLayout.RowSelectorImages.ActiveRowImage = null;
            this.ugParticipantsList.DisplayLayout.RowSelectorImages.AddNewRowImage = null;
            this.ugParticipantsList.DisplayLayout.RowSelectorImages.DataChangedImage = null;
            this.ugParticipantsList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.ugParticipantsList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugParticipantsList.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.ugParticipantsList.Location = new System.Drawing.Point(14, 97);
            this.ugParticipantsList.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ugParticipantsList.Name = "ugParticipantsList";
            this.ugParticipantsList.Size = new System.Drawing.Size(380, 175);
            this.ugParticipantsList.TabIndex = 5;
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.btnCancel.Location = new System.Drawing.Point(307, 279);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 26);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ChatForThisStudyAlreadyExistForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(408, 320);
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.ugParticipantsList);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.radioBtnNewChatForTheStudy);
            this.Controls.Add(this.radioBtnOpenExistingChat);
            this.Controls.Add(this.lblWarning);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChatForThisStudyAlreadyExistForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.ChatForThisStudyAlreadyExistForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ugParticipantsList)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private void ChatForThisStudyAlreadyExistForm_Load(object sender, System.EventArgs e)
        {
            this.BackColor = Color.FromArgb(238, 238, 238);
            ugParticipantsList.DisplayLayout.Bands[0].CardSettings.AutoFit = true;
            ugParticipantsList.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            ugParticipantsList.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;

            // In right-to-left layout the positions are swapped so the Participants column appears
            // first from the reading side.
            if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                ugParticipantsList.DisplayLayout.Bands[0].Columns["Key"].Header.VisiblePosition = 1;
                ugParticipantsList.DisplayLayout.Bands[0].Columns["Value"].Header.VisiblePosition = 0;            
            }
            ugParticipantsList.DisplayLayout.Override.AllowColSizing = AllowColSizing.Free;
            ugParticipantsList.DisplayLayout.Bands[0].Columns["Key"].Width = 60;
            // Preselects the first row so OK works without a click when the existing-chat option
            // is kept. This indexing needs at least one bound row.
            ugParticipantsList.Rows[0].Selected = true;
            ugParticipantsList.ActiveRow = ugParticipantsList.ActiveRowScrollRegion.FirstRow;
           ugParticipantsList.Rows[0].Activate();    

        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            if (radioBtnNewChatForTheStudy.Checked)
            {
                userDecidedToUseTheExistingChat = false;
            }

            // Each selected row's Key cell is looked up in the original map to get its chat id.
            // The row is then deselected, so a second OK press after the warning finds no
            // selection.
            foreach (UltraGridRow row in ugParticipantsList.Rows)
            {
                if (row.Selected)
                {
                    m_selectedChatId = m_OriginalDicOfChatAndParticipants[row.Cells["Key"].Value.ToString()].Item1;
                    row.Selected = false;
                }
            }

            // Only the existing-chat choice requires a selection. Without one, the form stays open
            // and shows the message; otherwise it closes.
            if (userDecidedToUseTheExistingChat && m_selectedChatId == null)
            {
                MessageBox.Show(GUIIntercept.ApplyTranslation("Please select a chat from the list"));
            }
            else
                this.Close();         
        }

        /// <summary>
        /// Sets both flags so callers can tell a cancel apart from a new-chat choice, since both
        /// leave userDecidedToUseTheExistingChat false.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            userDecidedToUseTheExistingChat = false;
            m_UserPressedCancel = true;
            this.Close();
        }
    }
}
