using System;
using System.Collections;
using System.Data;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
	public class DynamicValueHelper : ButtonHelper
	{
        private ContextAwareDWContainer mDWC = null;
        private string mMapping = "";
        private string mValue = "";

        public DynamicValueHelper(WebServiceActionButton aButton, ContextAwareDWContainer aDWC, string aMapping, string aValue)
            : base(aButton)
        {
            aButton.PreAction += aButton_PreAction;
            mDWC = aDWC;
            mMapping = aMapping;
            mValue = aValue;
        }

	    private void aButton_PreAction(object sender, System.EventArgs e)
        {
            // Assign the appropriate value in the DataSet if a mapping has been specified

            UpdateDSwithValue(mMapping, mValue);
            // Reloads the container even when no value was written.
            mDWC.LoadData(mForm.CurrentContext.DSC);
        }

        private void UpdateDSwithValue(string aMapping, string aValueToPass)
        {
            // An empty mapping or an empty value means there is nothing to assign.
            if (aMapping == "" || aValueToPass == "") { return; }

            // First get the data from the Mapping string that was passed from the button 
            string[] splitRules = aMapping.Split(new string[] {","}, StringSplitOptions.None);
            
            // The mapping is "dataSet,table,column", for example "Exam,Order,Priority"; fewer than
            // three parts throws IndexOutOfRangeException.
            string dataSetName = splitRules[0];
            string tableName = splitRules[1];
            string dataValue = splitRules[2];

            ArrayList dataSets = mForm.CurrentContext.DSC.toDataSetArrayList();

            foreach (DataSet lds in dataSets)
            {
                // Only the first data set with a matching name is updated.
                if (lds.DataSetName.ToString() == dataSetName)
                {
					// Check and add at least one row at the table which we are adding the data.
					if (lds.Tables[tableName].Rows.Count < 1)
					{
						// Adds an empty row so that Rows[0] exists before the value is written.
						lds.Tables[tableName].Rows.Add();
					}

                    // if nothing has changed don't do a repopulate
                    if (lds.Tables[tableName].Rows[0][dataValue].ToString() == aValueToPass) { return; }

                    // Only the first row of the table receives the value.
                    lds.Tables[tableName].Rows[0][dataValue] = aValueToPass;
                    // Writes the changed data sets back into the collection so that the LoadData
                    // call after this step shows the new value.
                    mForm.CurrentContext.DSC.PopulateFromArrayList(dataSets);
                    // Marks the container as changed so the edit is treated as unsaved data.
                    mDWC.HasChanges = true;
                    break;
                }
            }
        }
	}
}
