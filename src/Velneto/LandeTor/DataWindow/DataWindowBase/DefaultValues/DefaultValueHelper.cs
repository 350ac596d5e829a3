using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.DefaultValues
{
    /// <summary>
    /// The default values that layouts give their fields.
    /// </summary>
    public static class DefaultValueHelper
    {
        /// <summary>
        /// The evaluated default value of a field control of the DataWindow; null when it has none.
        /// </summary>
        public static object FindDefaultValue(DataWindow aDataWindow, Control aControl)
        {
            if (aDataWindow == null || !aDataWindow.fieldInfoProvider.IsField(aControl))
            {
                return null;
            }
            return Evaluator.Evaluate(aDataWindow.fieldInfoProvider.GetFieldLayout(aControl).DefaultValue);
        }
    }
}
