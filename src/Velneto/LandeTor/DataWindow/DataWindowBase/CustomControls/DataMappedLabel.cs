using System;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls
{
    /// <summary>
    /// A label that shows the value of the column it is mapped to; the user cannot change it.
    /// </summary>
    public class DataMappedLabel : Label
    {
        private object mValue;

        public DataMappedLabel()
        {
            ColumnName = "";
            DataType = typeof(string);
            ForeColor = StyleManager.SE_DataMappedLabel_ForeColor;
        }

        /// <summary>The column the label shows.</summary>
        public string ColumnName { get; set; }

        /// <summary>The type of that column.</summary>
        public Type DataType { get; set; }

        public object Value
        {
            get { return mValue; }
            set
            {
                mValue = value == DBNull.Value ? null : value;
                if (mValue != null)
                {
                    DataType = mValue.GetType();
                }
                Text = mValue == null ? "" : TypeHelper.Format(mValue);
            }
        }
    }
}
