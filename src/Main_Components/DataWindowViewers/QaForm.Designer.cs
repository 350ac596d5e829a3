using Velneto.LandeTor.Logging;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    partial class QaForm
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
            Logger.Log(100626);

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
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.btnChange = new System.Windows.Forms.Button();
            this.cboWebMethod = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.cboContextMember = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.lblContainer = new System.Windows.Forms.Label();
            this.lblWebMethod = new System.Windows.Forms.Label();
            this.lblContextMember = new System.Windows.Forms.Label();
            this.cbxContainer = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancel1
            // 
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "Cancel";
            this.cancel1.Location = new System.Drawing.Point(913, 552);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = this;
            this.cancel1.ParentControl = this;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 2;
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.DataWindowName = "";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(0, 53);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(1000, 545);
            this.dataWindowContainer1.TabIndex = 3;
            // 
            // btnChange
            // 
            this.btnChange.Location = new System.Drawing.Point(647, 22);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(75, 23);
            this.btnChange.TabIndex = 4;
            this.btnChange.Text = "View";
            this.btnChange.UseVisualStyleBackColor = true;
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // cboWebMethod
            // 
            this.cboWebMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboWebMethod.FormattingEnabled = true;
            this.cboWebMethod.Location = new System.Drawing.Point(218, 24);
            this.cboWebMethod.Name = "cboWebMethod";
            this.cboWebMethod.Size = new System.Drawing.Size(201, 21);
            this.cboWebMethod.TabIndex = 8;
            this.cboWebMethod.SelectedIndexChanged += new System.EventHandler(this.cboWebMethod_SelectedIndexChanged);
            // 
            // cboContextMember
            // 
            this.cboContextMember.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboContextMember.FormattingEnabled = true;
            this.cboContextMember.Location = new System.Drawing.Point(435, 24);
            this.cboContextMember.Name = "cboContextMember";
            this.cboContextMember.Size = new System.Drawing.Size(193, 21);
            this.cboContextMember.TabIndex = 9;
            this.cboContextMember.SelectedIndexChanged += new System.EventHandler(this.cboContextMember_SelectedIndexChanged);
            // 
            // lblContainer
            // 
            this.lblContainer.AutoSize = true;
            this.lblContainer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblContainer.Location = new System.Drawing.Point(7, 7);
            this.lblContainer.Name = "lblContainer";
            this.lblContainer.Size = new System.Drawing.Size(61, 13);
            this.lblContainer.TabIndex = 11;
            this.lblContainer.Text = "Container";
            // 
            // lblWebMethod
            // 
            this.lblWebMethod.AutoSize = true;
            this.lblWebMethod.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWebMethod.Location = new System.Drawing.Point(215, 7);
            this.lblWebMethod.Name = "lblWebMethod";
            this.lblWebMethod.Size = new System.Drawing.Size(79, 13);
            this.lblWebMethod.TabIndex = 12;
            this.lblWebMethod.Text = "Web Method";
            // 
            // lblContextMember
            // 
            this.lblContextMember.AutoSize = true;
            this.lblContextMember.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblContextMember.Location = new System.Drawing.Point(432, 7);
            this.lblContextMember.Name = "lblContextMember";
            this.lblContextMember.Size = new System.Drawing.Size(98, 13);
            this.lblContextMember.TabIndex = 13;
            this.lblContextMember.Text = "Context Member";
            // 
            // cbxContainer
            // 
            this.cbxContainer.FormattingEnabled = true;
            this.cbxContainer.Location = new System.Drawing.Point(10, 24);
            this.cbxContainer.Name = "cbxContainer";
            this.cbxContainer.Size = new System.Drawing.Size(192, 21);
            this.cbxContainer.TabIndex = 14;
            this.cbxContainer.SelectedIndexChanged += new System.EventHandler(this.cbxContainer_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cboContextMember);
            this.panel1.Controls.Add(this.cbxContainer);
            this.panel1.Controls.Add(this.cboWebMethod);
            this.panel1.Controls.Add(this.lblContextMember);
            this.panel1.Controls.Add(this.btnChange);
            this.panel1.Controls.Add(this.lblWebMethod);
            this.panel1.Controls.Add(this.lblContainer);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1000, 53);
            this.panel1.TabIndex = 15;
            // 
            // QaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(1000, 598);
            this.Controls.Add(this.cancel1);
            this.Controls.Add(this.dataWindowContainer1);
            this.Controls.Add(this.panel1);
            this.GetDataOnLoad = false;
            this.Name = "QaForm";
            this.Text = "QA Form";
            this.Load += new System.EventHandler(this.QaForm_Load);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.dataWindowContainer1, 0);
            this.Controls.SetChildIndex(this.cancel1, 0);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Main_Components.WorkItems.Cancel cancel1;
        private Main_Components.WorkItems.ContextAwareDWContainer dataWindowContainer1;
        private System.Windows.Forms.Button btnChange;
        private DataWindow.DataWindowBase.CustomControls.Combobox cboContextMember;
        private DataWindow.DataWindowBase.CustomControls.Combobox cboWebMethod;
        private System.Windows.Forms.Label lblContextMember;
        private System.Windows.Forms.Label lblWebMethod;
        private System.Windows.Forms.Label lblContainer;
        private DataWindow.DataWindowBase.CustomControls.Combobox cbxContainer;
        private System.Windows.Forms.Panel panel1;
    }
}
