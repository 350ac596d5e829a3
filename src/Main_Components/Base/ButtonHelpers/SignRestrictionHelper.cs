using System;
using System.Windows.Forms;


using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Lib.util;

using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers; 

namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
    /// <summary>
    /// Disables Sign DDW button after sinatures are no longer needed
    /// </summary>
    class SignRestrictionHelper : Busy
    {
        #region --------------- Constructors ----------------

        /// <summary>
        /// Disabling happens in the form's ready handler, so the button state is set each time the
        /// form becomes ready.
        /// </summary>
        public SignRestrictionHelper(ActionButton aButton) : base(aButton)
        {
            EventHelper.RegisterEvent(aButton, "Disposed", new EventHandler(aButton_Disposed));
        }

        #endregion

        #region ------------- Event Handlers -----------------

        /// <summary>
        /// Clean up member variables.
        /// </summary>
        /// <param name="sender">ActionButton</param>
        /// <param name="e"></param>
        void aButton_Disposed(object sender, System.EventArgs e)
        {
            EventHelper.UnRegisterAllEvents(this);
        }
        #endregion

        #region ------------------ Methods ------------------

        /// <summary>
        /// Disable the sign button, after orders have been signed
        /// </summary>
        protected override void ParentContextForm_OnReady(object sender, System.EventArgs e)
        {
            // Its necessary around here to retrieve the report key for the current order, only.

            if (mForm.CurrentContext.DSC.reportDetail == null || mForm.CurrentContext.DSC.reportDetail.REPORT.Count == 0) { return; }

            // A null verifier becomes an empty string, which never equals a resource key's text,
            // so an unsigned slot never disables the button.
            string verify1Key = mForm.CurrentContext.DSC.reportDetail.REPORT[0].IsVERIFIED1_BY_RESOURCE_ID_KEYNull() ? "" : mForm.CurrentContext.DSC.reportDetail.REPORT[0].VERIFIED1_BY_RESOURCE_ID_KEY.ToString();
            string verify2Key = mForm.CurrentContext.DSC.reportDetail.REPORT[0].IsVERIFIED2_BY_RESOURCE_ID_KEYNull() ? "" : mForm.CurrentContext.DSC.reportDetail.REPORT[0].VERIFIED2_BY_RESOURCE_ID_KEY.ToString();
            // Keys are compared as strings, so both sides must use the same decimal formatting; 12
            // and 12.0 would not match.
            decimal currentResourceID = UserContext.getInstance().resourceID_key;
            string currentResource = currentResourceID.ToString();
            // When SignatureUnique is off, the same user may sign both verification slots.
            if (((SystemConfiguration)GUIConfiguration.getInstance()).SignatureUnique)
            {
                // Only the first report row is checked; the button is never re-enabled here.
                if (currentResource == verify1Key || currentResource == verify2Key)
                    mControl.Enabled = false;
            }
        }
        #endregion

    }
}
