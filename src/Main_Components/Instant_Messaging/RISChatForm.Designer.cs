namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    partial class RISChatForm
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
            this.splitContainerMainSplit = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownBtnState = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripLblState = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonChangeStatus = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonTopMost = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonSound = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonHistory = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonNewChat = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPage1ChatsList = new System.Windows.Forms.TabPage();
            this.tabPage2Groups = new System.Windows.Forms.TabPage();
            this.tabPage3NavBar = new System.Windows.Forms.TabPage();
            this.pnlReconnecting = new System.Windows.Forms.Panel();
            this.busyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.awayToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.onlineToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.lblModalThreadEnter = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMainSplit)).BeginInit();
            this.splitContainerMainSplit.Panel1.SuspendLayout();
            this.splitContainerMainSplit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.toolStripMain.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerMainSplit
            // 
            this.splitContainerMainSplit.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainerMainSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerMainSplit.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerMainSplit.Location = new System.Drawing.Point(0, 0);
            this.splitContainerMainSplit.Margin = new System.Windows.Forms.Padding(0);
            this.splitContainerMainSplit.Name = "splitContainerMainSplit";
            // 
            // splitContainerMainSplit.Panel1
            // 
            this.splitContainerMainSplit.Panel1.Controls.Add(this.splitContainer1);
            this.splitContainerMainSplit.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.splitContainerMainSplit.Panel1MinSize = 330;
            this.splitContainerMainSplit.Panel2.AutoScroll = true;
            this.splitContainerMainSplit.Panel2.AutoScrollMinSize = new System.Drawing.Size(10, 10);
            this.splitContainerMainSplit.Panel2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.splitContainerMainSplit.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.splitContainerMainSplit.Size = new System.Drawing.Size(877, 604);
            this.splitContainerMainSplit.SplitterDistance = 365;
            this.splitContainerMainSplit.SplitterWidth = 2;
            this.splitContainerMainSplit.TabIndex = 4;
            this.splitContainerMainSplit.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(splitterMoved);
            //
            // splitContainer1
            //
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            //             
            this.splitContainer1.Panel1.Controls.Add(this.toolStripMain);
            //
            // splitContainer1.Panel2
            //
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Panel2.BackColor = System.Drawing.Color.FromArgb(238, 238, 238);
            this.splitContainer1.Panel2.Controls.Add(this.tabControl);
            this.splitContainer1.Size = new System.Drawing.Size(361, 600);
            this.splitContainer1.SplitterDistance = 26;
            this.splitContainer1.TabIndex = 0;

            // toolStripMain
            this.toolStripMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripMain.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(0)));
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownBtnState,
            this.toolStripLblState,
            this.toolStripSeparator2,
            this.toolStripButtonChangeStatus,
            this.toolStripSeparator4,
            this.toolStripButtonRefresh,
            this.toolStripButton4,
            this.toolStripButtonTopMost,
            this.toolStripButton2,
            this.toolStripButtonSound,
            this.toolStripSeparator3,
            this.toolStripButtonHistory,
            this.toolStripSeparator5,
            this.toolStripButtonNewChat,
            this.toolStripSeparator1,
            this.toolStripSeparator6});
            this.toolStripMain.Location = new System.Drawing.Point(0, 0);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Size = new System.Drawing.Size(361, 26);
            this.toolStripMain.TabIndex = 5;
            this.toolStripMain.Text = "toolStrip1";
            // 
            // toolStripDropDownBtnState
            // 
            this.toolStripDropDownBtnState.AccessibleName = "JustTranslate";
            this.toolStripDropDownBtnState.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripDropDownBtnState.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownBtnState.ForeColor = System.Drawing.Color.Black;
            this.toolStripDropDownBtnState.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownBtnState.Name = "toolStripDropDownBtnState";
            this.toolStripDropDownBtnState.Size = new System.Drawing.Size(13, 23);
            this.toolStripDropDownBtnState.DropDownItemClicked += toolStripDrDownBtnState_DropDownItemClicked;
            // 
            // toolStripLblState
            // 
            this.toolStripLblState.AccessibleName = "JustTranslate";
            this.toolStripLblState.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripLblState.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripLblState.ForeColor = System.Drawing.Color.Black;
            this.toolStripLblState.Name = "toolStripLblState";
            this.toolStripLblState.Size = new System.Drawing.Size(0, 23);
            this.toolStripLblState.Text = "Online";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 26);
            // 
            // toolStripButtonChangeStatus
            // 
            this.toolStripButtonChangeStatus.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonChangeStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonChangeStatus.Enabled = false;
            this.toolStripButtonChangeStatus.Image = global::Velneto.LandeTor.UI.Properties.Resources.EditDocument;
            this.toolStripButtonChangeStatus.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonChangeStatus.Name = "toolStripButtonChangeStatus";
            this.toolStripButtonChangeStatus.Size = new System.Drawing.Size(23, 23);
            this.toolStripButtonChangeStatus.Click += new System.EventHandler(this.toolStripButtonChangeStatus_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 26);
            // 
            // toolStripButtonRefresh
            // 
            this.toolStripButtonRefresh.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRefresh.Image = global::Velneto.LandeTor.UI.Properties.Resources.invent_refresh_16;
            this.toolStripButtonRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonRefresh.Name = "toolStripButtonRefresh";
            this.toolStripButtonRefresh.Size = new System.Drawing.Size(23, 23);
            this.toolStripButtonRefresh.ToolTipText = "Refresh Statuses";
            this.toolStripButtonRefresh.Click += new System.EventHandler(this.toolStripButtonRefresh_Click);
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Size = new System.Drawing.Size(6, 26);
            // 
            // toolStripButtonTopMost
            // 
            this.toolStripButtonTopMost.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonTopMost.CheckOnClick = true;
            this.toolStripButtonTopMost.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonTopMost.Image = global::Velneto.LandeTor.UI.Properties.Resources.ChatPin_16;
            this.toolStripButtonTopMost.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonTopMost.Name = "toolStripButtonTopMost";
            this.toolStripButtonTopMost.Size = new System.Drawing.Size(23, 23);
            this.toolStripButtonTopMost.Text = "toolStripButton1";
            this.toolStripButtonTopMost.CheckedChanged += new System.EventHandler(this.toolStripTopMostButton_CheckedChanged);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(6, 26);
            // 
            // toolStripButtonSound
            // 
            this.toolStripButtonSound.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonSound.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSound.Image = global::Velneto.LandeTor.UI.Properties.Resources.sound;
            this.toolStripButtonSound.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSound.Name = "toolStripButtonSound";
            this.toolStripButtonSound.Size = new System.Drawing.Size(23, 23);
            this.toolStripButtonSound.Click += new System.EventHandler(this.toolStripButtonSound_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 26);
            // 
            // toolStripButtonHistory
            // 
            this.toolStripButtonHistory.AccessibleName = "JustTranslate";
            this.toolStripButtonHistory.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonHistory.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonHistory.DoubleClickEnabled = true;
            this.toolStripButtonHistory.ForeColor = System.Drawing.Color.Black;
            this.toolStripButtonHistory.Image = global::Velneto.LandeTor.UI.Properties.Resources.history;
            this.toolStripButtonHistory.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripButtonHistory.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonHistory.Name = "toolStripButtonHistory";
            this.toolStripButtonHistory.Size = new System.Drawing.Size(23, 23);
            this.toolStripButtonHistory.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.toolStripButtonHistory.Click += new System.EventHandler(this.toolStripButtonHistory_Click);
            //
            // toolStripSeparator5
            //
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 26);
            // 
            // toolStripButtonNewChat
            // 
            this.toolStripButtonNewChat.AccessibleName = "Just Translate";
            this.toolStripButtonNewChat.Font = new System.Drawing.Font("Arial", 9F);
            this.toolStripButtonNewChat.Image = global::Velneto.LandeTor.UI.Properties.Resources.StartNewChat_16;
            this.toolStripButtonNewChat.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonNewChat.Name = "toolStripButtonNewChat";
            this.toolStripButtonNewChat.Size = new System.Drawing.Size(81, 23);
            this.toolStripButtonNewChat.Text = "New Chat";
            this.toolStripButtonNewChat.ToolTipText = "Create new chat";
            this.toolStripButtonNewChat.Click += new System.EventHandler(this.toolStripButtonPlus_Click);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 26);
            //
            // toolStripSeparator6
            //
            this.toolStripSeparator6.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 26);
            //
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage1ChatsList);
            this.tabControl.Controls.Add(this.tabPage2Groups);
            this.tabControl.Controls.Add(this.tabPage3NavBar);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl.MinimumSize = new System.Drawing.Size(180, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.Padding = new System.Drawing.Point(0, 0);
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(361, 570);
            this.tabControl.TabIndex = 0;
            this.tabControl.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.tabControl_DrawItem);
            this.tabControl.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl_Selecting);
            // 
            // tabPage1ChatsList
            //
            this.tabPage1ChatsList.AutoScroll = true;
            this.tabPage1ChatsList.UseVisualStyleBackColor = true;
            this.tabPage1ChatsList.Location = new System.Drawing.Point(4, 23);
            this.tabPage1ChatsList.Margin = new System.Windows.Forms.Padding(0);            
            this.tabPage1ChatsList.Name = "tabPage1ChatsList";
            this.tabPage1ChatsList.Size = new System.Drawing.Size(353, 543);            
            this.tabPage1ChatsList.TabIndex = 0;
            this.tabPage1ChatsList.Text = " Conversations ";
            // 
            // tabPage2Groups
            //
            this.tabPage2Groups.AccessibleName = "";
            this.tabPage2Groups.AutoScroll = true;
            this.tabPage2Groups.UseVisualStyleBackColor = true;
            this.tabPage2Groups.Location = new System.Drawing.Point(4, 24);
            this.tabPage2Groups.Margin = new System.Windows.Forms.Padding(0);
            this.tabPage2Groups.Name = "tabPage2Groups";
            this.tabPage2Groups.Size = new System.Drawing.Size(301, 542);
            this.tabPage2Groups.TabIndex = 1;
            // 
            // tabPage3NavBar
            // 
            this.tabPage3NavBar.AccessibleName = "JustTranslate";
            this.tabPage3NavBar.AutoScroll = true;
            this.tabPage3NavBar.UseVisualStyleBackColor = true;
            this.tabPage3NavBar.Location = new System.Drawing.Point(4, 24);
            this.tabPage3NavBar.Margin = new System.Windows.Forms.Padding(0);            
            this.tabPage3NavBar.Name = "tabPage3NavBar";
            this.tabPage3NavBar.Size = new System.Drawing.Size(301, 542);            
            this.tabPage3NavBar.TabIndex = 2;
            this.tabPage3NavBar.Text = " Actions ";
            // 
            // pnlReconnecting
            // 
            this.pnlReconnecting.Location = new System.Drawing.Point(181, 181);
            this.pnlReconnecting.Name = "pnlReconnecting";
            this.pnlReconnecting.Size = new System.Drawing.Size(327, 24);
            this.pnlReconnecting.TabIndex = 0;
            this.risFormExtender1.SetUseGroupStyle(this.pnlReconnecting, false);
            this.pnlReconnecting.Visible = false;

            // 
            // busyToolStripMenuItem1
            //
            this.busyToolStripMenuItem1.Name = "busyToolStripMenuItem1";
            this.busyToolStripMenuItem1.Size = new System.Drawing.Size(109, 22);
            this.busyToolStripMenuItem1.Text = "Busy";
            //
            // awayToolStripMenuItem1
            //
            this.awayToolStripMenuItem1.Name = "awayToolStripMenuItem1";
            this.awayToolStripMenuItem1.Size = new System.Drawing.Size(109, 22);
            this.awayToolStripMenuItem1.Text = "Away";
            //
            // onlineToolStripMenuItem1
            //
            this.onlineToolStripMenuItem1.Name = "onlineToolStripMenuItem1";
            this.onlineToolStripMenuItem1.Size = new System.Drawing.Size(109, 22);
            this.onlineToolStripMenuItem1.Text = "Online";
            //
            // lblModalThreadEnter
            // 
            this.lblModalThreadEnter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblModalThreadEnter.AutoSize = true;
            this.lblModalThreadEnter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblModalThreadEnter.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblModalThreadEnter.Location = new System.Drawing.Point(224, 263);
            this.lblModalThreadEnter.MinimumSize = new System.Drawing.Size(460, 43);
            this.lblModalThreadEnter.Name = "lblModalThreadEnter";
            this.lblModalThreadEnter.Size = new System.Drawing.Size(460, 43);
            this.lblModalThreadEnter.TabIndex = 5;
            this.lblModalThreadEnter.Text = "Chat is disabled until RIS popup window is closed";
            this.lblModalThreadEnter.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.risFormExtender1.SetUseGroupStyle(this.lblModalThreadEnter, false);
            // 
            // RISChatForm
            //
            this.AccessibleName = "JustTranslate";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(238, 238, 238);
            this.ClientSize = new System.Drawing.Size(877, 604);
            this.Controls.Add(this.lblModalThreadEnter);
            this.Controls.Add(this.splitContainerMainSplit);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(700, 482);
            this.Name = "RISChatForm";
            this.Text = "RIS Chat";
            this.Activated += RISChatForm_Activated;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RISChatForm_FormClosing);
            this.Load += new System.EventHandler(this.RISChatForm_Load);
            this.Shown += new System.EventHandler(this.RISChatForm_Shown);
            this.ResizeEnd += new System.EventHandler(this.SizeOrlocationChanged);
            this.LocationChanged += new System.EventHandler(this.SizeOrlocationChanged);
            this.VisibleChanged += new System.EventHandler(this.RISChatForm_VisibleChanged);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.RISChatForm_KeyUp);
            this.splitContainerMainSplit.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMainSplit)).EndInit();
            this.splitContainerMainSplit.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        [System.Runtime.InteropServices.DllImport("wtsapi32.dll")]
        static extern bool WTSRegisterSessionNotification(System.IntPtr hWnd, int dwFlags);
        [System.Runtime.InteropServices.DllImport("wtsapi32.dll")]
        static extern bool WTSUnRegisterSessionNotification(System.IntPtr hWnd);
        #endregion
        private System.Windows.Forms.SplitContainer splitContainerMainSplit;
        private System.Collections.Generic.List<string> list;
        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.ToolStripLabel toolStripLblState;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownBtnState;
        private System.Windows.Forms.ToolStripMenuItem busyToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem awayToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem onlineToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButtonTopMost;
        private System.Windows.Forms.ToolStripSeparator toolStripButton2;
        private System.Windows.Forms.ToolStripButton toolStripButtonSound;
        private System.Windows.Forms.ToolStripSeparator toolStripButton4;
        private System.Windows.Forms.ToolStripButton toolStripButtonHistory;
        private System.Windows.Forms.ToolStripButton toolStripButtonRefresh;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPage1ChatsList;
        private System.Windows.Forms.TabPage tabPage2Groups;
        private System.Windows.Forms.TabPage tabPage3NavBar;
        private System.Windows.Forms.Label lblModalThreadEnter;
        private System.Windows.Forms.ToolStripButton toolStripButtonChangeStatus;
        private System.Windows.Forms.ToolStripButton toolStripButtonNewChat;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
    }
}
