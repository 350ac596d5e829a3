namespace Velneto.LandeTor.UI.Main_Components.RISShortcuts
{
    partial class ViewShortcutGroupItem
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ultraExpandableGroupBox = new Infragistics.Win.Misc.UltraExpandableGroupBox();
            this.ultraExpandableGroupBoxPanel = new Infragistics.Win.Misc.UltraExpandableGroupBoxPanel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraExpandableGroupBox)).BeginInit();
            this.ultraExpandableGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraExpandableGroupBox
            // 
            this.ultraExpandableGroupBox.Controls.Add(this.ultraExpandableGroupBoxPanel);
            this.ultraExpandableGroupBox.ExpandedSize = new System.Drawing.Size(462, 31);
            this.ultraExpandableGroupBox.ExpansionIndicatorCollapsed = global::Velneto.LandeTor.UI.Properties.Resources.Expansion_Indicator_Collapsed;
            this.ultraExpandableGroupBox.ExpansionIndicatorExpanded = global::Velneto.LandeTor.UI.Properties.Resources.Expansion_Indicator_Expanded;
            this.ultraExpandableGroupBox.HeaderClickAction = Infragistics.Win.Misc.GroupBoxHeaderClickAction.ToggleExpansion;
            this.ultraExpandableGroupBox.Location = new System.Drawing.Point(3, 3);
            this.ultraExpandableGroupBox.Margin = new System.Windows.Forms.Padding(2);
            this.ultraExpandableGroupBox.Name = "ultraExpandableGroupBox";
            this.ultraExpandableGroupBox.Size = new System.Drawing.Size(462, 31);
            this.ultraExpandableGroupBox.StyleSetName = "View Shortcuts";
            this.ultraExpandableGroupBox.TabIndex = 0;
            this.ultraExpandableGroupBox.Text = "ultraExpandableGroupBox";
            this.ultraExpandableGroupBox.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2007;
            this.ultraExpandableGroupBox.ExpandedStateChanged += new System.EventHandler(this.ultraExpandableGroupBox1_ExpandedStateChanged);
            // 
            // ultraExpandableGroupBoxPanel
            // 
            this.ultraExpandableGroupBoxPanel.AutoSize = true;
            this.ultraExpandableGroupBoxPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraExpandableGroupBoxPanel.Location = new System.Drawing.Point(3, 20);
            this.ultraExpandableGroupBoxPanel.Name = "ultraExpandableGroupBoxPanel";
            this.ultraExpandableGroupBoxPanel.Size = new System.Drawing.Size(456, 8);
            this.ultraExpandableGroupBoxPanel.TabIndex = 0;
            // 
            // ViewShortcutGroupItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.ultraExpandableGroupBox);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ViewShortcutGroupItem";
            this.Size = new System.Drawing.Size(467, 36);
            ((System.ComponentModel.ISupportInitialize)(this.ultraExpandableGroupBox)).EndInit();
            this.ultraExpandableGroupBox.ResumeLayout(false);
            this.ultraExpandableGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.Misc.UltraExpandableGroupBox ultraExpandableGroupBox;
        private Infragistics.Win.Misc.UltraExpandableGroupBoxPanel ultraExpandableGroupBoxPanel;

        public Infragistics.Win.Misc.UltraExpandableGroupBox UltraExpandableGroupBox
        {
            get { return ultraExpandableGroupBox; }
            set { this.ultraExpandableGroupBox = value; }
        }

        public Infragistics.Win.Misc.UltraExpandableGroupBoxPanel UltraExpandableGroupBoxPanel
        {
            get { return ultraExpandableGroupBoxPanel; }
            set { this.ultraExpandableGroupBoxPanel = value; }
        }
    }
}
