/*
 * Guards the opening of listed tabs against too many open PACS sessions and then hands off to
 * TabFocusOrCreate. Initialize runs the session check only for tabs in a fixed name list, and only
 * when the PACS side does not support multiple sessions. A failed check sets mAbortLoad and shows
 * a message. The same flag then makes both Initialize and DoAction skip the base behaviour, so
 * Initialize must be called before DoAction. The session limit is hard-coded as 2.
 */
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore;


using System.Collections.Generic;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Utils
{
	/// <summary>
	/// A simple variant of TabFocusOrCreate which verifies the user is not exceeding the allowed PACS sessions
	/// before opening one of the PACS integrated forms.
	/// </summary>
	public class DiagnoseLimitTabFocusOrCreate : TabFocusOrCreate
	{
        /// <summary>
        /// This flag is shared between Initialize and DoAction. It is never reset, so an instance
        /// that aborted once stays aborted.
        /// </summary>
        private bool mAbortLoad = false;
        /// <summary>
        /// Tab names are matched exactly and case-sensitively by List.Contains. Three entries come
        /// from the QA viewers' FactoryIdentifier constants instead of literals.
        /// </summary>
        private readonly List<string> mInterestingForms =
            new List<string>
            {
                            "Diagnose" ,
                            "Justification" ,
                            "Presentation",
                            "PeerReview",
                            "BlindRead",
                            "ExternalReportingForm",
                            "Documentation",
                            "ScheduleByOrder",                            
                            "NewOrderSchedule",
                            "NewOrderScheduleArrive",
                            "NewOrderScheduleReferring",
                            "UpdateSchedule",
                            "ContextAwareGeneric",
                            "PostExam",
                            "Protocol",
                            "ProtocolTogether",
                            "DocumentationTogether",
                            Main_Components.DataWindowViewers.QA.ContextAwareCreateEditAudit.FactoryIdentifier,
                            Main_Components.DataWindowViewers.QA.ContextAwareReviewAudit.FactoryIdentifier,
                            Main_Components.DataWindowViewers.QA.ContextAwareReviewAuditAppeal.FactoryIdentifier,
                            "ArchiveExplorer"
            };

        public DiagnoseLimitTabFocusOrCreate()
		{
		
		}
        /// <summary>
        /// The context is passed to the base class unchanged; this class adds no state from it.
        /// </summary>
        public DiagnoseLimitTabFocusOrCreate(RISContext aContext)
            : base(aContext)
        {
        }
        public override void Initialize(Dictionary<string, string> aArgs)
        {
            #region PACS SESSIONS LIMIT

            // The args must contain a "Tab" entry, because the dictionary indexer throws when the
            // key is missing.
            if (mInterestingForms.Contains(aArgs["Tab"]))
            {

                // When multiple sessions are supported, no limit is checked and the base load
                // always proceeds.
                if (!RisPacsCommunicationHelper.IsMultiSessionSupported)
                {                    
                    //Check if current sessions is larger or equall to allowed sessions
                    if (RisPacsCommunicationHelper.OpenPACSSessions < 2)
                    {
                        // An API version of 0 or less skips the availability query and lets the
                        // load proceed.
                        if (RisPacsCommunicationHelper.Instance.APIVersion > 0)
                        {
                            try
                            {
                                // With zero open sessions, the && short-circuits and
                                // IsNewSessionAvailable is not called. It is only asked when one
                                // session is already open.
                                if (RisPacsCommunicationHelper.OpenPACSSessions > 0 && !RisPacsCommunicationHelper.Instance.IsNewSessionAvailable())
                                {
                                    mAbortLoad = true;
                                    Logger.Log(124935, "DiagnoseLimitTabFocusOrCreate : tried opening new session while IsNewSessionAvailable=False (current=" + RisPacsCommunicationHelper.OpenPACSSessions + ")");
                                    MessageBoxCS.Show("New PACS session is not available", "PACS Integration");
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // Any exception from the availability query is treated the same as
                                // "no session available".
                                mAbortLoad = true;
                                Logger.Log(124936, "DiagnoseLimitTabFocusOrCreate Exception: " + ex);
                                MessageBoxCS.Show("New PACS session is not available", "PACS Integration");
                            }

                        }
                        else
                        {
                            // There is no PACS configuration available or the API version doesn't support this check.
                        }
                    }
                    else
                    {
                        mAbortLoad = true;
                        // The limit of 2 appears as a literal in the log text and the message, so
                        // it must be changed in all three places together.
                        Logger.Log(124935, "DiagnoseLimitTabFocusOrCreate : tried opening new session while maximum pacs sessions reached (current=" + RisPacsCommunicationHelper.OpenPACSSessions + " of " + "2" + ")");
                        MessageBoxCS.Show(
                            string.Format(
                            GUIIntercept.ApplyTranslation("There are already {0} PACS integrated windows opened.{2}The maximum integrated windows allowed are {1}"),
                                RisPacsCommunicationHelper.OpenPACSSessions,
                                "2",
                                System.Environment.NewLine),
                            "PACS Integration",
                            false);
                    }
                }
            }
            #endregion
            // The base Initialize runs only when no check failed, so an aborted tab is never set
            // up.
            if (!mAbortLoad)
            {
                base.Initialize(aArgs);
            }
        }

        public override void DoAction()
        {
            // Skipping the base action keeps an aborted tab from being focused or created.
            if (!mAbortLoad)
            {
                base.DoAction();
            }
        }


    }
}
