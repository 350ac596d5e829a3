/*
 * Stamps the dictating user and the current time into two data window fields just before a
 * diagnosing session saves new dictation, then refreshes the report. OnLoad finds the data window
 * that holds the resource field and walks up to the owning ContextAwareDiagnose. It then hooks
 * that session's BeforeDataSaved and FormClosed events. ClearState or closing the form removes
 * those hooks. PerformStrategy is empty, so all the work happens in the save handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Word;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy
{
    /// <summary>
    /// OnLoad needs the resource field to find the data window, and the save handler writes to both
    /// fields.
    /// </summary>
    [RequiredParameterAttribute("DICTATED_RESOURCE_ID_KEY_FIELD", typeof(Control))]
    [RequiredParameterAttribute("DICTATED_DATE_FIELD", typeof(Control))]
	class SetDictationDetailsStrategy : IStrategyOnLoadAndClearable
	{
        public static string Identifier = "SetDictationDetailsStrategy";

        public void OnLoad()
        {
            // LoadParameters must have run first; without the resource field nothing is hooked.
            if (mParametersByParamName.ContainsKey("DICTATED_RESOURCE_ID_KEY_FIELD"))
            {
                mDW = ControlHelper.FindParentDataWindow(mParametersByParamName["DICTATED_RESOURCE_ID_KEY_FIELD"]);
                // A session found earlier is kept across OnLoad calls, while mDW is looked up
                // again each time.
                if (mDiagnoseSession == null)
                {
                    mDiagnoseSession = FindParent(mDW);
                }

                if (mDiagnoseSession != null)
                {

                    EventHelper.RegisterEvent(mDiagnoseSession, "BeforeDataSaved", new EventHandler(mDiagnoseSession_BeforeDataSaved));
                    EventHelper.RegisterEvent(mDiagnoseSession, "FormClosed", new FormClosedEventHandler(mDiagnoseSession_FormClosed));
                }
            }
        }

        public void ClearState()
        {
            if (mDiagnoseSession != null)
            {
                EventHelper.UnRegisterEvent(mDiagnoseSession, "BeforeDataSaved", new EventHandler(mDiagnoseSession_BeforeDataSaved));
                EventHelper.UnRegisterEvent(mDiagnoseSession, "FormClosed", new FormClosedEventHandler(mDiagnoseSession_FormClosed));
            }
            // Both references are dropped even when no session was found, so the next OnLoad
            // searches again.
            mDiagnoseSession = null;
            mDW = null;
        }

		public void PerformStrategy(DataWindowBase.DataWindow dw, System.Windows.Forms.Control sender)
		{

		}

		public void LoadParameters(Dictionary<string, Control> parameters)
		{
			mParametersByParamName = parameters;
		}

        private void mDiagnoseSession_BeforeDataSaved(object sender, EventArgs e)
        {
            // only perform the strategy and time-consuming save operation if there is new dictation data
            if (mDiagnoseSession != null && mDiagnoseSession.isDictationHasChanges() && mDiagnoseSession.getDictationStreamLength() > 0)
            {
                // The values go into the controls first and are then committed one field at a
                // time, so the data window holds them before the save that raised this event
                // continues.
                mParametersByParamName["DICTATED_RESOURCE_ID_KEY_FIELD"].Text = mDiagnoseSession.ActiveUser.ToString();
                // DateTime.Now.ToString() formats the local date and time in the current culture's
                // format.
                mParametersByParamName["DICTATED_DATE_FIELD"].Text = DateTime.Now.ToString();
                mDW.CommitChanges(mParametersByParamName["DICTATED_RESOURCE_ID_KEY_FIELD"]);
                mDW.CommitChanges(mParametersByParamName["DICTATED_DATE_FIELD"]);

                // Refresh report with new Dictation 
                ReportHelper.Refresh(ReportingDirector.getInstance().ReportingSystem,
                                        mDiagnoseSession.dwContainer,
                                        mDiagnoseSession.CurrentContext.DSC);            
                }
        }

        private void mDiagnoseSession_FormClosed(object sender, FormClosedEventArgs e)
        {
            EventHelper.UnRegisterEvent(mDiagnoseSession, "BeforeDataSaved", new EventHandler(mDiagnoseSession_BeforeDataSaved));
            EventHelper.UnRegisterEvent(mDiagnoseSession, "FormClosed", new FormClosedEventHandler(mDiagnoseSession_FormClosed));
        }

		/// <summary>
		/// Returns the control itself if it is a ContextAwareDiagnose, otherwise the nearest such
		/// ancestor, or null at the top of the chain.
		/// </summary>
		private Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareDiagnose FindParent(Control aCtr)
		{
			if (aCtr == null)
			{
				return null;
			}

			if (aCtr is Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareDiagnose)
			{
				return aCtr as Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareDiagnose;
			}
			else
			{
				return FindParent(aCtr.Parent);
			}
		}

        /// <summary>
        /// Set by LoadParameters; the other members read it without a null check.
        /// </summary>
        Dictionary<string, Control> mParametersByParamName = null;
        Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareDiagnose mDiagnoseSession = null;
        DataWindow mDW = null;
	}
}
