/*
 * Orders tree nodes for sorting: nodes with equal tags compare by their text, and otherwise
 * worklist-tagged nodes come first, then category-tagged nodes, then any other tag.
 */
namespace Velneto.LandeTor.UI.Main_Components.DynamicWorklistSearch
{
    public partial class DynamicWLSearchEditorForm : Velneto.LandeTor.UI.Main_Components.Base.RISForm
    {
        public static log4net.ILog Logger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("DynamicSearch.DynamicWLSearchEditorForm");
        
        public class NodeSorter : System.Collections.IComparer
        {
            private int getNodeValueForIComparer(System.Windows.Forms.TreeNode node)
            {
                switch (node.Tag.ToString())
                {
                    case WORKLIST_TAB: return 0;
                    case CATEGORY_TAB: return 1;
                    default: return 2;
                }
            }

            public int Compare(object x, object y)
            {
                System.Windows.Forms.TreeNode node1 = x as System.Windows.Forms.TreeNode;
                System.Windows.Forms.TreeNode node2 = y as System.Windows.Forms.TreeNode;
                
                // Matching tags fall back to string.Compare on Text, so "A" sorts before "B".
                if (node1.Tag.ToString() == node2.Tag.ToString())
                {
                    return string.Compare(node1.Text, node2.Text);
                }
                else
                {
                    // Ranks run from 0 to 2: category against worklist gives 1 - 0 = 1. Two
                    // different unlisted tags both rank 2 and compare equal.
                    return getNodeValueForIComparer(node1) - getNodeValueForIComparer(node2);
                }
            }
        }
    }
}
