/*
 * Shows a read-only dialog that lists every flag with a nonzero signature in a tree grouped by
 * table level, and shows the details of the selected node. The constructor takes the current
 * context, checks the user's authorization and reads the current signature. Load builds the tree,
 * then checks each flag whose bits all appear in the combined context signatures. Only after that
 * does it attach a BeforeCheck handler that cancels every check change. OK and Cancel both detach
 * that handler and close the form.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.UI.Flags;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

using Infragistics.Win.UltraWinTree;
namespace Velneto.LandeTor.UI.Main_Components.Flags
{
	public class ViewFlagsForm : BaseToolboxForm
	{
		/// <summary>
		/// This Instance variable refers to the current nodelist Signature
		/// </summary>
		private ulong _currentSignature = 0;
		/// <summary>
		/// Shell context captured at construction. It is set to null when authorization fails, and
		/// every later use checks it for null first.
		/// </summary>
		RISContext mContext = null;
		#region Control defs

		private UltraTree ultraTree2;
		private System.Windows.Forms.TextBox txtComments;
		private System.Windows.Forms.Button button1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Label lblFlagType;
		private Label lblComments;
		private GroupBox groupBox1;
		private Label lblFlagDescription;
		private Button btnCancel;
		private Label label2;
		private Label label3;
		
		#endregion	
		public ViewFlagsForm()
		{
            mContext = RISShellView.getInstance().CurrentContext;
            //
            // Required for Windows Form Designer support
            //
			Logger.Log(100655,"Loading Started:"+DateTime.Now.TimeOfDay);
			InitializeComponent();
			// Any auth level other than zero disposes the form at once and skips reading the
			// signature.
			if (AuthorizationManager.GetAuthLevelCurrentUser(this.AccessibleName) != 0)
			{
				mContext = null;
				this.Dispose();
			}
			else
			{
				ulong CurrentSignature = 0;
				if (mContext != null)
				{
					// The Flags tag must hold the decimal text of a ulong, or ulong.Parse throws.
					if (mContext.Flags != null)
						CurrentSignature = ulong.Parse(mContext.Flags.Tag.ToString());
				}
				else
					CurrentSignature = 0;
				_currentSignature = CurrentSignature;
			}
		}
		/// <summary>
		/// Removes itself on the first layout so that AuthorizationManager.Register runs once per
		/// form.
		/// </summary>
		void ViewFlagsForm_Layout(object sender, LayoutEventArgs e)
		{
			Form frm = sender as Form;
			if( frm != null )
			{
				// only do this once
				frm.Layout -= new LayoutEventHandler(ViewFlagsForm_Layout);
				AuthorizationManager.Register(frm);
			}
		}
		private void ultraTree2_AfterSelect(object sender, Infragistics.Win.UltraWinTree.SelectEventArgs e)
		{
			Logger.Log(100659);
			if (ultraTree2.SelectedNodes.Count > 0)
			{
				// Flag leaves carry a FlagCreator.Flag in Tag, and table-level group nodes carry
				// null, which selects between the two branches below.
				if (ultraTree2.SelectedNodes[0].Tag != null)
				{
					FlagCreator.Flag currentFlag = (FlagCreator.Flag)ultraTree2.SelectedNodes[0].Tag;
					
					groupBox1.Text = currentFlag.Name;
					lblFlagDescription.Text = currentFlag.Description;
					lblFlagType.Text = currentFlag.Type.ToString();
					lblComments.Text = currentFlag.FieldName != null ? currentFlag.FieldName : GUIIntercept.ApplyTranslation("Field not set");
				
					// find out if this flag set a value of any particular field
					if (currentFlag.FieldName != null && mContext != null 
							&& mContext.SelectedRow != null 
							&& mContext.SelectedRow.Table.Columns.Contains(currentFlag.FieldName))
					{
						// if so display that value
						txtComments.Text = mContext.SelectedRow[currentFlag.FieldName].ToString();
						// The field is editable only when it exists in the selected row's table
						// and the flag does not mark it read-only.
						txtComments.Enabled = !currentFlag.FieldIsReadOnly;
					}
					else
					{
						txtComments.Text = GUIIntercept.ApplyTranslation("N/A");
						txtComments.Enabled = false;
					}
				}
				else
				{
					string translated = GUIIntercept.ApplyTranslation("{0} level");
					// With a group node titled "Order" and translations that return the text
					// unchanged, the title becomes "Order level" and the description "Contains all
					// Order level flags".
					groupBox1.Text = string.Format(translated, ultraTree2.SelectedNodes[0].Text);

					translated = GUIIntercept.ApplyTranslation("Contains all {0} flags");
					lblFlagDescription.Text = string.Format(translated, groupBox1.Text);

					lblFlagType.Text = GUIIntercept.ApplyTranslation("Group");
					lblComments.Text = GUIIntercept.ApplyTranslation("Field not set");
					txtComments.Text = GUIIntercept.ApplyTranslation("N/A");
					txtComments.Enabled = false;
				}
			}
		}

		private void ExludeFlagsForm_Load(object sender, System.EventArgs e)
		{
			ultraTree2.ImageList = FlagCreator.getInstance().FLAG_COLLECTION.FlagsImageList;
			foreach (FlagCreator.Flag currentFlag in FlagCreator.getInstance()._FlagCollection.Flags.Values)
			{
				// Flags with a zero signature are never shown. Under the bitwise test in
				// CheckNodesOnLoad they would always count as set.
				if (currentFlag.Signature == 0)
					continue;
				// A group node keyed by the table level text is created the first time that level
				// is seen, and later flags of the same level reuse it.
				UltraTreeNode tn = ultraTree2.GetNodeByKey(currentFlag.TableLevel.ToString());
				if (tn == null)
				{
					ultraTree2.Nodes.Add(currentFlag.TableLevel.ToString(),currentFlag.TableLevel.ToString());
					tn = ultraTree2.GetNodeByKey(currentFlag.TableLevel.ToString());
				}
				UltraTreeNode nd = tn.Nodes.Add(currentFlag.Signature.ToString(), currentFlag.Name);
				
				nd.LeftImages.Add(currentFlag.Image);
				nd.Override.NodeStyle = NodeStyle.CheckBox;
				nd.Override.ReserveCheckBoxSpace = Infragistics.Win.DefaultableBoolean.True;
				nd.Tag = currentFlag;
				Color backColor;
				backColor = new Color();
				Color foreColor;
				foreColor = new Color();
				// GetRowColors fills both colors through its ref parameters, so the default Color
				// values are only placeholders.
				FlagCreator.getInstance().GetRowColors(currentFlag.Signature, ref backColor, ref foreColor);
				nd.Override.NodeAppearance.BackColor = backColor;
				nd.Override.NodeAppearance.ForeColor = foreColor;

				Logger.Log(100655,"Loading Finished:"+DateTime.Now.TimeOfDay);
			}
			CheckNodesOnLoad();
			ultraTree2.ExpandAll();
			// The handler is attached only after CheckNodesOnLoad, because it cancels every check
			// change it receives.
			ultraTree2.BeforeCheck +=new BeforeCheckEventHandler(ultraTree2_BeforeCheck);
			ultraTree2.Override.SortComparer = new treesorter();
			ultraTree2.Override.Sort = SortType.Ascending;
			if (ultraTree2.Nodes.Count > 0)
			{
				ultraTree2.ActiveNode = ultraTree2.Nodes[0];
				ultraTree2.Nodes[0].Selected = true;
			}
		}
		private void CheckNodesOnLoad()
		{
			if (mContext != null)
			{
				// Signatures from the current order, patient and requested procedure fetched in the Context
				ulong orderSignature = mContext.OrderFlagsSignature;
				ulong patientSignature = mContext.PatientFlagsSignature;
				ulong RPSignature = mContext.RPFlagsSignature;
				foreach(UltraTreeNode Node in ultraTree2.Nodes)
				{
					foreach(UltraTreeNode node in Node.Nodes)
					{
						FlagCreator.Flag nodeFlag = (FlagCreator.Flag)node.Tag;
						// A flag is checked when all of its bits are in the OR of the four
						// signatures. For example, a flag of 0110 with a combined value of 1110
						// gives 0110, so it is checked; with 1010 it gives 0010, so it stays
						// unchecked.
						ulong nodeSignature = (_currentSignature|orderSignature|patientSignature|RPSignature);
						if ((nodeFlag.Signature & nodeSignature)==nodeFlag.Signature  )
							node.CheckedState= CheckState.Checked;
					}
				}
			}
		
		}
		private void button1_Click(object sender, System.EventArgs e)
		{
			Logger.Log(100658);
			ultraTree2.BeforeCheck -=new BeforeCheckEventHandler(ultraTree2_BeforeCheck);
			this.Close();
		}
		/// <summary>
		/// Orders sibling nodes by display text. A node that cannot be cast makes the pair compare
		/// as equal.
		/// </summary>
		class treesorter : IComparer
		{
			public int Compare(object x, object y)
			{
				try
				{
					UltraTreeNode tx = (UltraTreeNode)x;
					UltraTreeNode ty = (UltraTreeNode)y;
					return tx.Text.CompareTo(ty.Text);
				}
				catch
				{
					return 0;
				}
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Logger.Log(100656);
			ultraTree2.BeforeCheck -=new BeforeCheckEventHandler(ultraTree2_BeforeCheck);
			this.Close();
		}

		/// <summary>
		/// Cancelling every check keeps the checkboxes display-only. Clicking a box instead selects
		/// its node, which fires AfterSelect and shows that flag's details.
		/// </summary>
		private void ultraTree2_BeforeCheck(object sender, Infragistics.Win.UltraWinTree.BeforeCheckEventArgs e)
		{
			Logger.Log(100657);
			ultraTree2.ActiveNode = e.TreeNode;
			e.TreeNode.Selected =true;
			e.Cancel = true;
		}

		#region Dispose

		/// <summary>
		/// Logs the disposal, then releases the designer components only when called with disposing
		/// true.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			Logger.Log(100654);
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ultraTree2 = new Infragistics.Win.UltraWinTree.UltraTree();
			this.txtComments = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.lblFlagType = new System.Windows.Forms.Label();
			this.lblComments = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblFlagDescription = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.ultraTree2)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// ultraTree2
			// 
			this.ultraTree2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraTree2.Location = new System.Drawing.Point(0, 0);
			this.ultraTree2.Name = "ultraTree2";
			this.ultraTree2.Size = new System.Drawing.Size(294, 321);
			this.ultraTree2.TabIndex = 8;
			this.ultraTree2.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this.ultraTree2_AfterSelect);
			this.ultraTree2.Click += new System.EventHandler(this.ultraTree2_Click);
			// 
			// txtComments
			// 
			this.txtComments.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.txtComments.Enabled = false;
			this.txtComments.Location = new System.Drawing.Point(9, 63);
			this.txtComments.Multiline = true;
			this.txtComments.Name = "txtComments";
			this.txtComments.Size = new System.Drawing.Size(279, 51);
			this.txtComments.TabIndex = 6;
			// 
			// button1
			// 
			this.button1.AccessibleName = "UI.Misc.Flags.ViewFlags.OpenForm";
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.Location = new System.Drawing.Point(134, 120);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 2;
			this.button1.Text = "OK";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// lblFlagType
			// 
			this.lblFlagType.AutoSize = true;
			this.lblFlagType.Location = new System.Drawing.Point(72, 31);
			this.lblFlagType.Name = "lblFlagType";
			this.lblFlagType.Size = new System.Drawing.Size(31, 13);
			this.lblFlagType.TabIndex = 5;
			this.lblFlagType.Text = "Type";
			this.lblFlagType.Click += new System.EventHandler(this.lblFlagType_Click);
			// 
			// lblComments
			// 
			this.lblComments.AccessibleName = "UI.Misc.Flags.ViewFlags.OpenForm";
			this.lblComments.AutoSize = true;
			this.lblComments.Location = new System.Drawing.Point(6, 46);
			this.lblComments.Name = "lblComments";
			this.lblComments.Size = new System.Drawing.Size(62, 13);
			this.lblComments.TabIndex = 5;
			this.lblComments.Text = "Comments :";
			// 
			// groupBox1
			// 
			this.groupBox1.AccessibleName = "UI.Misc.Flags.ViewFlags.OpenForm";
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.btnCancel);
			this.groupBox1.Controls.Add(this.txtComments);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.lblFlagType);
			this.groupBox1.Controls.Add(this.lblComments);
			this.groupBox1.Controls.Add(this.lblFlagDescription);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBox1.Location = new System.Drawing.Point(0, 321);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(294, 147);
			this.groupBox1.TabIndex = 9;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Flag Details";
			// 
			// label2
			// 
			this.label2.AccessibleName = "UI.Misc.Flags.ViewFlags.OpenForm";
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(66, 13);
			this.label2.TabIndex = 12;
			this.label2.Text = "Description :";
			// 
			// label3
			// 
			this.label3.AccessibleName = "UI.Misc.Flags.ViewFlags.OpenForm";
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 31);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(37, 13);
			this.label3.TabIndex = 9;
			this.label3.Text = "Type :";
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleName = "UI.Misc.Flags.ViewFlags.OpenForm";
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(215, 120);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblFlagDescription
			// 
			this.lblFlagDescription.AutoSize = true;
			this.lblFlagDescription.Location = new System.Drawing.Point(72, 16);
			this.lblFlagDescription.Name = "lblFlagDescription";
			this.lblFlagDescription.Size = new System.Drawing.Size(60, 13);
			this.lblFlagDescription.TabIndex = 5;
			this.lblFlagDescription.Text = "Description";
			// 
			// ViewFlagsForm
			// 
			this.AccessibleName = "UI.Misc.Flags.ViewFlags.OpenForm";
			this.AcceptButton = this.button1;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(294, 468);
			this.ControlBox = false;
			this.Controls.Add(this.ultraTree2);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MinimumSize = new System.Drawing.Size(300, 300);
			this.Name = "ViewFlagsForm";
			this.ShowInTaskbar = false;
			this.Text = "View Flags Information";
			this.Load += new System.EventHandler(this.ExludeFlagsForm_Load);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ViewFlagsForm_Layout);
			((System.ComponentModel.ISupportInitialize)(this.ultraTree2)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private void lblFlagType_Click(object sender, EventArgs e)
		{

		}

		private void ultraTree2_Click(object sender, EventArgs e)
		{

		}

	}
}
