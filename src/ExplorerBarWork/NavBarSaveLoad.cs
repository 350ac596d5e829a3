/*
 * Turns an XML parameter block into "name=value" strings, one for each child element of the root.
 */
using System.Collections.Generic;
using System.Xml;

namespace ExplorerBarWork
{
    /// <summary>
    /// Reading of the navigation bar's stored item parameters.
    /// </summary>
    public static class NavBarSaveLoad
    {
        /// <summary>
        /// "&lt;Params&gt;&lt;Tab&gt;Diagnose&lt;/Tab&gt;...&lt;/Params&gt;" gives { "Tab=Diagnose", ... }.
        /// </summary>
        public static string[] getActionParams(string aParamsXml)
        {
            List<string> wPairs = new List<string>();
            // Null or empty input gives an empty array instead of a parse error.
            if (string.IsNullOrEmpty(aParamsXml))
            {
                return wPairs.ToArray();
            }
            XmlDocument wDocument = new XmlDocument();
            // Malformed XML throws XmlException to the caller.
            wDocument.LoadXml(aParamsXml);
            foreach (XmlNode wNode in wDocument.DocumentElement.ChildNodes)
            {
                if (wNode.NodeType == XmlNodeType.Element)
                {
                    // InnerText joins nested text, so <Tab><a>x</a>y</Tab> gives "Tab=xy";
                    // comments and bare text under the root are skipped.
                    wPairs.Add(wNode.Name + "=" + wNode.InnerText);
                }
            }
            return wPairs.ToArray();
        }
    }
}
