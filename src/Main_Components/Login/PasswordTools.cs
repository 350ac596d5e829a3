using System.Text.RegularExpressions;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.Login
{
    /// <summary>
    /// The password rules of the site (settings PasswordMinimumLength and PasswordPattern, a
    /// regular expression a new password must match), loaded before the user is asked to change
    /// the password.
    /// </summary>
    public static class PasswordTools
    {
        public static int MinimumLength { get; private set; }

        public static string Pattern { get; private set; }

        public static void LoadProperties()
        {
            MinimumLength = GUIConfiguration.getInstance().getInt("PasswordMinimumLength", 1);
            Pattern = GUIConfiguration.getInstance().getString("PasswordPattern", string.Empty);
        }

        /// <summary>
        /// Why the new password breaks the rules, or null when it keeps them.
        /// </summary>
        public static string CheckNewPassword(string aPassword)
        {
            if (Pattern == null)
            {
                LoadProperties();
            }
            if (string.IsNullOrEmpty(aPassword) || aPassword.Length < MinimumLength)
            {
                return string.Format(GUIIntercept.ApplyTranslation("The new password must have at least {0} characters."), MinimumLength);
            }
            if (Pattern.Length > 0 && !Regex.IsMatch(aPassword, Pattern))
            {
                return GUIIntercept.ApplyTranslation("The new password does not meet the password rules.");
            }
            return null;
        }
    }
}
