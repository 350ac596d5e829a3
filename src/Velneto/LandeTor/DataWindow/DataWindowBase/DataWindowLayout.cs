/*
 * Turns the XML layout files into an in-memory tree of pages, fields and strategies. Load finds a
 * file under LayoutFolder, hands its root element to Parse and keeps the result in a process-wide
 * cache keyed by full name, so each file is parsed once. Parse makes one page per DataWindow
 * element and builds fields recursively through ParseField. A page with a ref attribute calls back
 * into Load for the layout it names, which caches that layout too. FullName, Exists and GetNames
 * share the same mapping of full name plus ".xml" to a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;

namespace Velneto.LandeTor.DataWindow.DataWindowBase
{
    /// <summary>
    /// A DataWindow layout read from its plain data file: one XML file per DataWindow name
    /// ("DataWindow.dwc.Radiologist.xml", "DataWindow.dw.PatientSummary.xml") in the Layouts
    /// folder beside the program. A container file (root DataWindowContainer) holds one DataWindow
    /// element per tab; a single DataWindow file has DataWindow as its root. Each DataWindow holds
    /// Field elements (a labelled control bound to DataSet/Table/Column), Panel elements grouping
    /// fields, and Strategy elements.
    /// </summary>
    public class DataWindowLayout
    {
        public string Name = "";
        public List<PageLayout> Pages = new List<PageLayout>();

        public class PageLayout
        {
            public string Name = "";
            public string Title = "";
            public List<FieldLayout> Fields = new List<FieldLayout>();
            public List<StrategyLayout> Strategies = new List<StrategyLayout>();
        }

        /// <summary>
        /// ParseField assigns every member, so these initializers only matter for instances built
        /// in code; its own Width and Height defaults depend on Type.
        /// </summary>
        public class FieldLayout
        {
            public string Name = "";
            public string Label = "";
            public string Type = "text";
            public string DataSet = "";
            public string Table = "";
            public string Column = "";
            public bool Required;
            public bool ReadOnly;
            public int Width = 220;
            public int Height;
            public string FilterField = "";
            public string FilterValue = "";
            public string FilterValueLookupTable = "";
            public string Lookup = "";
            public string LookupTable = "";
            public string LookupFilter = "";
            public string ValueMember = "";
            public string DisplayMember = "";
            public string DynamicFilter = "";
            public string Columns = "";
            public string DesignComment = "";
            public string SearchFilterType = "";
            public string LinkedToDataGridRow = "";
            public string SpecialKeyHandling = "";
            public string DefaultValue = "";
            public string Text = "";
            public bool ExcludeFromPaste;
            public bool DocumentTogetherSkipCopy;
            public List<FieldLayout> Children = new List<FieldLayout>();
        }

        public class StrategyLayout
        {
            public string Identifier = "";
            /// <summary>
            /// Keyed by each Param's name attribute with its field attribute as value; a repeated
            /// name keeps the last value, and a Param without a name is stored under "".
            /// </summary>
            public Dictionary<string, string> Parameters = new Dictionary<string, string>();
        }

        /// <summary>
        /// Folder of the layout files. It defaults to "Layouts" beside the program.
        /// </summary>
        public static string LayoutFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Layouts");

        /// <summary>
        /// Entries are only ever added, never removed, so edits to a file on disk are not seen once
        /// it has been loaded. Access is guarded by locking this dictionary.
        /// </summary>
        private static readonly Dictionary<string, DataWindowLayout> mCache = new Dictionary<string, DataWindowLayout>();

        /// <summary>
        /// Full layout name for a short or full name: "Radiologist" -> "DataWindow.dwc.Radiologist".
        /// </summary>
        public static string FullName(string aName, bool aContainer)
        {
            // Only these two exact prefixes are kept as given; any other name gets one added, e.g.
            // "PatientSummary" with aContainer false becomes "DataWindow.dw.PatientSummary".
            if (aName.StartsWith("DataWindow.dw.") || aName.StartsWith("DataWindow.dwc."))
            {
                return aName;
            }
            return (aContainer ? "DataWindow.dwc." : "DataWindow.dw.") + aName;
        }

        public static bool Exists(string aFullName)
        {
            return File.Exists(Path.Combine(LayoutFolder, aFullName + ".xml"));
        }

        /// <summary>
        /// Names of all layouts in the layout folder, without the extension.
        /// </summary>
        public static List<string> GetNames()
        {
            if (!Directory.Exists(LayoutFolder))
            {
                return new List<string>();
            }
            return Directory.GetFiles(LayoutFolder, "DataWindow.*.xml").Select(f => Path.GetFileNameWithoutExtension(f)).OrderBy(n => n).ToList();
        }

        /// <summary>
        /// Reads a layout by its full name; null when there is no such file.
        /// </summary>
        public static DataWindowLayout Load(string aFullName)
        {
            // The lock is held through parsing, and Parse may call Load again for a ref page. This
            // works on one thread because C# lock is reentrant; other threads wait until the whole
            // chain is loaded.
            lock (mCache)
            {
                DataWindowLayout layout;
                if (mCache.TryGetValue(aFullName, out layout))
                {
                    return layout;
                }
                string path = Path.Combine(LayoutFolder, aFullName + ".xml");
                if (!File.Exists(path))
                {
                    return null;
                }
                // XDocument.Load throws on malformed XML, and ParseField throws on a non-numeric
                // width or height; in either case nothing is cached. A missing file is not cached
                // either, so it is looked for again on the next call.
                layout = Parse(aFullName, XDocument.Load(path).Root);
                mCache[aFullName] = layout;
                return layout;
            }
        }

        public static DataWindowLayout Parse(string aFullName, XElement aRoot)
        {
            DataWindowLayout layout = new DataWindowLayout();
            layout.Name = aFullName;
            // Decided by local name only. A root named DataWindow is itself the single page; any
            // other root is a container whose DataWindow children become pages.
            IEnumerable<XElement> pages = aRoot.Name.LocalName == "DataWindow" ? new[] { aRoot } : aRoot.Elements("DataWindow");
            foreach (XElement page in pages)
            {
                PageLayout p = new PageLayout();
                p.Name = Attr(page, "name", aFullName);
                p.Title = Attr(page, "title", p.Name);
                // A page that names another layout and has no fields of its own takes that layout's fields.
                string reference = Attr(page, "ref", "");
                if (reference != "")
                {
                    // The reference is always resolved as a single, non-container layout. A name
                    // with no file throws DataWindowConfigurationException, and only the
                    // referenced layout's first page is used.
                    DataWindowLayout referenced = Load(FullName(reference, false));
                    if (referenced == null)
                    {
                        throw new DataWindowConfigurationException("DataWindow layout not found: " + reference);
                    }
                    // The referenced field and strategy objects are shared with the cached
                    // referenced layout, not cloned, so changing one here changes it there too.
                    // They come first, and this page's own elements are appended after them.
                    p.Fields.AddRange(referenced.Pages[0].Fields);
                    p.Strategies.AddRange(referenced.Pages[0].Strategies);
                }
                foreach (XElement f in page.Elements().Where(e => e.Name.LocalName == "Field" || e.Name.LocalName == "Panel"))
                {
                    // The index is the current field count, including referenced fields. With two
                    // referenced fields, the first own field without a name or column is called
                    // "fld2".
                    p.Fields.Add(ParseField(f, p.Fields.Count));
                }
                foreach (XElement s in page.Elements("Strategy"))
                {
                    StrategyLayout strategy = new StrategyLayout();
                    strategy.Identifier = Attr(s, "name", "");
                    foreach (XElement param in s.Elements("Param"))
                    {
                        strategy.Parameters[Attr(param, "name", "")] = Attr(param, "field", "");
                    }
                    p.Strategies.Add(strategy);
                }
                layout.Pages.Add(p);
            }
            return layout;
        }

        /// <summary>
        /// A Field element, or a Panel element (type "panel") whose Field elements are its Children.
        /// </summary>
        private static FieldLayout ParseField(XElement f, int aIndex)
        {
            FieldLayout field = new FieldLayout();
            // Types are lowercased so values like "Grid" match the comparisons below; a Panel
            // element is always "panel".
            field.Type = f.Name.LocalName == "Panel" ? "panel" : Attr(f, "type", "text").ToLowerInvariant();
            field.DataSet = Attr(f, "dataSet", "");
            field.Table = Attr(f, "table", "");
            field.Column = Attr(f, "column", "");
            // Name default example: table "PPS" with column "STATUS" gives "PPS_STATUS"; with no
            // column the positional "fld" plus index is used.
            field.Name = Attr(f, "name", field.Column != "" ? field.Table + "_" + field.Column : "fld" + aIndex);
            field.Label = Attr(f, "label", field.Column);
            // Only the exact text "true" sets a flag; "True" or "1" leave it false. The same holds
            // for the other boolean attributes.
            field.Required = Attr(f, "required", "false") == "true";
            field.ReadOnly = Attr(f, "readOnly", "false") == "true";
            // Default widths are 420 for grid, memo, panel and procedures, 700 for calendar and
            // 220 otherwise. Default heights are 120 for grid, 80 for memo and 0 otherwise. An
            // explicit value must be an integer or int.Parse throws FormatException.
            field.Width = int.Parse(Attr(f, "width", field.Type == "grid" || field.Type == "memo" || field.Type == "panel" || field.Type == "procedures" ? "420" : field.Type == "calendar" ? "700" : "220"));
            field.Height = int.Parse(Attr(f, "height", field.Type == "grid" ? "120" : field.Type == "memo" ? "80" : "0"));
            field.FilterField = Attr(f, "filterField", "");
            field.FilterValue = Attr(f, "filterValue", "");
            field.FilterValueLookupTable = Attr(f, "filterValueLookupTable", "");
            field.Lookup = Attr(f, "lookup", "");
            field.LookupTable = Attr(f, "lookupTable", "");
            field.LookupFilter = Attr(f, "lookupFilter", "");
            // The defaults chain, so a field with only column "CODE" uses "CODE" as both value and
            // display member.
            field.ValueMember = Attr(f, "valueMember", field.Column);
            field.DisplayMember = Attr(f, "displayMember", field.ValueMember);
            field.DynamicFilter = Attr(f, "dynamicFilter", "");
            field.Columns = Attr(f, "columns", "");
            field.DesignComment = Attr(f, "designComment", "");
            field.SearchFilterType = Attr(f, "searchFilterType", "");
            field.LinkedToDataGridRow = Attr(f, "linkedToDataGridRow", "");
            field.SpecialKeyHandling = Attr(f, "specialKeyHandling", "");
            field.DefaultValue = Attr(f, "default", "");
            field.Text = Attr(f, "text", "");
            field.ExcludeFromPaste = Attr(f, "excludeFromPaste", "false") == "true";
            field.DocumentTogetherSkipCopy = Attr(f, "documentTogetherSkipCopy", "false") == "true";
            foreach (XElement child in f.Elements("Field"))
            {
                // Child indices are scaled by 100, so a panel at index 3 names its unnamed,
                // columnless children "fld300", "fld301" and so on, at any nesting depth.
                field.Children.Add(ParseField(child, aIndex * 100 + field.Children.Count));
            }
            return field;
        }

        private static string Attr(XElement aElement, string aName, string aDefault)
        {
            XAttribute a = aElement.Attribute(aName);
            // The default applies only when the attribute is absent. A present but empty attribute
            // returns "", so width="" makes int.Parse throw.
            return a == null ? aDefault : a.Value;
        }
    }
}
