using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Velneto.LandeTor.ReportingController
{
    /// <summary>
    /// One tab of the reporting helper: a tree of items for the studies being reported. Populate
    /// collects the items (from the source it was made with), LoadNodesCollectionToTree shows
    /// them, and a double click hands the item to the action.
    /// </summary>
    public class ReportingHelperTree : UserControl
    {
        private readonly TreeView mTree = new TreeView();
        private readonly Func<List<decimal>, List<TreeNode>> mSource;
        private readonly Action<TreeNode> mAction;
        private List<TreeNode> mNodes = new List<TreeNode>();

        public ReportingHelperTree(Func<List<decimal>, List<TreeNode>> aSource, Action<TreeNode> aAction)
        {
            mSource = aSource;
            mAction = aAction;
            mTree.Dock = DockStyle.Fill;
            mTree.HideSelection = false;
            mTree.NodeMouseDoubleClick += (s, e) =>
            {
                if (Enabled && e.Node != null && e.Node.Nodes.Count == 0)
                {
                    mAction(e.Node);
                }
            };
            Controls.Add(mTree);
        }

        /// <summary>
        /// The study codes the items were collected for.
        /// </summary>
        public List<decimal> StudyCodeKeys { get; private set; }

        public void Populate(List<decimal> aStudyCodeKeys)
        {
            StudyCodeKeys = aStudyCodeKeys ?? new List<decimal>();
            mNodes = mSource(StudyCodeKeys);
        }

        public void LoadNodesCollectionToTree()
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)LoadNodesCollectionToTree);
                return;
            }
            mTree.BeginUpdate();
            mTree.Nodes.Clear();
            mTree.Nodes.AddRange(mNodes.ToArray());
            mTree.EndUpdate();
        }
    }
}
