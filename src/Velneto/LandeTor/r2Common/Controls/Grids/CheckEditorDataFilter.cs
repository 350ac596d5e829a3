/*
 * Converts between a Y/N text column and a check box editor. Values going to the editor become
 * booleans, values coming back become "Y" or "N", and other directions pass through.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win;

namespace Velneto.LandeTor.r2Common.Controls.Grids
{
    /// <summary>
    /// Lets a check box cell edit a "Y"/"N" text column: "Y" shows checked, anything else
    /// unchecked, and the check box writes back "Y" or "N".
    /// </summary>
    public class CheckEditorDataFilter : IEditorDataFilter
    {
        public object Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            switch (conversionArgs.Direction)
            {
                case ConversionDirection.OwnerToEditor:
                    conversionArgs.Handled = true;
                    // The check trims and ignores case, so " y " shows checked; null and DBNull
                    // show unchecked.
                    return string.Equals(Convert(conversionArgs.Value), "Y", StringComparison.OrdinalIgnoreCase);
                case ConversionDirection.EditorToOwner:
                    conversionArgs.Handled = true;
                    object value = conversionArgs.Value;
                    // A checked state, true, or the text Y or True gives "Y"; Indeterminate, false
                    // and any other text give "N".
                    bool isChecked = value is CheckState ? (CheckState)value == CheckState.Checked
                        : value is bool ? (bool)value
                        : string.Equals(Convert(value), "Y", StringComparison.OrdinalIgnoreCase) || string.Equals(Convert(value), bool.TrueString, StringComparison.OrdinalIgnoreCase);
                    return isChecked ? "Y" : "N";
                default:
                    // Handled stays false here, so the value passes on unchanged.
                    return conversionArgs.Value;
            }
        }

        private static string Convert(object aValue)
        {
            return aValue == null || aValue == DBNull.Value ? string.Empty : aValue.ToString().Trim();
        }
    }
}
