using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.DataWindow.DataWindowBase
{
    /// <summary>
    /// Tells, for each control of a DataWindow, the DataSet, table and column it is bound to and
    /// the other field settings of its layout. Controls that are no field answer empty values.
    /// </summary>
    public class FieldInfoProvider
    {
        private readonly Dictionary<Control, DataWindowLayout.FieldLayout> mFields = new Dictionary<Control, DataWindowLayout.FieldLayout>();
        private static readonly DataWindowLayout.FieldLayout mNone = new DataWindowLayout.FieldLayout { Label = "", Type = "", Width = 0 };

        public void SetField(Control aControl, DataWindowLayout.FieldLayout aField)
        {
            mFields[aControl] = aField;
        }

        public DataWindowLayout.FieldLayout GetFieldLayout(Control aControl)
        {
            DataWindowLayout.FieldLayout field;
            return aControl != null && mFields.TryGetValue(aControl, out field) ? field : mNone;
        }

        public bool IsField(Control aControl)
        {
            return aControl != null && mFields.ContainsKey(aControl);
        }

        public ICollection<Control> Controls
        {
            get { return mFields.Keys; }
        }

        public string GetDataSet(Control aControl) { return GetFieldLayout(aControl).DataSet; }
        public string GetDataTable(Control aControl) { return GetFieldLayout(aControl).Table; }
        public string GetField(Control aControl) { return GetFieldLayout(aControl).Column; }
        public string GetFilterField(Control aControl) { return GetFieldLayout(aControl).FilterField; }
        public string GetFilterValue(Control aControl) { return GetFieldLayout(aControl).FilterValue; }
        public string GetFilterValueLookupTable(Control aControl) { return GetFieldLayout(aControl).FilterValueLookupTable; }
        public string GetDesignComment(Control aControl) { return GetFieldLayout(aControl).DesignComment; }
        /// <summary>The report search filter a radio button of a search panel stands for (None when it has none).</summary>
        public ReportSearchFilterTypes GetSearchFilterType(Control aControl)
        {
            ReportSearchFilterTypes type;
            return Enum.TryParse(GetFieldLayout(aControl).SearchFilterType, true, out type) ? type : ReportSearchFilterTypes.None;
        }
        public string GetLinkedToDataGridRow(Control aControl) { return GetFieldLayout(aControl).LinkedToDataGridRow; }
        public bool GetExcludeFromPaste(Control aControl) { return GetFieldLayout(aControl).ExcludeFromPaste; }
        public bool GetDocumentTogetherSkipCopy(Control aControl) { return GetFieldLayout(aControl).DocumentTogetherSkipCopy; }
    }
}
