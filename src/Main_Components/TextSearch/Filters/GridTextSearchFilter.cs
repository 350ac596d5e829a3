/*
 * Filter whose value is stored in the rows of a DataGrid in the panel. The field bound to the grid
 * selects a column. GetMyFilter joins that column's values into one comma-separated string, and
 * SetMyFilter splits such a string and rebuilds the table. The panel is valid only if it contains
 * a grid, and the filter counts as used once the grid shows at least one row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib.Exceptions;
using Velneto.LandeTor.Lib.util;

namespace Velneto.LandeTor.UI.Main_Components.TextSearch.Filters
{
	/// <summary>
	/// Filter that is a base for TextSearchFilters that are used with grids
	/// </summary>
	class GridTextSearchFilter : BaseTextSearchFilter
	{
		protected override bool IsFilterUsed(List<Control> controls)
		{
			var grid = GetGrid(controls);
			return grid != null && grid.VisibleRowCount>0;
		}

		protected override void CheckValidity(List<Control> controls)
		{
			if (GetGrid(controls) == null)
				throw new DataWindowConfigurationException("Could not find a grid in the panel");
		}

		static DataGrid GetGrid(IEnumerable<Control> controls)
		{
			return controls.OfType<DataGrid>().FirstOrDefault();
		}

		protected override List<object> GetMyFilter(List<Control> controls)
		{
			string filter = "";
			var grid = GetGrid(controls);
			if (grid != null)
			{
				var fieldName = grid.FindParentDataWindow().fieldInfoProvider.GetField(grid);
				DataView dataview = grid.DataSource as DataView;
				if (dataview != null)
				{
					DataTable table = dataview.Table;
					DataColumn selectedColumn = table.Columns[fieldName];
					if (selectedColumn != null)
					{
						// Deleted rows are skipped. For example, rows "A", deleted "B" and "C"
						// give "A,C".
						for (int i = 0; i < table.Rows.Count; i++)
						{
							if (table.Rows[i].RowState != DataRowState.Deleted)
								filter += table.Rows[i][selectedColumn].ToString() + ",";
						}
					// TrimEnd removes the trailing comma. If there are no rows, the result is "".
					filter = filter.TrimEnd(',');
					}
				}
			}
			return new List<object> { filter };
		}

		protected override string SetMyFilter(List<Control> controls, List<object> values)
		{
			string[] val = values[0].ToString().Split(',');
			bool success = true;
			var grid = GetGrid(controls);
			if (grid != null)
			{
				var fieldName = grid.FindParentDataWindow().fieldInfoProvider.GetField(grid);
				DataView dataview = grid.DataSource as DataView;
				if (dataview != null)
				{
					DataTable dataTable = dataview.Table;
					// The table is cleared first, so the stored values replace the existing rows.
					// Because values are split on commas, a value that contains a comma becomes
					// two rows.
					dataTable.Clear();
					DataColumn selectedColumn = dataTable.Columns[fieldName];
					if (selectedColumn != null)
					{
						for (int i = 0; i < val.Length; ++i)
						{
							DataRow dr = dataTable.NewRow();
							try
							{
								foreach(DataColumn dc in dataTable.Columns)
								{
									if (dc.Equals(selectedColumn))
									{
										dr[selectedColumn] = val[i];
									}
								}
								dataTable.Rows.Add(dr);
							}
							catch
							{
								// A row the column rejects marks the result as failed, but the
								// remaining values are still added. If the grid, view or column is
								// missing, the method returns null.
								success = false;
							}
						}
					}
				}
			}
			return success ? null : "Not all values where put into the controls";
		}
	}
}
