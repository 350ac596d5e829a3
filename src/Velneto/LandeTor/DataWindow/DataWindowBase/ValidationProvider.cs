using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Grid;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.DataWindow.DataWindowBase
{
    /// <summary>
    /// Checks the fields of a DataWindow: a required field must hold a value, and a value must fit
    /// the type of its column. An invalid field gets an error mark beside it.
    /// </summary>
    public class ValidationProvider
    {
        private readonly DataWindow mDataWindow;
        private readonly ErrorProvider mErrorProvider = new ErrorProvider();
        private readonly HashSet<Control> mMarked = new HashSet<Control>();

        public ValidationProvider(DataWindow aDataWindow)
        {
            mDataWindow = aDataWindow;
            mErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        /// <summary>
        /// True when the control holds a valid value; otherwise it is marked with the message.
        /// </summary>
        public bool DoValidation(Control aControl)
        {
            string error = GetError(aControl);
            // Only a control that is or was marked is given to the error provider: under Mono the
            // provider adds its mark as a control beside each one, which the panels' readers count.
            if (error != null || mMarked.Contains(aControl))
            {
                mErrorProvider.SetError(aControl, error == null ? "" : GUIIntercept.ApplyTranslation(error));
                mMarked.Add(aControl);
            }
            return error == null;
        }

        private string GetError(Control aControl)
        {
            DataWindowLayout.FieldLayout field = mDataWindow.fieldInfoProvider.GetFieldLayout(aControl);
            if (!mDataWindow.fieldInfoProvider.IsField(aControl) || !aControl.Visible && aControl.Parent != null && aControl.Parent.Visible)
            {
                return null;
            }
            if (aControl is AppointmentCalendarCtr)
            {
                string message = ((AppointmentCalendarCtr)aControl).ValidationMessage;
                return message == "" ? null : message;
            }
            object value = ControlHelper.GetValueFromControl(aControl);
            bool empty = value == null || value == DBNull.Value || value.ToString().Trim() == "";
            if (aControl is DataGridTable)
            {
                empty = ((DataGridTable)aControl).RowCount == 0;
            }
            if (aControl is CustomControls.ProcedureCodeEdit)
            {
                empty = ((CustomControls.ProcedureCodeEdit)aControl).Count == 0;
            }
            if (field.Required && empty)
            {
                return "Please fill in all required fields";
            }
            DataTable table = mDataWindow.GetTable(field);
            object converted;
            if (!empty && table != null && table.Columns.Contains(field.Column) && !(aControl is DataGridTable) && !(aControl is CustomControls.ProcedureCodeEdit)
                && !TypeHelper.TryConvert(value, table.Columns[field.Column].DataType, out converted))
            {
                return "The value is not valid";
            }
            return null;
        }

        public void Clear()
        {
            mErrorProvider.Clear();
        }
    }
}
