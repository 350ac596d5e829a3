/*
 * Wraps an Infragistics UltraCheckEditor in a context-aware user control and passes its
 * CheckedChanged and Click events, text and checked state through to callers. SetLock disables the
 * control and records the lock. Once the parent form is found, an EnabledChanged handler uses that
 * flag to turn the inner editor back off if anything re-enables it while locked. When the parent
 * form is disposed, its handler passes the editor to EventHelper.UnRegisterAllEvents and then
 * disposes this control. Text changes resize both the editor and this control to fit the measured
 * text.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
	public class ContextAwareCheckBox : ContextAwareUserControl , IComponents
	{
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor checkBox1;
        /// <summary>
        /// Set only by SetLock and read by checkBox1_EnabledChanged, which uses it to keep the
        /// editor disabled while locked.
        /// </summary>
        private bool mLocked = false;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ContextAwareCheckBox()
		{
			InitializeComponent();
        }

        [System.ComponentModel.Category("Checked Changed"),
        System.ComponentModel.Description("Occurs when the Checked property value is changed.")]
        public event EventHandler CheckedChanged
        {
            // Handlers attach straight to the inner editor, so the sender they receive is
            // checkBox1, not this control.
            add { checkBox1.CheckedChanged += value; }
            remove { checkBox1.CheckedChanged -= value; }
        }

        [System.ComponentModel.Category("Clicked"),
        System.ComponentModel.Description("Occurs when the Checked property value is changed.")]
        public event EventHandler Click
        {
            add { checkBox1.Click += value; }
            remove { checkBox1.Click -= value; }
        }


        private void ParentContextForm_Disposed(object sender, EventArgs e)
        {
            Velneto.LandeTor.Lib.util.EventHelper.UnRegisterAllEvents(checkBox1);
            Dispose();
        }

        protected override void ParentFound(object sender, EventArgs e)
        {
            // The base call runs first, before this method uses ParentContextForm.
            base.ParentFound(sender, e);
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(ParentContextForm, "Disposed", 
                new EventHandler(ParentContextForm_Disposed));
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(ParentContextForm, "BeforeContextChanged",
               new EventHandler(this.ParentContextForm_BeforeContextChanged));

            // This hook is registered here rather than in the constructor, so the lock guard only
            // takes effect once a parent form has been found.
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(checkBox1, "EnabledChanged",
               new EventHandler(checkBox1_EnabledChanged));
        }
        
        public override void SetLock(bool aLocked)
        {
            mLocked = aLocked;
            // The flag is stored before Enabled changes, so any EnabledChanged that follows
            // already sees the new lock state.
            this.Enabled = !aLocked;
        }

        private void ParentContextForm_BeforeContextChanged(object sender, EventArgs e)
        {
        }

        
        [System.ComponentModel.Browsable(true)]
        public string DisplayText
        {
            get { return checkBox1.Text; }
            set { checkBox1.Text = value; }
        }
        
        public bool Checked
        {
            get { return checkBox1.Checked; }
            set 
            {
                // Writes are dropped while the editor is disabled, so a locked box keeps its value
                // when code sets Checked. Reads always pass through.
                if (checkBox1.Enabled)
                    checkBox1.Checked = value; 
            }
        }

        private void checkBox1_EnabledChanged(object sender, EventArgs e)
        {

            // Only an enable is undone. For example, after SetLock(true), setting
            // checkBox1.Enabled = true fires this handler, which sets it back to false.
            if (checkBox1.Enabled == true && mLocked == true)
            {
                checkBox1.Enabled = false;
            }

        }

        private void ultraCheckEditor1_TextChanged(object sender, EventArgs e)
        {
            System.Drawing.Size itemSize = new System.Drawing.Size();
            itemSize = TextRenderer.MeasureText(DisplayText, this.Font);
            // The measured height is kept and 25 pixels are added to the width. For example, text
            // measuring 60x13 gives 85x13.
            itemSize.Width += 25;
            checkBox1.Size = itemSize;
            // The control takes the same size as the editor, replacing the 80x20 set by the
            // designer.
            this.Size = itemSize;
        }


        #region IComponents Members

        public System.ComponentModel.IContainer Components
        {
            get { return components; }
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{

//Creating an instance of the UltraControl

            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.checkBox1 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.SuspendLayout();
            // 
            // checkBox1
            // 
            appearance1.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.checkBox1.Appearance = appearance1;
            this.checkBox1.Location = new System.Drawing.Point(0, 0);
            this.checkBox1.Margin = new System.Windows.Forms.Padding(0);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(90, 20);
            this.checkBox1.TabIndex = 1;
            this.checkBox1.Text = "ultraCheck";
            this.checkBox1.TextChanged += new System.EventHandler(this.ultraCheckEditor1_TextChanged);
            // 
            // ContextAwareCheckBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;

            //Adding the Ultra Control to the Forms Controls Collection
            this.Controls.Add(this.checkBox1);

            // Defining the size of the control
            this.Name = "ContextAwareCheckBox";
            this.Size = new System.Drawing.Size(80, 20);

            this.ResumeLayout(false);
		}
		#endregion
        #endregion
    }
}
