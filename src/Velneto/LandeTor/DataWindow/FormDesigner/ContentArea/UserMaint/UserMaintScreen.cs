using System.Text.RegularExpressions;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.UserMaint
{
    /// <summary>
    /// User maintenance. Its protected users are the built-in accounts (setting ProtectedUsers, a
    /// regular expression over user IDs): their passwords do not expire.
    /// </summary>
    public static class UserMaintScreen
    {
        private static Regex mProtectedUsers;

        public static Regex ProtectedUsers
        {
            get
            {
                if (mProtectedUsers == null)
                {
                    string pattern = GUIConfiguration.getInstance().getString("ProtectedUsers", "^(admin|system)$");
                    mProtectedUsers = new Regex(pattern, RegexOptions.IgnoreCase);
                }
                return mProtectedUsers;
            }
        }
    }
}
