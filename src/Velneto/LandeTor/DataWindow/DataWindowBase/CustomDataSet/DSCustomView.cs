using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomDataSet
{
    /// <summary>
    /// A table a DataWindow binds to that is not sent by the server but built from another table
    /// of the same DataSet. The view is rebuilt when data is loaded (RefreshViews), and while
    /// EnableSync is on, edits of its rows are written back to the rows they came from.
    /// </summary>
    public abstract class DSCustomView
    {
        /// <summary>While false, edits of view rows are not written back to their source rows.</summary>
        public static bool EnableSync = true;

        /// <summary>The DataSet the view belongs to.</summary>
        public abstract string DataSetName { get; }

        /// <summary>The table the view is built from.</summary>
        public abstract string SourceTableName { get; }

        /// <summary>The name of the view's own table.</summary>
        public abstract string ViewTableName { get; }

        /// <summary>Columns the view adds to those of its source table.</summary>
        protected abstract void AddViewColumns(DataTable aView);

        /// <summary>
        /// Rebuilds every registered view of the DataSet from its source rows.
        /// </summary>
        public static void RefreshViews(DataSet aDataSet)
        {
            if (aDataSet == null)
            {
                return;
            }
            foreach (DSCustomView view in CustomViewFactory.GetViews(aDataSet.DataSetName))
            {
                view.Refresh(aDataSet);
            }
        }

        public void Refresh(DataSet aDataSet)
        {
            if (!aDataSet.Tables.Contains(SourceTableName))
            {
                return;
            }
            DataTable source = aDataSet.Tables[SourceTableName];
            DataTable view;
            if (aDataSet.Tables.Contains(ViewTableName))
            {
                view = aDataSet.Tables[ViewTableName];
                foreach (DataRow old in view.Rows)
                {
                    mSources.Remove(old);
                }
                view.Clear();
            }
            else
            {
                view = new DataTable(ViewTableName);
                foreach (DataColumn c in source.Columns)
                {
                    view.Columns.Add(c.ColumnName, c.DataType);
                }
                AddViewColumns(view);
                view.ExtendedProperties[CustomViewFactory.CustomViewKey] = true;
                view.ColumnChanged += delegate(object sender, DataColumnChangeEventArgs e) { Sync(e.Row, e.Column); };
                aDataSet.Tables.Add(view);
            }
            foreach (DataRow row in source.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted))
            {
                DataRow viewRow = view.NewRow();
                foreach (DataColumn c in source.Columns)
                {
                    viewRow[c.ColumnName] = row[c];
                }
                FillViewColumns(row, viewRow);
                view.Rows.Add(viewRow);
                mSources[viewRow] = row;
            }
            view.AcceptChanges();
        }

        private readonly Dictionary<DataRow, DataRow> mSources = new Dictionary<DataRow, DataRow>();

        /// <summary>Sets the added columns of a new view row from its source row.</summary>
        protected virtual void FillViewColumns(DataRow aSource, DataRow aViewRow)
        {
        }

        private void Sync(DataRow aViewRow, DataColumn aColumn)
        {
            DataRow source;
            if (!EnableSync || !mSources.TryGetValue(aViewRow, out source) || source.RowState == DataRowState.Deleted
                || !source.Table.Columns.Contains(aColumn.ColumnName) || source.Table.Columns[aColumn.ColumnName].ReadOnly)
            {
                return;
            }
            if (!object.Equals(source[aColumn.ColumnName], aViewRow[aColumn]))
            {
                source[aColumn.ColumnName] = aViewRow[aColumn];
            }
        }
    }
}
