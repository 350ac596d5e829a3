/*
 * Stops the OK button when the form's validation returns any messages, and shows the first of
 * them. The OnAction override is empty, so the base class's OnAction body does not run for this
 * button. The form's title is cleared as the form closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Login;

namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
    class PromptForPasswordHelper : CancelActionHelper
    {
        #region --- Constructors ----------------------------

        public PromptForPasswordHelper(ActionButton aButton) : base(aButton)
        {
            EventHelper.RegisterEvent(mForm, "FormClosing", new FormClosingEventHandler(mForm_FormClosing));

        }

        #endregion --- Constructors -------------------------

        #region --- Event handlers --------------------------

        private static bool bLogonPassed = true;

        private void mForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Blanks the window title while the form is closing.
            mForm.Text = "";
        }

        #endregion --- Event handlers -----------------------

        #region --- Overrides -------------------------------

        protected override void mButton_PreAction(object sender, EventArgs e)
        {
            string wAction = ((ActionButton)mControl).Name;
            // ValidateData is run on every PreAction, whatever the button, but its result only
            // matters for "btn_ok".
            System.Collections.Generic.List<string> wValidateString = mForm.ValidateData();
            // Both conditions must hold: a button with another name proceeds even with validation
            // messages, and "btn_ok" proceeds when the list is empty.
            if ((wValidateString.Count > 0) && (wAction == "btn_ok"))
            {
                ((ActionButton)mControl).AbortAction();
                // Only the first validation message is shown, even when there are several.
                MessageBoxCS.Show(wValidateString[0].ToString());
            }
        }

        /// <summary>
        /// Left empty on purpose, so pressing the button triggers nothing beyond the checks in
        /// PreAction.
        /// </summary>
        protected override void mButton_OnAction(object sender, EventArgs e)
        {

        }
        #endregion --- Overrides ----------------------------

    }
}
