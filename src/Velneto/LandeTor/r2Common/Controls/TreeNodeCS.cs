using System.Windows.Forms;

namespace Velneto.LandeTor.r2Common.Controls
{
    /// <summary>
    /// A tree node that carries the key and the value of the record it shows.
    /// </summary>
    public class TreeNodeCS : TreeNode
    {
        public TreeNodeCS()
        {
        }

        public TreeNodeCS(string aText) : base(aText)
        {
        }

        public TreeNodeCS(string aText, string aNodeKey, object aNodeValue) : base(aText)
        {
            NodeKey = aNodeKey;
            NodeValue = aNodeValue;
        }

        public string NodeKey { get; set; }

        public object NodeValue { get; set; }

        public override object Clone()
        {
            TreeNodeCS clone = (TreeNodeCS)base.Clone();
            clone.NodeKey = NodeKey;
            clone.NodeValue = NodeValue;
            return clone;
        }
    }
}
