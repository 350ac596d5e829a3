using Infragistics.Win;
using Infragistics.Win.Misc;
using Velneto.LandeTor.UI.Properties;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;

namespace Velneto.LandeTor.UI.Main_Components.CRN
{
    partial class DataWindowDialogCRN 
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btnCreateNew;
        private System.Windows.Forms.Button btnViewPrior;
        private UltraButton btnNext;
        private UltraButton btnPrevious;
        private System.Windows.Forms.Label priorsLable;
        private int btnPosHeight;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.btnCreateNew = new System.Windows.Forms.Button();
            this.btnViewPrior = new System.Windows.Forms.Button();
            this.priorsLable = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnCreateNew
            // 
            this.btnCreateNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreateNew.Location = new System.Drawing.Point(147, this.btnPosHeight);
            this.btnCreateNew.Name = "btnCreateNew";
            this.btnCreateNew.Size = new System.Drawing.Size(75, 23);
            this.btnCreateNew.TabIndex = 0;
            this.btnCreateNew.Text = "Create New";
            this.btnCreateNew.UseVisualStyleBackColor = true;
            this.btnCreateNew.AccessibleName = "UI.CriticalResults.CriticalResultsCreateNewVersion";
            this.btnCreateNew.Click += new System.EventHandler(this.btnCreateNew_Clicked);
            // 
            // btnViewPrior
            // 
            this.btnViewPrior.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnViewPrior.Location = new System.Drawing.Point(66, this.btnPosHeight);
            this.btnViewPrior.Name = "btnViewPrior";
            this.btnViewPrior.Size = new System.Drawing.Size(75, 23);
            this.btnViewPrior.TabIndex = 0;
            this.btnViewPrior.Text = "View Prior";
            this.btnViewPrior.UseVisualStyleBackColor = true;
            this.btnViewPrior.AccessibleName = "UI.CriticalResults.CriticalResultsViewPrior";
            this.btnViewPrior.Click += new System.EventHandler(this.btnViewPrior_Clicked);
            // 
            // btnNext
            // 
            Appearance btnNextAppearance = new Appearance();
            this.btnNext = new UltraButton();
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btnNextAppearance.Image = global::Velneto.LandeTor.UI.Properties.Resources.right;
            this.btnNext.Appearance = btnNextAppearance;
            this.btnNext.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNext.ImageSize = new System.Drawing.Size(10,10);
            this.btnNext.Location = new System.Drawing.Point(228, this.btnPosHeight);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = "Next";
            this.btnNext.Visible = false;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Clicked);
            // 
            // btnPrevious
            // 
            Appearance btnPreviousAppearance = new Appearance();
            this.btnPrevious = new UltraButton();
            this.btnPrevious.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btnPreviousAppearance.Image = global::Velneto.LandeTor.UI.Properties.Resources.left;
            this.btnPrevious.Appearance = btnPreviousAppearance;
            this.btnPrevious.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPrevious.ImageSize = new System.Drawing.Size(10, 10);
            this.btnPrevious.Location = new System.Drawing.Point(147, this.btnPosHeight);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Size = new System.Drawing.Size(74, 23);
            this.btnPrevious.TabIndex = 1;
            this.btnPrevious.Text = "Previous";
            this.btnPrevious.Visible = false;
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Clicked);
            // 
            // DataWindowDialogCRN
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnCreateNew);
            this.Controls.Add(this.btnViewPrior);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnPrevious);
            this.Name = "DataWindowDialogCRN";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            
            this.components = new System.ComponentModel.Container();
            this.Text = "DataWindowDialogCRN";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DataWindowDialogCRN_FormClosed);
        }
        #endregion

        public bool handlerViewPriors
        {
            set
            {
                if (value == true)
                {
                    
                    btnNext.Visible = true;
                    btnPrevious.Visible = true;
                    priorsLable.Visible = true;
                    btnViewPrior.Visible = false;
                    btnCreateNew.Visible = false;
                    BtnOK.Visible = false;
                }
            }
        }
   }
}
