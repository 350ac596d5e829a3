using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Control helpers for authorization: a control is secured by the authorization item named in
    /// its AccessibleName (e.g. "UI.FilmManagement.FolderReturn.OpenForm").
    /// </summary>
    public static class CmHelper
    {
        /// <summary>The control's authorization item, or an empty string when it has none.</summary>
        public static string GetAuthItemString(Control aControl)
        {
            if (aControl == null || string.IsNullOrEmpty(aControl.AccessibleName))
            {
                return string.Empty;
            }
            return aControl.AccessibleName.Trim();
        }
    }
}
