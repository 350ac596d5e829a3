using System.Collections.Generic;
using Velneto.LandeTor.r2Common.Login;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Which reporting the user does. With the site setting UseExternalReporting = "P" reports
    /// are written in the PACS reporting system: a user is an external reporting user unless the
    /// authorisation key UI.PPS.ExternalReporting.User is withheld from the user; side-by-side
    /// reporting (RIS and PACS reporting both at hand) needs the Vue reporting and Diagnose forms.
    /// </summary>
    public static class ReportingModeHelper
    {
        public const string ExternalReportingUserKey = "UI.PPS.ExternalReporting.User";

        private static bool ExternalReportingSite
        {
            get { return GUIConfiguration.getInstance().UseExternalReporting == "P"; }
        }

        public static bool ExternalReportingUser()
        {
            return IsExternalReportingUser(UserContext.getInstance().userPersonKey);
        }

        public static bool IsExternalReportingUser(decimal aPersonKey)
        {
            return ExternalReportingSite && AuthorizationManager.GetAuthLevel(ExternalReportingUserKey, aPersonKey) == AuthLevelEnum.Allow;
        }

        public static bool IsSideBySideReportingAvailableForUser()
        {
            return ExternalReportingSite
                && AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.VueReporting.OpenForm") == AuthLevelEnum.Allow
                && AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.Diagnose.OpenForm") == AuthLevelEnum.Allow;
        }

        /// <summary>
        /// Whether the PACS drives the work flow of the form: its action parameter
        /// PacsDrivesWorkflow, true when not given.
        /// </summary>
        public static bool PacsDrivesWorkflow(Dictionary<string, string> aRisActionParams)
        {
            string value;
            bool result;
            if (aRisActionParams != null && aRisActionParams.TryGetValue("PacsDrivesWorkflow", out value) && bool.TryParse(value, out result))
            {
                return result;
            }
            return true;
        }

        /// <summary>
        /// Speech recognition is in use at the site.
        /// </summary>
        public static bool SMEnabledSite()
        {
            return GUIConfiguration.getInstance().getBoolean("SMEnabledSite", false);
        }

        public static bool ReportingConnectToSpeechMikeOnLoad()
        {
            return GUIConfiguration.getInstance().getBoolean("ReportingConnectToSpeechMikeOnLoad", false);
        }
    }
}
