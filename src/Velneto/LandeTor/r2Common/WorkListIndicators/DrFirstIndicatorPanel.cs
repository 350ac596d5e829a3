/*
 * Shows a link that is visible or hidden depending on the current role key and, when clicked,
 * opens a modal window of the configured size with a translated message. The role list is parsed
 * once in the constructor. Visibility is only recomputed when refreshDrFirstIndicatorPanel is
 * called, so callers must call it again whenever the user's role changes.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Common.WorkListIndicators
{
    /// <summary>
    /// The e-prescribing (DrFirst) notification indicator: shown to users whose role is one of
    /// the configured roles; a click opens the notifications in a window of the configured size.
    /// The notification service is not part of this installation, so the window says so.
    /// </summary>
    public class DrFirstIndicatorPanel : FlowLayoutPanel
    {
        private readonly string mUserID;
        private readonly string[] mRoles;
        private readonly int mPopupWidth;
        private readonly int mPopupHeight;
        private readonly LinkLabel mLink = new LinkLabel { AutoSize = true };

        public DrFirstIndicatorPanel(string aUserID, string aRolesForNotifications, string aRoleGroupKey, int aPopupWidth, int aPopupHeight)
        {
            mUserID = aUserID;
            // Commas and semicolons both separate entries, and each entry is trimmed, so "A, B;;C"
            // gives A, B and C. A null setting gives an empty list, which makes the panel visible
            // for every role.
            mRoles = (aRolesForNotifications ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim()).ToArray();
            mPopupWidth = aPopupWidth;
            mPopupHeight = aPopupHeight;
            AutoSize = true;
            BackColor = Color.Transparent;
            mLink.Text = GUIIntercept.ApplyTranslation("Notifications");
            mLink.LinkClicked += delegate { ShowNotifications(); };
            Controls.Add(mLink);
            refreshDrFirstIndicatorPanel(aRoleGroupKey);
        }

        public void refreshDrFirstIndicatorPanel(string aRoleGroupKey)
        {
            // The match is ordinal and ignores case. A null role key is compared as an empty
            // string.
            Visible = mRoles.Length == 0 || mRoles.Contains(aRoleGroupKey ?? string.Empty, StringComparer.OrdinalIgnoreCase);
        }

        private void ShowNotifications()
        {
            using (Form popup = new Form())
            {
                popup.Text = GUIIntercept.ApplyTranslation("Notifications") + " - " + mUserID;
                // The configured size is raised to at least 200 by 150, so a zero or negative
                // setting still opens a usable window.
                popup.Size = new Size(Math.Max(mPopupWidth, 200), Math.Max(mPopupHeight, 150));
                popup.StartPosition = FormStartPosition.CenterParent;
                popup.Controls.Add(new Label
                {
                    Dock = DockStyle.Fill,
                    TextAlign = ContentAlignment.MiddleCenter,
                    Text = GUIIntercept.ApplyTranslation("The notification service is not available.")
                });
                // The dialog is modal and owned by the containing form, and the using block
                // disposes it once it closes.
                popup.ShowDialog(FindForm());
            }
        }
    }
}
