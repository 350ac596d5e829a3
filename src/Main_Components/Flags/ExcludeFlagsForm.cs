/*
 * Lets the user choose which hideable flags are shown on the current worklist, and stores that
 * choice as a per-worklist bitmask in the user preferences. On load it builds a two-level tree
 * with one parent node per table level and one checkbox child per qualifying flag. It then sets
 * each box from the stored mask, where unchecked means hidden. Selecting a node fills the details
 * group box below the tree. OK sums the signatures of the unchecked flags into a new mask and,
 * only if the mask changed, stores it, may save it, and asks the worklist to refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.UI.Flags;
using Flag = Velneto.LandeTor.UI.Flags.FlagCreator.Flag;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.r2Common.User_Preferences;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.Flags
{
    public class ExcludeFlagsForm : BaseToolboxForm
    {
        #region class_variables
        private UltraTree ultraTree2;
        private TextBox txtComments;
        private Button button1;
        private Label lblFlagType;
        private Label lblComments;
        private GroupBox groupBox1;
        private Label lblFlagDescription;
        private Button btnCancel;
        private Label label2;
        private Label label3;
        /// <summary>
        /// Each of these three is set once a flag at that table level has its check toggled. When
        /// all three are set, the toggle handler unhooks itself.
        /// </summary>
        private bool _orderLevelChanged = false;
        private bool _patientLevelChanged = false;
        private bool _rpLevelChanged = false;
        /// <summary>
        /// The shell's current context, captured on Load. It supplies SelectedRow for the details
        /// panel and WorklistName as the preference key, and stays null until Load runs.
        /// </summary>
        private RISContext mContext = null;
        private System.ComponentModel.IContainer components = null;
        #endregion
 
        #region constructor
        public ExcludeFlagsForm()
        {
            Logger.Log(100641, "Loading Started:" + DateTime.Now.TimeOfDay);
            // This call must come before the authorization check, because it sets the form's
            // AccessibleName, which is the key that check looks up.
            InitializeComponent();
            // Any level other than 0 disposes the form right after its controls are built.
            if (AuthorizationManager.GetAuthLevelCurrentUser(this.AccessibleName) != 0)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Handles only the first layout pass: the handler removes itself, so the form is
        /// registered with AuthorizationManager just once.
        /// </summary>
        private void ExcludeFlagsForm_Layout(object sender, LayoutEventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                form.Layout -= new LayoutEventHandler(ExcludeFlagsForm_Layout);
                AuthorizationManager.Register(form);
            }
        }
        #endregion

        /// <summary>
        /// Flag nodes carry their Flag in Tag, while level nodes have a null Tag and get generic
        /// group text instead.
        /// </summary>
        private void ultraTree2_AfterSelect(object sender, SelectEventArgs e)
        {
            Logger.Log(100646);
            if (ultraTree2.SelectedNodes.Count > 0)
            {
                if (ultraTree2.SelectedNodes[0].Tag != null)
                {
                    Flag flag = (Flag)ultraTree2.SelectedNodes[0].Tag;
                    
                    groupBox1.Text = flag.Name;
                    lblFlagDescription.Text = flag.Description;
                    lblFlagType.Text =  flag.Type.ToString();
                    lblComments.Text = flag.FieldName != null ? flag.FieldName : global::Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Field not set");
                    // Row text is shown only when the flag names a field and the selected row's
                    // table has that column. The box is editable unless the field is read-only.
                    if (flag.FieldName != null && this.mContext.SelectedRow.Table.Columns.Contains( flag.FieldName ) )
                    {   
                        txtComments.Text = mContext.SelectedRow[flag.FieldName].ToString();
                        txtComments.Enabled = !flag.FieldIsReadOnly;
                    }
                    else
                    {
                        txtComments.Text = global::Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("N/A");
                        txtComments.Enabled = false;
                    }
                }
                else
                {
                    string grpName_Template = global::Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("{0} level");
                    groupBox1.Text = String.Format(grpName_Template, ultraTree2.SelectedNodes[0].Text);

                    string flagDesc_Template = global::Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Contains all {0} flags");
                    // This reuses the already formatted group title. With untranslated templates,
                    // node "Order" gives "Order level" and then "Contains all Order level flags".
                    lblFlagDescription.Text = String.Format(flagDesc_Template, groupBox1.Text );

                    lblFlagType.Text = global::Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Group");
                    lblComments.Text = global::Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Field not set");
                    txtComments.Text = global::Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("N/A");
                    txtComments.Enabled = false;
                }
            }
        }

        private void ExludeFlagsForm_Load(object sender, EventArgs e)
        {
            this.mContext = Velneto.LandeTor.UI.Views.RISShellView.getInstance().CurrentContext;
            ultraTree2.ImageList = FlagCreator.getInstance().FLAG_COLLECTION.FlagsImageList;

            foreach (Flag flag in FlagCreator.getInstance()._FlagCollection.Flags.Values)
            {
                // A zero signature adds no bits to the mask, so it could never be stored as
                // hidden.
                if (flag.Signature == 0)
                    continue;

                if (!flag.AllowHide)
                    continue;

                // Level nodes are keyed and labelled by the TableLevel name, and each is created
                // the first time a flag at that level appears.
                UltraTreeNode currNode = ultraTree2.GetNodeByKey(flag.TableLevel.ToString());
                if( currNode == null) 
                {
                    ultraTree2.Nodes.Add(flag.TableLevel.ToString(), flag.TableLevel.ToString());
                    currNode = ultraTree2.GetNodeByKey(flag.TableLevel.ToString());
                }

                // Child keys are the signature as text. The visible label is the flag name, which
                // the sorter also orders by.
                UltraTreeNode customNode = currNode.Nodes.Add(flag.Signature.ToString(), flag.Name);
                customNode.LeftImages.Add(flag.Image);

                if (flag.AllowHide)
                    customNode.Override.NodeStyle = NodeStyle.CheckBox;
                else
                {
                    customNode.Override.NodeStyle = NodeStyle.CheckBox;
                    customNode.Enabled = false;
                }

                customNode.Override.ReserveCheckBoxSpace = DefaultableBoolean.True;
                customNode.Tag = flag;

                // The bgcolor and fgcolor defaults are filled in by reference, so each node's
                // colours match how rows with this flag are coloured.
                Color bgcolor = default(Color);
                Color fgcolor = default(Color);
                FlagCreator.getInstance().GetRowColors(flag.Signature, ref bgcolor, ref fgcolor);
                customNode.Override.NodeAppearance.BackColor = bgcolor;
                customNode.Override.NodeAppearance.ForeColor = fgcolor;

            }

            // Check states are set before the AfterCheck handlers are attached, so setting them up
            // neither marks levels as changed nor moves the selection.
            CheckNodesOnLoad();
            ultraTree2.ExpandAll();

            ultraTree2.AfterCheck += new AfterNodeChangedEventHandler(ultraTree2_AfterCheck);
            ultraTree2.AfterCheck += new AfterNodeChangedEventHandler(ultraTree2_AfterCheck_1);
            Logger.Log(100641, "Loading Finished:" + DateTime.Now.TimeOfDay);    
      
            ultraTree2.Override.SortComparer = new treesorter();
            ultraTree2.Override.Sort = SortType.Ascending;
            // This assumes at least one flag qualified, so that a level node exists to select.
            // Selecting it triggers AfterSelect and fills the details panel.
            ultraTree2.ActiveNode = ultraTree2.Nodes[0];
            ultraTree2.Nodes[0].Selected = true;
        }

        /// <summary>
        /// Visits only the children of the level nodes, because only they carry a Flag in Tag.
        /// </summary>
        private void CheckNodesOnLoad()
        {
            Logger.Log(100644);
            foreach (UltraTreeNode currNode in ultraTree2.Nodes)
            {
                foreach (UltraTreeNode customNode in currNode.Nodes)
                {
                    Flag flag = (Flag)customNode.Tag;
                    if (flag.AllowHide)
                    {
                        UserPrefDictionaryHelper userPrefDictHelper = new UserPrefDictionaryHelper(UserPreferenceContainer.getInstance().FlagExclusions);
                        // A flag is hidden when all its signature bits are in the stored mask. For
                        // example, with mask 6, signature 2 gives 2 & 6 = 2 and is unchecked,
                        // while signature 1 gives 0 and is checked.
                        if ((flag.Signature & userPrefDictHelper.GetValueFromKey(this.mContext.WorklistName)) == flag.Signature)
                            customNode.CheckedState = CheckState.Unchecked;
                        else
                            customNode.CheckedState = CheckState.Checked;

                    }
                }
            }
        }

        /// <summary>
        /// Records which table level the toggled flag belongs to. It reads Tag as a Flag, so it
        /// relies on only flag nodes being checkable.
        /// </summary>
        private void ultraTree2_AfterCheck(object sender, NodeEventArgs e)
        {
            Logger.Log(100645);
            Flag flag = (Flag)e.TreeNode.Tag;
            switch (flag.TableLevel)
            {
                case TableLevel.Order:
                    _orderLevelChanged = true;
                    break;
                case TableLevel.Person:
                    _patientLevelChanged = true;
                    break;
                case TableLevel.Requested:
                    _rpLevelChanged = true;
                    break;
            }

            if (_orderLevelChanged && _patientLevelChanged && _rpLevelChanged)
                ultraTree2.AfterCheck -= new AfterNodeChangedEventHandler(ultraTree2_AfterCheck);
        }

        /// <summary>
        /// Rebuilds the mask from the current check states rather than from the individual toggles.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Logger.Log(100643);
            // Unchecked signatures 2 and 4 add up to 6. Addition matches the bitwise test in
            // CheckNodesOnLoad only while signatures share no bits.
            UInt64 sigvalue = 0;
            foreach (UltraTreeNode currNode in ultraTree2.Nodes)
            {
                foreach (UltraTreeNode customNode in currNode.Nodes)
                {
                    Flag flag = (Flag)customNode.Tag;
                    if (flag.AllowHide)
                    {
                        if (customNode.CheckedState == CheckState.Unchecked)
                        {
                            sigvalue += flag.Signature;
                        }
                    }
                }
            }

            UserPrefDictionaryHelper userPrefDictHelper = new UserPrefDictionaryHelper(UserPreferenceContainer.getInstance().FlagExclusions);
            // An unchanged mask skips every write and refresh, and the form still closes.
            if (userPrefDictHelper.GetValueFromKey(this.mContext.WorklistName) != sigvalue)
            {
                userPrefDictHelper.SetKeyValuePair(this.mContext.WorklistName, sigvalue);
                // The helper's ToString output becomes the new FlagExclusions string, so the other
                // worklists' entries are kept.
                UserPreferenceContainer.getInstance().FlagExclusions = userPrefDictHelper.ToString();
                // Saving to storage depends on the "SaveUserPreferencesWhenChanged" setting, which
                // defaults to true when absent.
                if (GUIConfiguration.getInstance().getBoolean("SaveUserPreferencesWhenChanged", true))
                    UserPreferenceContainer.getInstance().saveUserPreferences(true);
                // Only a worklist form that is the active MDI child gets its flag icons redrawn
                // directly. The global "DoRefreshWorklist" event is fired either way.
                BaseWorkListForm listform = Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild as BaseWorkListForm;
                if (listform != null)
                {
                    listform.WorkListControl.RefreshFlagIcons();
                }
                GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
            }

            this.Close();
        }

		/// <summary>
		/// Orders tree nodes by their Text using string.CompareTo. If the cast or the comparison
		/// throws, the pair is treated as equal.
		/// </summary>
		class treesorter :System.Collections.IComparer
		{

			public int Compare(Object x, Object y)
			{
				try
				{
					UltraTreeNode v1 = (UltraTreeNode)x;
					UltraTreeNode v2 = (UltraTreeNode)y;
					return v1.Text.CompareTo(v2.Text);
				}
				catch
				{
					return 0;
				}
			}
		}

        /// <summary>
        /// Closes without touching the preferences, so any check changes made in the tree are
        /// discarded.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Logger.Log(100642);
            ultraTree2.AfterCheck -= new AfterNodeChangedEventHandler(ultraTree2_AfterCheck);
            this.Close();
        }

        /// <summary>
        /// Moves the selection to the node just toggled, so AfterSelect shows that flag's details.
        /// </summary>
        private void ultraTree2_AfterCheck_1(object sender, NodeEventArgs e)
        {
            ultraTree2.ActiveNode = e.TreeNode;
            e.TreeNode.Selected = true;
        }

        /// <summary>
        /// Double-clicking a checkbox node toggles it between Checked and Unchecked, and leaves
        /// Indeterminate as it is. The event args are cast to MouseEventArgs.
        /// </summary>
        private void ultraTree2_DoubleClick(object sender, EventArgs e)
        {
            if ((e as MouseEventArgs).Button == MouseButtons.Left)
            {
                UltraTreeNode tn = ultraTree2.GetNodeFromPoint((e as MouseEventArgs).Location);
                // The check is false when no node lies under the pointer, since GetNodeFromPoint
                // then gives null.
                if (tn is UltraTreeNode)
                {
                    if (tn.Override.NodeStyle == NodeStyle.CheckBox)
                    {
                        if (tn.CheckedState == CheckState.Checked)
                            tn.CheckedState = CheckState.Unchecked;
                        else if (tn.CheckedState == CheckState.Unchecked)
                            tn.CheckedState = CheckState.Checked;
                    }
                }
            }
        }

        /// <summary>
        /// Logs, then releases the designer container before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Logger.Log(100640);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout built in code: the tree fills the space above the details group, which is docked
        /// at the bottom. OK is the accept button and Cancel the cancel button, and the Load and
        /// Layout handlers are hooked here.
        /// </summary>
        private void InitializeComponent()
        {
            this.ultraTree2 = new UltraTree();
            this.txtComments = new TextBox();
            this.button1 = new Button();
            this.lblFlagType = new Label();
            this.lblComments = new Label();
            this.groupBox1 = new GroupBox();
            this.label2 = new Label();
            this.label3 = new Label();
            this.btnCancel = new Button();
            this.lblFlagDescription = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTree2)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTree2
            // 
            this.ultraTree2.Dock = DockStyle.Fill;
            this.ultraTree2.Location = new Point(0, 0);
            this.ultraTree2.Name = "ultraTree2";
            this.ultraTree2.Size = new Size(294, 316);
            this.ultraTree2.TabIndex = 8;
            this.ultraTree2.AfterSelect += new AfterNodeSelectEventHandler(this.ultraTree2_AfterSelect);
            this.ultraTree2.DoubleClick += new EventHandler(this.ultraTree2_DoubleClick);
            // 
            // txtComments
            // 
            this.txtComments.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtComments.Enabled = false;
            this.txtComments.Location = new Point(6, 64);
            this.txtComments.Multiline = true;
            this.txtComments.Name = "txtComments";
            this.txtComments.Size = new Size(282, 53);
            this.txtComments.TabIndex = 6;
            // 
            // button1
            // 
            this.button1.AccessibleName = "UI.Misc.Flags.ExcludeFlags.OpenForm";
            this.button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.button1.Location = new Point(132, 123);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // lblFlagType
            // 
            this.lblFlagType.AutoSize = true;
            this.lblFlagType.Location = new Point(84, 32);
            this.lblFlagType.Name = "lblFlagType";
            this.lblFlagType.Size = new Size(31, 13);
            this.lblFlagType.TabIndex = 5;
            this.lblFlagType.Text = "Type";
            // 
            // lblComments
            // 
            this.lblComments.AccessibleName = "UI.Misc.Flags.ExcludeFlags.OpenForm";
            this.lblComments.AutoSize = true;
            this.lblComments.Location = new Point(6, 48);
            this.lblComments.Name = "lblComments";
            this.lblComments.Size = new Size(62, 13);
            this.lblComments.TabIndex = 5;
            this.lblComments.Text = "Comments :";
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleName = "UI.Misc.Flags.ExcludeFlags.OpenForm";
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.btnCancel);
            this.groupBox1.Controls.Add(this.txtComments);
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.Controls.Add(this.lblFlagType);
            this.groupBox1.Controls.Add(this.lblComments);
            this.groupBox1.Controls.Add(this.lblFlagDescription);
            this.groupBox1.Dock = DockStyle.Bottom;
            this.groupBox1.Location = new Point(0, 316);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(294, 152);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Flag Details";
            // 
            // label2
            // 
            this.label2.AccessibleName = "UI.Misc.Flags.ExcludeFlags.OpenForm";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(6, 16);
            this.label2.Name = "label2";
            this.label2.Size = new Size(66, 13);
            this.label2.TabIndex = 12;
            this.label2.Text = "Description :";
            // 
            // label3
            // 
            this.label3.AccessibleName = "UI.Misc.Flags.ExcludeFlags.OpenForm";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(6, 32);
            this.label3.Name = "label3";
            this.label3.Size = new Size(37, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Type :";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "UI.Misc.Flags.ExcludeFlags.OpenForm";
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(213, 123);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // lblFlagDescription
            // 
            this.lblFlagDescription.AutoSize = true;
            this.lblFlagDescription.Location = new Point(84, 16);
            this.lblFlagDescription.Name = "lblFlagDescription";
            this.lblFlagDescription.Size = new Size(60, 13);
            this.lblFlagDescription.TabIndex = 5;
            this.lblFlagDescription.Text = "Description";
            // 
            // ExcludeFlagsForm
            // 
            this.AcceptButton = this.button1;
            this.AccessibleName = "UI.Misc.Flags.ExcludeFlags.OpenForm";
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(294, 468);
            this.ControlBox = false;
            this.Controls.Add(this.ultraTree2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimumSize = new Size(300, 300);
            this.Name = "ExcludeFlagsForm";
            this.ShowInTaskbar = false;
            this.Text = "Show Optional Flags";
            this.Load += new EventHandler(this.ExludeFlagsForm_Load);
            this.Layout += new LayoutEventHandler(this.ExcludeFlagsForm_Layout);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTree2)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

    }
}
