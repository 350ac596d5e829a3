using System;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.Patient_Search
{
    /// <summary>
    /// This class is used to get the latest and greatest (or registered)
    /// control that handles Patient Search
    /// </summary>
    public class PatientSearchManager
    {
        /// <summary>
        /// for singleton access
        /// </summary>
        private static PatientSearchManager mInstance;

        /// <summary>
        /// This is the type of PatientSearch Control that should be used
        /// in the UI.  
        /// </summary>
        private Type mType = typeof(BasePatientSearchControl);

        #region Singleton mechanism
	    static PatientSearchManager()
		{
            // A static constructor creates the one instance before its first use.
            mInstance = new PatientSearchManager();
		}	

        private PatientSearchManager()
        {

        }

        /// <summary>
        /// retrieve singleton instance
        /// </summary>
        public static PatientSearchManager Instance
        {
            get
            {
                return mInstance;
            }
        }
        #endregion


        /// <summary>
        /// This is the interface for telling the CAR UI what Patient Search
        /// control to use
        /// </summary>
        /// <param name="aType">The type of the Patient Search Control</param>
        public void SetPatientSearchControlType(Type aType)
        {
            // The type is not checked here; a type that does not derive from
            // BasePatientSearchControl fails only later in getControl.
            this.mType = aType;
        }

        /// <summary>
        /// This function uses the type of the Patient Search Control the UI has
        /// asked for, and returns an instance of it
        /// </summary>
        /// <returns></returns>
        public BasePatientSearchControl getControl()
        {
            // Each call creates a new control, and the type needs a public parameterless
            // constructor or CreateInstance throws.
            return (BasePatientSearchControl)Activator.CreateInstance(mType);
        }
    }
}
