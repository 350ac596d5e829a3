using System.Data;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomDataSet
{
    /// <summary>
    /// The resources assigned to the studies of an SPSDetail (its SPS_PERSON_REFERENCE rows), with
    /// how each was chosen (SELECTION_TEXT, automatic until the user picks one).
    /// </summary>
    public class TableMultiResourceAssignments : DSCustomView
    {
        public const string TableName = "MULTI_RESOURCE_ASSIGNMENTS";
        public const string ColName_SELECTION_TEXT = "SELECTION_TEXT";

        public override string DataSetName
        {
            get { return "SPSDetail"; }
        }

        public override string SourceTableName
        {
            get { return "SPS_PERSON_REFERENCE"; }
        }

        public override string ViewTableName
        {
            get { return TableName; }
        }

        protected override void AddViewColumns(DataTable aView)
        {
            aView.Columns.Add(ColName_SELECTION_TEXT, typeof(string));
        }

        protected override void FillViewColumns(DataRow aSource, DataRow aViewRow)
        {
            aViewRow[ColName_SELECTION_TEXT] = "Automatic";
        }
    }
}
