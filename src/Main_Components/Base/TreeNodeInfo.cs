namespace Velneto.LandeTor.UI.Main_Components.Base
{
    /// <summary>
    /// What a node of an organization structure tree stands for (kept in TreeNode.Tag): the
    /// ORG_STRUCTURE_KEY, its code and description, and its parent (-1 for a root).
    /// </summary>
    public class TreeNodeInfo
    {
        private decimal mKey;
        private decimal mParentKey;
        private string mCode;
        private string mDescription;

        public TreeNodeInfo(decimal key, decimal parentKey, string code, string description)
        {
            mKey = key;
            mParentKey = parentKey;
            mCode = code;
            mDescription = description;
        }

        public decimal Key
        {
            get { return mKey; }
        }

        public decimal ParentKey
        {
            get { return mParentKey; }
        }

        public string Code
        {
            get { return mCode; }
        }

        public string Description
        {
            get { return mDescription; }
        }

        public override string ToString()
        {
            return mDescription;
        }
    }
}
