/*
 * Decides whether a checked Hold box on the form should carry a hold on the worklist record
 * forward, and places or drops that hold. Built on a button, it runs before the button's action
 * and can abort that action. Built on a form alone, it subscribes to nothing and waits for
 * HandleHold to be called. The choice comes either from a Yes/No prompt whose default follows the
 * place-by-default flag, or from that flag alone when no prompt is wanted.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
using Velneto.LandeTor.r2Common.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Lib.util;


namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
	public class HoldHelper : ButtonHelper
	{
		/// <summary>
		/// When true, the user is asked whether to keep the hold; when false, _PlaceHoldByDefault
		/// decides on its own.
		/// </summary>
		private bool _PromptForAction = false;
		/// <summary>
		/// Without a prompt, this alone picks hold or uncheck; with a prompt, it only selects the
		/// dialog's default button.
		/// </summary>
		private bool _PlaceHoldByDefault = true;

        /// <summary>
        /// Instantiates a new HoldHelper on a button
        /// </summary>
        public HoldHelper(WorkItems.ActionButton aButton, bool aPromptForAction, bool aPlaceHoldByDefault) : base(aButton) 
        {
			_PromptForAction = aPromptForAction;
			_PlaceHoldByDefault = aPlaceHoldByDefault;

            // Register all events
            EventHelper.RegisterEvent(aButton, "Disposed", new EventHandler(aControl_Disposed));
            EventHelper.RegisterEvent(aButton, "PreAction", new EventHandler(aButton_PreAction));
        }
		/// <summary>
		/// Instantiates a new HoldHelper on a form
		/// </summary>
		public HoldHelper(Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareForm aForm, bool aPromptForAction, bool aPlaceHoldByDefault) : base(null) 
		{
			// There is no button here, so mForm is set directly, and PlaceHold has no action to
			// abort if the lock fails.
			mForm = aForm;
			_PromptForAction = aPromptForAction;
			_PlaceHoldByDefault = aPlaceHoldByDefault;
		}

        /// <summary>
        /// Handle the hold.
        /// </summary>
        private void aButton_PreAction(object sender, System.EventArgs e)
        {
			HandleHold();
		}

		public void HandleHold()
		{
            // Ignore Hold is the datasecollection is readonly ( happens in Queue Maniputation screen).
            if (mForm != null && mForm.CurrentContext.DSC != null && mForm.CurrentContext.DSC.ReadOnly) return;

            // Find the Hold CheckBox control
			ArrayList lControls = DataWindow.DataWindowBase.DWHelpers.ControlHelper.GetControlsByType(mForm, typeof(HoldCheckBox), typeof(ContextAwareDWContainer));

            // Do something only if the HoldCheckBox was found on the form
            if (lControls.Count > 0 && ((HoldCheckBox)lControls[0]).Checked)
            {
				// Nothing happens unless the first Hold box found is checked.
				if(_PromptForAction)
				{
					DateTime startButtonActionTime = DateTime.Now;
					DialogResult lPlaceExamOnHold =
						MessageBoxCS.Show(
						"This action can carry the Hold through to the next status. Do you wish to keep the Hold?",
						"Maintain Hold?",
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question,
						_PlaceHoldByDefault ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2);
					DateTime endButtonActionTime = DateTime.Now;
					// Logs how long the user spent on the dialog.
					RISPerformanceLogManager.Log("Dialog - On Hold", startButtonActionTime, endButtonActionTime);
					switch ( lPlaceExamOnHold )
					{
						case DialogResult.Yes:
							PlaceHold();
							return;

						case DialogResult.No:
							// Unchecking the box is the only effect of declining; no lock call is
							// made.
							RemoveHold((HoldCheckBox)lControls[0]);
							return;
					}
				}
				else
				{
					if(_PlaceHoldByDefault)
						PlaceHold();
					else
						RemoveHold((HoldCheckBox)lControls[0]);
				}
			}
		}
        private static void RemoveHold(HoldCheckBox aHoldCheckBox)
        {
            aHoldCheckBox.Checked = false;
        }
        private void PlaceHold()
        {
            // Requests the hold until now plus HoldPeriod hours; for example, a HoldPeriod of 24
            // sets the expiry a day ahead.
            LockResult wlRecord = mForm.mGuiLockManager.HoldWLData(mForm.CurrentContext.SiteWorklistKey, DateTime.Now.Add(new TimeSpan(GUIConfiguration.getInstance().HoldPeriod, 0, 0)));
            // Nothing more is needed when the lock is obtained; the button action goes on.
            if (wlRecord.WasLockObtained)
            {
                return;
            }
            else
            {
                // Hold failed
                if(mControl != null)
                {
                    ((ActionButton)mControl).AbortAction();
                }
            }
        }
        private void aControl_Disposed(object sender, System.EventArgs e)
        {
            ActionButton buttonControl = (ActionButton) sender;
            mControl = null;
            mForm = null;
            // Clearing mControl and mForm, then removing every handler this helper registered,
            // stops a disposed button from triggering hold handling again.
            EventHelper.UnRegisterAllEvents(this);
        }
	}
}
