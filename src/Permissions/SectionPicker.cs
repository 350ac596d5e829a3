/*
 * Shows a top-most tree of the organization structure next to the mouse and lets the user switch
 * the current section. The constructor copies the tree built by BaseOrgStructureBrowser for the
 * user's role organization keys, then marks the nodes: allowed organizations bold, others grey,
 * and the current section bold and selected. A left click on an allowed node sets SectionManager's
 * section and closes the form. A right click opens a menu that can also save the node as the
 * user's default location.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ctrl = System.Windows.Forms.Control;
using Velneto.Mainc;
using Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Base;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Permissions
{
    public class  SectionPicker : RISForm
    {
        /// <summary>
        /// Organization keys of the user's roles, as strings. A node counts as allowed only if its
        /// key's ToString matches an entry exactly: key 12m gives "12", which matches "12" but not
        /// "12.0".
        /// </summary>
        List<string> wlstRoleOrgKeys = null;

        public SectionPicker()
        {
            Logger.Log(101338m, "Loading Started:" +DateTime.Now.TimeOfDay );
            InitializeComponent();
            this.Text = GUIIntercept.ApplyTranslation("Organization Structure");
            if (!this.DesignMode)
            {
                wlstRoleOrgKeys = SectionManager.Instance.getUsersRoleOrgKeys;
            }

            // Removes the placeholder nodes that InitializeComponent adds.
            this.tvOrgPicker.Nodes.Clear();

            tvOrgPicker.Font = new Font(tvOrgPicker.Font.FontFamily, tvOrgPicker.Font.Size, FontStyle.Bold);

            BaseOrgStructureBrowser orgTV = new BaseOrgStructureBrowser();

            List<decimal> orgKeysList = new List<decimal>();
            foreach (string s in this.wlstRoleOrgKeys)
            {
                orgKeysList.Add(Decimal.Parse(s));
            }
            
            orgTV.ReloadActiveNode(orgKeysList);
            // Each top-level node is cloned together with its subtree, so the copies survive the
            // browser's disposal below.
            foreach (TreeNode tn in orgTV.getTreeView().Nodes)
            {
                tvOrgPicker.Nodes.Add((TreeNode)tn.Clone());
            }
            // Starts from the first root, so the tree needs at least one node or Nodes[0] throws.
            // The current section code is matched by its string form.
            SetCurrentOrgAndPermissions(tvOrgPicker.Nodes[0], SectionManager.Instance.SectionCode.ToString());
            tvOrgPicker.ExpandAll();
            orgTV.Dispose();

            ToolStripMenuItem itm = new ToolStripMenuItem(GUIIntercept.ApplyTranslation("Set As Default"));
            itm.Click += new EventHandler(defaultToolStripMenuItem_Click);
            contextMenuStrip1.Items.Add(itm);
        }

        /// <summary>
        /// Depth-first search for the node whose key equals orgKey; returns null when none matches.
        /// Each child subtree searched without a match is greyed along the way, so siblings visited
        /// before the match turn grey and later ones are left alone.
        /// </summary>
        private TreeNode GetNodebyOrgKey(TreeNode rootNode, string orgKey)
        {
            if (((TreeNodeInfo)rootNode.Tag).Key.ToString().Equals(orgKey))
            {
                return rootNode;
            }
            else
            {
                foreach (TreeNode tnTemp in rootNode.Nodes)
                {
                    TreeNode tnNested = GetNodebyOrgKey(tnTemp, orgKey);
                    if (tnNested != null && ((TreeNodeInfo)tnNested.Tag).Key.ToString().Equals(orgKey))
                    {
                        return tnNested;
                    }
                    tnTemp.ForeColor = Color.Gray; 
                }
                return null;
            }
        }

        /// <summary>
        /// Walks the whole subtree. The node whose key equals currentOrgKey becomes bold and
        /// selected, and a node not in wlstRoleOrgKeys becomes grey. After each child's own pass,
        /// that child is made bold if allowed or grey if not.
        /// </summary>
        private void SetCurrentOrgAndPermissions(TreeNode rootNode, string currentOrgKey)
        {
            if (rootNode != null && ((TreeNodeInfo)rootNode.Tag).Key.ToString().Equals(currentOrgKey))
            {
                rootNode.NodeFont = new Font(tvOrgPicker.Font.FontFamily, tvOrgPicker.Font.Size, FontStyle.Bold);
                tvOrgPicker.SelectedNode = rootNode;
            }

            if (rootNode != null && !wlstRoleOrgKeys.Contains(((TreeNodeInfo)rootNode.Tag).Key.ToString()))
            {
                rootNode.ForeColor = Color.Gray; 
            }

            foreach (TreeNode tnTemp in rootNode.Nodes)
            {
                SetCurrentOrgAndPermissions(tnTemp,currentOrgKey);
                if (tnTemp != null)
                {
                    if (tnTemp != null && wlstRoleOrgKeys.Contains(((TreeNodeInfo)tnTemp.Tag).Key.ToString()))
                    {
                        tnTemp.NodeFont = new Font(tvOrgPicker.Font.FontFamily, tvOrgPicker.Font.Size, FontStyle.Bold);
                    }
                    else if (tnTemp != null)
                    {
                        tnTemp.ForeColor = Color.Gray; 
                    }
                }
            }
        }

        private void SectionPicker_Load_1(object sender, EventArgs e)
        {
            PositionFormRelativeToMouse(this);
            Logger.Log(101338m, "Loading Finished:" + DateTime.Now.TimeOfDay);
        }

        /// <summary>
        /// Places the form 20 pixels below the cursor and keeps a 20-pixel margin inside the
        /// working area of the screen that shows the main shell. displayRight and displayBottom
        /// hold the area's left and top edges; displayLeft and displayTop hold its right and bottom
        /// edges. Example: area 0,0 1920×1040, form 312×398, cursor (1800, 900). X becomes 1900 −
        /// 312 = 1588, and Y goes from 920 to 1020 − 398 = 622.
        /// </summary>
        public void PositionFormRelativeToMouse(Ctrl aControl)
        {
            int X = Ctrl.MousePosition.X;
            int Y = Ctrl.MousePosition.Y - Y_POS + 20;

            Rectangle r = Screen.GetWorkingArea(RISShellView.getInstance());

            int displayRight = r.Left;
            int displayLeft = r.Left + r.Width;
            int displayBottom = r.Top;
            int displayTop = r.Top + r.Height;

            if (X < displayRight + 20)
                X = displayRight + 20;
            if (Y < displayBottom + 20)
                Y = displayBottom + 20;
            if (X + this.Width > displayLeft - 20)
                X = displayLeft - 20 - this.Width;
            if (Y + this.Height > displayTop - 20)
                Y = displayTop - 20 - this.Height;

            this.Left = X;
            this.Top = Y;
        }
        public int X_POS
        {
            get
            {
                return this.Width;
            }
        }
        /// <summary>
        /// Subtracted from the cursor's Y in PositionFormRelativeToMouse; 0 puts the form's top at
        /// cursor Y + 20.
        /// </summary>
        public int Y_POS
        {
            get
            {
                return 0;
            }
        }

        private void SectionPicker_Deactivate(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Acts on the node that the right click in tvOrgPicker_NodeMouseClick selected. Its key
        /// becomes the default location, saved at once when SaveUserPreferencesWhenChanged is on,
        /// and also the current section before the form closes.
        /// </summary>
        private void defaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            decimal defLocation = ((TreeNodeInfo)tvOrgPicker.SelectedNode.Tag).Key;
            UserPreferenceContainer.getInstance().DefaultLocation = defLocation;
            if (GUIConfiguration.getInstance().getBoolean("SaveUserPreferencesWhenChanged", true))
                UserPreferenceContainer.getInstance().saveUserPreferences(true);
            SectionManager.Instance.SectionCode = defLocation;
            this.Close();
        }
        
        /// <summary>
        /// Clicks on nodes whose key is not among the user's role organizations do nothing. A right
        /// click selects the node first, so the menu item acts on it, then shows the menu at the
        /// cursor. Any other button switches the section and closes the form.
        /// </summary>
        private void tvOrgPicker_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            decimal nodeKey = ((TreeNodeInfo)e.Node.Tag).Key;
            
            if (wlstRoleOrgKeys.Contains(((TreeNodeInfo)e.Node.Tag).Key.ToString()))
            {                
                if (e.Button == MouseButtons.Right)
                {
                    tvOrgPicker.SelectedNode = e.Node;
                    Point p = tvOrgPicker.PointToClient(Cursor.Position);
                    contextMenuStrip1.Show(tvOrgPicker, ((TreeView)sender).PointToClient(Cursor.Position));
                }
                else
                {
                    SectionManager.Instance.SectionCode = nodeKey;
                    this.Close();
                }
            }
        }

        public void changeImageTree(ImageList requestedImageList)
        {
            tvOrgPicker.ImageList = requestedImageList;
        }

        protected override void Dispose(bool disposing)
        {
            Logger.Log(101340m);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Its sample nodes are cleared in the constructor before the real tree is
        /// copied in, and the Manual start position lets PositionFormRelativeToMouse set the
        /// location on Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            TreeNode treeNode1 = new TreeNode("test 33");
            TreeNode treeNode2 = new TreeNode("Node3");
            TreeNode treeNode3 = new TreeNode("teset", new TreeNode[] { treeNode1, treeNode2 });
            TreeNode treeNode4 = new TreeNode("test", new TreeNode[] { treeNode3 });
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.tvOrgPicker = new TreeView();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(61, 4);
            // 
            // tvOrgPicker
            // 
            this.tvOrgPicker.BackColor = Color.FromArgb(209, 222, 238);
            this.tvOrgPicker.BorderStyle = BorderStyle.None;
            this.tvOrgPicker.Dock = DockStyle.Fill;
            this.tvOrgPicker.FullRowSelect = true;
            this.tvOrgPicker.Indent = 25;
            this.tvOrgPicker.ItemHeight = 20;
            this.tvOrgPicker.Location = new Point(0, 0);
            this.tvOrgPicker.Name = "tvOrgPicker";
            treeNode1.Name = "Node2";
            treeNode1.Text = "test 33";
            treeNode2.Name = "Node3";
            treeNode2.Text = "Node3";
            treeNode3.Name = "Node1";
            treeNode3.Text = "teset";
            treeNode4.Name = "Node0";
            treeNode4.Text = "test";
            this.tvOrgPicker.Nodes.AddRange(new TreeNode[] { treeNode4 });
            this.tvOrgPicker.RightToLeftLayout = true;
            this.tvOrgPicker.ShowNodeToolTips = true;
            this.tvOrgPicker.Size = new Size(312, 398);
            this.tvOrgPicker.TabIndex = 1;
            this.tvOrgPicker.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.tvOrgPicker_NodeMouseClick);
            // 
            // SectionPicker
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoSize = true;
            this.ClientSize = new Size(312, 398);
            this.Controls.Add(this.tvOrgPicker);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MaximumSize = new Size(400, 800);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(310, 400);
            this.Name = "SectionPicker";
            this.RightToLeftLayout = true;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "RISform";
            this.TopMost = true;
            this.Deactivate += new EventHandler(this.SectionPicker_Deactivate);
            this.Load += new EventHandler(this.SectionPicker_Load_1);
            this.ResumeLayout(false);
        }

        private ContextMenuStrip contextMenuStrip1;
        private TreeView tvOrgPicker;
        private IContainer components = null;
    }
}
