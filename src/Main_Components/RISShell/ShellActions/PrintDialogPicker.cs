using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DocumentDistribution.Letters;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// This shell action presents the standard print options to the user depending on where you've
    /// configure the RISShell to display the PrintDialogPicker shell action.
    /// </summary>
    class PrintDialogPicker : WorklistRelatedShellActionBase
    {
        private string mDocumentType = string.Empty;

        /// <summary>
        /// Initializes this shell action.
        /// </summary>
        /// <param name="aArgs">An arguments dictionary.</param>
        public override void Initialize(Dictionary<string, string> aArgs)
        {
            // get the document code for the necessary report/letter and convert it to the DocumentKey
            if (aArgs.ContainsKey("DocumentType"))
            {
                // mDocumentType stores a comma-separated list of keys, not the codes given in the
                // configuration.
                mDocumentType = ConvertCodeToKey(aArgs["DocumentType"]);
            }
        }
        /// <summary>
        /// Performs this Shell Action.
        /// </summary>
        public override void DoAction()
        {
            // bulk/single print
            if (RISShellView.getInstance().CurrentContexts.Count > 1)
            {
                List<RISContext> list = new List<RISContext>();
                foreach (RISContext ctx in RISShellView.getInstance().CurrentContexts)
                {
                    list.Add(ctx);
                }

                // The contexts are copied into a new list, so the bulk distributer does not hold
                // the live selection list.
                DoBulkAction(list);
            }
            else
            {
                RISShellView.getInstance().LaunchLetterPicker(mDocumentType);
                GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");                
            }
            
        }

        /// <summary>
        /// Allows a shell action to be bulked by adding contexts to a Bulk Distributer 
        /// in instances where non-bulk actions are valid (single/dual select bulk contexts).
        /// Actually selecting one of the print options from the given document type
        /// launches the single document print.
        /// </summary>
        /// <param name="aContexts"></param>
        public void DoBulkAction(List<RISContext> aContexts)
        {
            if (string.IsNullOrEmpty(mDocumentType))
            {
                // A null document key means that no document type was configured or none resolved.
                BulkDisributerControler.getInstance().AddBulk(aContexts, null);
            }
            else
            {
                // Bulk printing uses only the first key; for example, "12,15" sends 12.
                string split = mDocumentType.Split(',')[0];
                // decimal.Parse accepts a numeric code such as "1e3" only if TryParse allowed it
                // earlier, so both calls must use the same parsing rules.
                BulkDisributerControler.getInstance().AddBulk(aContexts, decimal.Parse(split));
            }
        }

        /// <summary>
        /// Converts a code to a database key
        /// </summary>
        /// <param name="aDocType"></param>
        /// <returns></returns>
        private string ConvertCodeToKey(string aDocType)
        {
            DocumentType dsDocType = new DocumentType();
            dsDocType = (DocumentType)RISDataStore.getInstance().getLookupTable(dsDocType.DataSetName);

            // split the comma separated list
            string[] docTypes = aDocType.Split(',');
            StringBuilder strypes = new StringBuilder();
            for (int idx = 0; idx < docTypes.Length; idx++)
            {
                decimal code;
                // Any entry that parses as a number is treated as a key and passed through
                // unchecked against the table.
                bool parse = decimal.TryParse(docTypes[idx], out code);

                // its already in code form
                if (parse)
                {
                    strypes.Append(docTypes[idx]);
                    strypes.Append(",");
                    continue;
                }

                // find the code in the table and pull it from the table
                DocumentType.DOCUMENT_TYPERow[] slected =
                    (DocumentType.DOCUMENT_TYPERow[])dsDocType.DOCUMENT_TYPE.Select("CODE = '" + docTypes[idx].Replace("'", "''") + "'");
                // Codes not found in the table are silently dropped; with no matches at all the
                // result is empty, which is treated as "no document type".
                if (slected.Length > 0)
                {
                    strypes.Append(slected[0].DOCUMENT_TYPE_KEY);
                    strypes.Append(",");
                }
            }

            // remove the last comma
            if (strypes.Length > 0)
            {
                strypes.Remove(strypes.Length - 1, 1);
            }

            return strypes.ToString();
        }
    }
}
