using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// A menu item secured by an authorisation key (its AccessibleName): hidden when the user has
    /// no access, and never enabled unless the user has full access, whatever the form sets.
    /// </summary>
    public class AuthorizedToolStripMenuItem : ToolStripMenuItem
    {
        public AuthorizedToolStripMenuItem(string aText, string aAuthorizationKey)
            : base(GUIIntercept.ApplyTranslation(aText))
        {
            AccessibleName = aAuthorizationKey;
            Available = AuthLevel != AuthLevelEnum.NotAvailable;
            Enabled = true;
        }

        public AuthLevelEnum AuthLevel
        {
            get { return AuthorizationManager.GetAuthLevelCurrentUser(AccessibleName); }
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value && AuthLevel == AuthLevelEnum.AuthLevel_RW; }
        }
    }
}
