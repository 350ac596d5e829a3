using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;
using Velneto.LandeTor.Lib.Dashboard;
using Velneto.LandeTor.r2Common.Controls.SearchTreeView;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Dashboard.BaseWidgets;
using Velneto.LandeTor.r2Dashboard.Factory;

namespace Velneto.LandeTor.r2Dashboard
{
    /// <summary>
    /// Shared dashboard work: the KPI selection tree, the filter values in the saved XML, the date
    /// range of a date filter, drill-down options and the export of a chart's figures.
    /// </summary>
    public static class DashboardHelper
    {
        #region Selection tree

        /// <summary>
        /// Fills the tree from "Folder.Sub.Name" -> widget identifier: one node per path part (key =
        /// the path so far), the leaf's Tag = the identifier. With aOnlyAuthorized the KPIs the user
        /// may not use ("UI.Dashboard.&lt;path&gt;" below read/write) are left out.
        /// </summary>
        public static void PopulateSearchTreeWithNodes(UltraSearchTree aTree, Dictionary<string, string> aWidgetsLocationsAndIdentifiers, bool aOnlyAuthorized)
        {
            if (aTree == null || aWidgetsLocationsAndIdentifiers == null)
            {
                return;
            }
            foreach (KeyValuePair<string, string> wEntry in aWidgetsLocationsAndIdentifiers.OrderBy(e => e.Key))
            {
                if (aOnlyAuthorized && AuthorizationManager.GetAuthLevelCurrentUser("UI.Dashboard." + wEntry.Key) != AuthLevelEnum.AuthLevel_RW)
                {
                    continue;
                }
                string[] wPath = wEntry.Key.Split('.');
                TreeNodesCollection wLevel = aTree.Nodes;
                string wKey = string.Empty;
                for (int i = 0; i < wPath.Length; i++)
                {
                    wKey += wPath[i];
                    UltraTreeNode wNode = wLevel.Exists(wKey) ? wLevel[wKey] : wLevel.Add(wKey, wPath[i]);
                    if (i == wPath.Length - 1)
                    {
                        wNode.Tag = wEntry.Value;
                    }
                    else
                    {
                        wNode.Expanded = true;
                    }
                    wLevel = wNode.Nodes;
                    wKey += ".";
                }
            }
        }

        /// <summary>
        /// A node whose leaves are the KPIs the widget can drill into: those that have the
        /// widget's group-by filter, other than the widget itself (null when there are none).
        /// </summary>
        public static UltraTreeNode GetKpiDrillDownOptions(TreeNodesCollection aNodes, IWidget aWidget)
        {
            if (aWidget == null || string.IsNullOrEmpty(aWidget.GroupByRelevantFilter))
            {
                return null;
            }
            UltraTreeNode wRoot = new UltraTreeNode("DrillDown", "Drill down");
            CopyDrillDownNodes(aNodes, wRoot.Nodes, aWidget);
            return wRoot.Nodes.Count == 0 ? null : wRoot;
        }

        private static void CopyDrillDownNodes(TreeNodesCollection aSource, TreeNodesCollection aTarget, IWidget aWidget)
        {
            foreach (UltraTreeNode wNode in aSource)
            {
                if (wNode.Nodes.Count > 0)
                {
                    UltraTreeNode wFolder = new UltraTreeNode(wNode.Key, wNode.Text);
                    CopyDrillDownNodes(wNode.Nodes, wFolder.Nodes, aWidget);
                    if (wFolder.Nodes.Count > 0)
                    {
                        aTarget.Add(wFolder);
                    }
                }
                else if (wNode.Tag != null && wNode.Tag.ToString() != aWidget.GetType().Name)
                {
                    IWidget wCandidate = WidgetFactory.getWidget(wNode.Tag.ToString());
                    bool wNarrowable = wCandidate != null && wCandidate.FilterData.Any(f => f.Identifier == aWidget.GroupByRelevantFilter);
                    IDisposable wDisposable = wCandidate as IDisposable;
                    if (wDisposable != null)
                    {
                        wDisposable.Dispose();
                    }
                    if (wNarrowable)
                    {
                        aTarget.Add(new UltraTreeNode(wNode.Key, wNode.Text) { Tag = wNode.Tag });
                    }
                }
            }
        }

        public static DrillDownDataItem GetDrillDownDataItemFromSeriesItem(object aSeriesItem)
        {
            DrillDownDataItem wItem = aSeriesItem as DrillDownDataItem;
            if (wItem != null || aSeriesItem == null)
            {
                return wItem;
            }
            return new DrillDownDataItem(Convert.ToString(aSeriesItem), System.Drawing.Color.Black);
        }

        #endregion

        #region Export

        /// <summary>
        /// Writes the chart's figures to a CSV file and opens it (in Excel where it is the CSV
        /// program).
        /// </summary>
        public static void OpenChartInExcel(IWidget aWidget)
        {
            DataChartBase wChart = aWidget as DataChartBase;
            DataTable wData = wChart == null ? null : wChart.ChartData;
            if (wData == null || wData.Rows.Count == 0)
            {
                return;
            }
            string wSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            StringBuilder wCsv = new StringBuilder();
            wCsv.AppendLine(string.Join(wSeparator, wData.Columns.Cast<DataColumn>().Select(c => Csv(c.ColumnName, wSeparator))));
            foreach (DataRow wRow in wData.Rows)
            {
                wCsv.AppendLine(string.Join(wSeparator, wRow.ItemArray.Select(v => Csv(Convert.ToString(v, CultureInfo.CurrentCulture), wSeparator))));
            }
            string wName = new string((aWidget.WidgetName ?? "KPI").Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
            string wPath = Path.Combine(Path.GetTempPath(), wName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".csv");
            File.WriteAllText(wPath, wCsv.ToString(), Encoding.UTF8);
            try
            {
                Process.Start(wPath);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                MessageBox.Show(wPath, "Exported KPI");
            }
        }

        private static string Csv(string aValue, string aSeparator)
        {
            aValue = aValue ?? string.Empty;
            return aValue.Contains(aSeparator) || aValue.Contains("\"") || aValue.Contains("\n") ? "\"" + aValue.Replace("\"", "\"\"") + "\"" : aValue;
        }

        #endregion

        #region Date filter values

        /// <summary>
        /// The days of a date filter's values: two dates, or one list of the two relative
        /// conditions (day offsets from today). The end is a whole day (the returned end is its
        /// start).
        /// </summary>
        public static bool TryGetDateRange(List<object> aValues, out DateTime aFrom, out DateTime aTo)
        {
            aFrom = aTo = DateTime.Today;
            if (aValues == null)
            {
                return false;
            }
            if (aValues.Count == 2 && aValues[0] is DateTime && aValues[1] is DateTime)
            {
                aFrom = ((DateTime)aValues[0]).Date;
                aTo = ((DateTime)aValues[1]).Date;
                return true;
            }
            List<FilterCondition> wConditions = aValues.Count == 1 ? aValues[0] as List<FilterCondition> : null;
            if (wConditions != null && wConditions.Count == 2)
            {
                aFrom = DateTime.Today.AddDays(Convert.ToInt32(wConditions[0].CompareValue, CultureInfo.InvariantCulture));
                aTo = DateTime.Today.AddDays(Convert.ToInt32(wConditions[1].CompareValue, CultureInfo.InvariantCulture));
                return true;
            }
            return false;
        }

        /// <summary>
        /// The date filter as two filters holding the start ([0]) and the end ([1]) date.
        /// </summary>
        public static List<WidgetFilterData> ConvertDateFilterDataToFilterData(WidgetFilterData aDateFilter)
        {
            DateTime wFrom, wTo;
            TryGetDateRange(aDateFilter.Values, out wFrom, out wTo);
            return new List<WidgetFilterData>
            {
                new WidgetFilterData(aDateFilter.Identifier, WidgetFilterType.Date, new List<object> { wFrom }, true, null),
                new WidgetFilterData(aDateFilter.Identifier, WidgetFilterType.Date, new List<object> { wTo }, true, null)
            };
        }

        public static void ConvertDateFilterValuesToElement(List<object> aValues, XElement aElement)
        {
            List<FilterCondition> wConditions = aValues != null && aValues.Count == 1 ? aValues[0] as List<FilterCondition> : null;
            if (wConditions != null && wConditions.Count == 2)
            {
                aElement.Add(new XElement("RelativeFrom", Convert.ToInt32(wConditions[0].CompareValue, CultureInfo.InvariantCulture)),
                             new XElement("RelativeTo", Convert.ToInt32(wConditions[1].CompareValue, CultureInfo.InvariantCulture)));
                return;
            }
            DateTime wFrom, wTo;
            if (TryGetDateRange(aValues, out wFrom, out wTo))
            {
                aElement.Add(new XElement("From", wFrom.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                             new XElement("To", wTo.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
            }
        }

        public static List<object> ConvertDateFilterElementToValues(XElement aElement)
        {
            List<object> wValues = new List<object>();
            if (aElement == null)
            {
                return wValues;
            }
            if (aElement.Element("RelativeFrom") != null && aElement.Element("RelativeTo") != null)
            {
                wValues.Add(new List<FilterCondition>
                {
                    new FilterCondition(FilterComparisionOperator.GreaterThanOrEqualTo, int.Parse(aElement.Element("RelativeFrom").Value, CultureInfo.InvariantCulture)),
                    new FilterCondition(FilterComparisionOperator.LessThanOrEqualTo, int.Parse(aElement.Element("RelativeTo").Value, CultureInfo.InvariantCulture))
                });
            }
            else if (aElement.Element("From") != null && aElement.Element("To") != null)
            {
                wValues.Add(DateTime.ParseExact(aElement.Element("From").Value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                wValues.Add(DateTime.ParseExact(aElement.Element("To").Value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
            }
            return wValues;
        }

        #endregion

        #region Key filter values

        /// <summary>
        /// Writes the keys as &lt;Value&gt; children and IncludeFilter as an attribute; returns the
        /// element.
        /// </summary>
        public static XElement ConvertDecimalFilterValuesToElement(List<object> aValues, XElement aElement, bool aIncludeFilter)
        {
            aElement.SetAttributeValue("IncludeFilter", aIncludeFilter);
            foreach (object wValue in aValues ?? new List<object>())
            {
                aElement.Add(new XElement("Value", Convert.ToString(wValue, CultureInfo.InvariantCulture)));
            }
            return aElement;
        }

        /// <summary>
        /// The keys of the element's &lt;Value&gt; children, or of its text split at ';'.
        /// </summary>
        public static List<object> ConvertDecimalFilterElementToValues(XElement aElement)
        {
            if (aElement == null)
            {
                return new List<object>();
            }
            IEnumerable<string> wValues = aElement.Elements("Value").Any()
                ? aElement.Elements("Value").Select(e => e.Value)
                : aElement.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            return wValues.Select(v => (object)v.Trim()).ToList();
        }

        public static void ConvertStringFilterDescriptionsToElement(Dictionary<object, string> aValuesAndNames, XElement aElement)
        {
            foreach (KeyValuePair<object, string> wPair in aValuesAndNames ?? new Dictionary<object, string>())
            {
                aElement.Add(new XElement("Item", new XAttribute("Key", Convert.ToString(wPair.Key, CultureInfo.InvariantCulture)), wPair.Value));
            }
        }

        public static Dictionary<object, string> ConvertStringFilterElementToDescriptions(XElement aElement)
        {
            Dictionary<object, string> wResult = new Dictionary<object, string>();
            foreach (XElement wItem in aElement.Elements("Item"))
            {
                string wKey = (string)wItem.Attribute("Key");
                if (wKey != null && !wResult.ContainsKey(wKey))
                {
                    wResult.Add(wKey, wItem.Value);
                }
            }
            return wResult;
        }

        #endregion
    }
}
