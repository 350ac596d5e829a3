using System.Collections.Generic;
using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls
{
    /// <summary>
    /// A tree whose nodes each carry a metadata value; as a DataWindow field its value is the
    /// metadata value of the selected node.
    /// </summary>
    public class MetadataTreeView : TreeView
    {
        public class NodeMetadata
        {
            public string Value = "";
        }

        private readonly Dictionary<TreeNode, NodeMetadata> mMetadata = new Dictionary<TreeNode, NodeMetadata>();

        public MetadataTreeView()
        {
            HideSelection = false;
        }

        public TreeNode AddNode(TreeNodeCollection aNodes, string aText, string aValue)
        {
            TreeNode node = aNodes.Add(aText);
            getNodeMetadata(node).Value = aValue;
            return node;
        }

        public NodeMetadata getNodeMetadata(TreeNode aNode)
        {
            NodeMetadata metadata;
            if (!mMetadata.TryGetValue(aNode, out metadata))
            {
                metadata = new NodeMetadata();
                mMetadata[aNode] = metadata;
            }
            return metadata;
        }

        public void RaiseBeforeSelect(TreeViewCancelEventArgs e)
        {
            OnBeforeSelect(e);
        }

        /// <summary>
        /// The metadata value of the selected node; setting it selects the first node with that value.
        /// </summary>
        public string SelectedValue
        {
            get { return SelectedNode == null ? "" : getNodeMetadata(SelectedNode).Value; }
            set
            {
                foreach (KeyValuePair<TreeNode, NodeMetadata> pair in mMetadata)
                {
                    if (pair.Value.Value == value && pair.Key.TreeView == this)
                    {
                        SelectedNode = pair.Key;
                        return;
                    }
                }
                SelectedNode = null;
            }
        }
    }
}
