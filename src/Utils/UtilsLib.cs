using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Utils
{
    /// <summary>
    /// Small helpers shared by the screens: grid captions from column names, filter text
    /// escaping, remembered dialog sizes and the paged worklist filter.
    /// </summary>
    public static class UtilsLib
    {
        /// <summary>Name of the table of a WorklistFilter that holds the column filters.</summary>
        public const string WorklistFilterTable = "FILTER";

        /// <summary>
        /// "PATIENT_ID" becomes "Patient Id" (or "PATIENT ID" with aAllUpper).
        /// </summary>
        public static string ChangeCase(string aText, bool aAllUpper)
        {
            if (string.IsNullOrEmpty(aText))
            {
                return aText;
            }
            string spaced = aText.Replace('_', ' ').Trim();
            if (aAllUpper)
            {
                return spaced.ToUpper();
            }
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(spaced.ToLower());
        }

        /// <summary>
        /// Gives the columns of the grid's first band (of every band with aAllBands) readable,
        /// translated captions made from their keys, and hides the key columns ("..._KEY").
        /// </summary>
        public static void ModifyGridHeaders(ref UltraGrid aGrid, bool aAllBands = false)
        {
            if (aGrid == null || aGrid.DisplayLayout.Bands.Count == 0)
            {
                return;
            }
            int bands = aAllBands ? aGrid.DisplayLayout.Bands.Count : 1;
            for (int b = 0; b < bands; b++)
            {
                foreach (UltraGridColumn column in aGrid.DisplayLayout.Bands[b].Columns)
                {
                    string key = column.Key ?? string.Empty;
                    if (key.EndsWith("_KEY") || key == "KEY")
                    {
                        column.Hidden = true;
                    }
                    column.Header.Caption = GUIIntercept.ApplyTranslation(ChangeCase(key, false));
                }
            }
        }

        /// <summary>
        /// Makes a value safe inside a quoted DataTable.Select literal ('...').
        /// </summary>
        public static string EscapeChars(string aValue)
        {
            return aValue == null ? string.Empty : aValue.Replace("'", "''");
        }

        #region Remembered form sizes

        /// <summary>
        /// The signed-in user's own file of that name in a folder under the local application data
        /// (the shared "default" user's before sign-in).
        /// </summary>
        public static string UserFile(string aFolder, string aName)
        {
            string user = "default";
            try
            {
                if (!string.IsNullOrEmpty(UserContext.getInstance().userID))
                {
                    user = UserContext.getInstance().userID;
                }
            }
            catch (Exception)
            {
                // Before sign-in the shared default file is used.
            }
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                user = user.Replace(c, '_');
                aName = aName.Replace(c, '_');
            }
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RIS", aFolder, user, aName + ".xml");
        }

        /// <summary>
        /// The size the user last gave the named form, or aDefault.
        /// </summary>
        public static Size GetFormSize(Size aDefault, string aFormName)
        {
            try
            {
                string file = UserFile("FormSizes", "FormSizes");
                if (File.Exists(file))
                {
                    XElement form = XDocument.Load(file).Root.Elements("Form").FirstOrDefault(f => (string)f.Attribute("name") == aFormName);
                    if (form != null)
                    {
                        return new Size((int)form.Attribute("width"), (int)form.Attribute("height"));
                    }
                }
            }
            catch (Exception)
            {
                // An unreadable file gives the default size.
            }
            return aDefault;
        }

        public static void SaveFormSize(Size aSize, string aFormName)
        {
            try
            {
                string file = UserFile("FormSizes", "FormSizes");
                XDocument doc = File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("FormSizes"));
                XElement form = doc.Root.Elements("Form").FirstOrDefault(f => (string)f.Attribute("name") == aFormName);
                if (form == null)
                {
                    form = new XElement("Form", new XAttribute("name", aFormName));
                    doc.Root.Add(form);
                }
                form.SetAttributeValue("width", aSize.Width);
                form.SetAttributeValue("height", aSize.Height);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                doc.Save(file);
            }
            catch (Exception)
            {
                // Not remembering a size is harmless.
            }
        }

        #endregion

        /// <summary>
        /// Adds a column condition to the filter that a paged worklist sends to the server (table
        /// FILTER: COLUMN_NAME, OPERATOR, VALUE); aClearCurrentFilter first removes the column's
        /// earlier conditions.
        /// </summary>
        public static void addPagedWLFilter(WorklistFilter aFilter, UltraGridColumn aFilterColumn, object aFilterValue, FilterComparisionOperator aComparisonOperator, bool aClearCurrentFilter)
        {
            if (aFilter == null || aFilterColumn == null)
            {
                return;
            }
            DataTable table = aFilter.Tables[WorklistFilterTable];
            if (table == null)
            {
                table = aFilter.Tables.Add(WorklistFilterTable);
                table.Columns.Add("COLUMN_NAME", typeof(string));
                table.Columns.Add("OPERATOR", typeof(string));
                table.Columns.Add("VALUE", typeof(string));
            }
            if (aClearCurrentFilter)
            {
                foreach (DataRow row in table.Select("COLUMN_NAME = '" + EscapeChars(aFilterColumn.Key) + "'"))
                {
                    table.Rows.Remove(row);
                }
            }
            object value = aFilterValue;
            if (value is DateTime)
            {
                value = ((DateTime)value).ToString("s", CultureInfo.InvariantCulture);
            }
            table.Rows.Add(aFilterColumn.Key, aComparisonOperator.ToString(), value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
