/*
 * A top-down panel of auto-sized checkboxes that scrolls instead of wrapping. Callers fill it
 * through the constructor list or Add, then read the states by position with GetValue or
 * GetSelectedIndexes. Positions follow the order in which boxes were added. The panel takes focus
 * when it is clicked or becomes visible.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport
{
	public class CheckboxesListControl : System.Windows.Forms.FlowLayoutPanel
	{
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// A null list adds nothing, and every listed item starts with the same checked state,
		/// value.
		/// </summary>
		public CheckboxesListControl(List<string> lst = null, bool value = true)
		{
			InitializeComponent();			
			this.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.WrapContents = false;
			this.AutoScroll = true;
			this.AutoSize = true;
			this.Click += CheckboxesListControl_Click;
			this.VisibleChanged += CheckboxesListControl_VisibleChanged;
			if (lst != null)
			{
				foreach (var item in lst)
				{
					this.Add(item, value);
				}
			}			
		}

		void CheckboxesListControl_VisibleChanged(object sender, System.EventArgs e)
		{
			if (this.Visible==true)	this.Focus();			
		}

		void CheckboxesListControl_Click(object sender, System.EventArgs e)
		{
			this.Focus();
		}

		public int Count { get { return this.Controls.Count; } }

		public void Add(string text, bool value = true)
		{
			CheckBox cb = new CheckBox();
			cb.Text = text;
			cb.Checked = value;
			cb.AutoSize = true;
			this.Controls.Add(cb);
		}

		public void Clear()
		{
			this.Controls.Clear();
		}

		public void SetAll(bool value)
		{
			// Each child is treated as a CheckBox, which is what Add creates.
			foreach (CheckBox c in this.Controls)
			{
				c.Checked = value;
			}
		}
		public bool GetValue(int index)
		{
			// The valid range is 0 to Count-1: with three boxes, index 3 or -1 throws.
			if (this.Controls.Count <= index || index<0) throw new System.IndexOutOfRangeException();
			return (this.Controls[index] as CheckBox).Checked;
		}

		/// <summary>
		/// Returns checked positions in ascending order: checked, unchecked, checked gives [0, 2].
		/// An empty panel gives an empty list.
		/// </summary>
		public List<int> GetSelectedIndexes()
		{
			List<int> l = new List<int>();
			for (int i = 0; i < this.Controls.Count; i++)
			{			
				if (this.GetValue(i)) l.Add(i);
			}
			return l;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			this.SuspendLayout();
			// 
			// CheckboxesListControl
			// 
			this.Name = "CheckboxesListControl";
			this.Size = new System.Drawing.Size(330, 157);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
