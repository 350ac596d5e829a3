using System;
using System.Data;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomDataSet
{
    /// <summary>
    /// One row per study of an SPSDetail (its SPS rows) with a one-line SUMMARY of the study:
    /// its description and scheduled start, for screens that list the studies of an order.
    /// </summary>
    public class TableSPSSummary : DSCustomView
    {
        public const string TableName = "SPS_SUMMARY";
        public const string ColName_SUMMARY = "SUMMARY";

        public override string DataSetName
        {
            get { return "SPSDetail"; }
        }

        public override string SourceTableName
        {
            get { return "SPS"; }
        }

        public override string ViewTableName
        {
            get { return TableName; }
        }

        protected override void AddViewColumns(DataTable aView)
        {
            aView.Columns.Add(ColName_SUMMARY, typeof(string));
        }

        protected override void FillViewColumns(DataRow aSource, DataRow aViewRow)
        {
            string description = aSource.Table.Columns.Contains("DESCRIPTION") ? Convert.ToString(aSource["DESCRIPTION"]) : "";
            string start = "";
            if (aSource.Table.Columns.Contains("START_DATETIME") && aSource["START_DATETIME"] is DateTime)
            {
                start = ((DateTime)aSource["START_DATETIME"]).ToString("g");
            }
            aViewRow[ColName_SUMMARY] = start == "" ? description : description + " (" + start + ")";
        }
    }
}
