/*
 * Dialog that asks for a chat subject and hands it back through public fields. Both constructors
 * translate the captions. The two-argument one also appends the contacts group name to the title
 * and blanks the notice when isNewGroup is true. The create button, or Return in the text box,
 * stores the text and closes the dialog only when the text is not blank, setting
 * IsNewGroupWasAdded. The caller reads m_newGroupName after the dialog closes and should rely on
 * it only when that flag is true.
 */
using InstantMessageServices.Common;
using InstantMessageServices.Common.Enums;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.Base;
using System;
using Velneto.LandeTor.Lib.LogWriter;


namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    public partial class NameGroupChatForm : RISForm
    {
        /// <summary>
        /// Holds the text box contents from the last create attempt, including a blank value that
        /// was rejected.
        /// </summary>
        public string m_newGroupName;
        public bool IsNewGroupWasAdded = false;
        /// <summary>
        /// Replaces the designer's caption text with translations, and gives the subject label a
        /// shorter wording than the designer's.
        /// </summary>
        public NameGroupChatForm()
        {
            InitializeComponent();
            btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            btnAddNewGroupChat.Text = GUIIntercept.ApplyTranslation("Create Group Chat");
            this.Text = GUIIntercept.ApplyTranslation("Create New Group");

            lblInformation.Text = GUIIntercept.ApplyTranslation("Adding third participant to the chat will turn it to group chat.");
            lblNameTheNewGroup.Text = GUIIntercept.ApplyTranslation("Chat subject:");
        }

        public NameGroupChatForm(bool isNewGroup, string contactsGroupName = null)
        {
            InitializeComponent();
            btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            btnAddNewGroupChat.Text = GUIIntercept.ApplyTranslation("Create Group Chat");
            if (contactsGroupName != null)
            {
                // Only the prefix is translated; the group name is appended as given, so "Sales"
                // yields the translated prefix followed directly by Sales.
                this.Text = GUIIntercept.ApplyTranslation("Create New Chat for Group: ") + contactsGroupName;
            }
            else
            {
                this.Text = GUIIntercept.ApplyTranslation("Create New Chat Group");
            }

            if (isNewGroup)
            {
                // When isNewGroup is true, the notice about adding a third participant is blanked
                // rather than hidden.
                lblInformation.Text = string.Empty;
            }
            else
            {
                lblInformation.Text = GUIIntercept.ApplyTranslation("Adding third participant to the chat will turn it to group chat.");
            }
            lblNameTheNewGroup.Text = GUIIntercept.ApplyTranslation("Chat subject:");
        }

        private void btnAddNewGroupChat_Click(object sender, EventArgs e)
        {
            // The name is stored before it is checked, so a blank entry still overwrites
            // m_newGroupName; only IsNewGroupWasAdded tells the caller whether it was accepted.
            m_newGroupName = txtBoxTypeGroupName.Text;
            if (string.IsNullOrWhiteSpace(m_newGroupName))
            {
                // Blank or whitespace-only names leave the dialog open and show no message.
                return;
            }

            IsNewGroupWasAdded = true;
            LogManager.GetCachedLogger(IMLoggers.ChatConsumer.DisplayName()).Debug(String.Format("New group name: {0}", m_newGroupName));
            Close();

        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void txtBoxTypeGroupName_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                // Return reuses the click path; the handler never reads its sender or arguments,
                // so nulls are passed.
                btnAddNewGroupChat_Click(null, null);
            }
        }

        private void NameGroupChatForm_Load(object sender, EventArgs e)
        {
            this.BackColor = System.Drawing.Color.FromArgb(238, 238, 238);
        }

        private void txtBoxTypeGroupName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Brace characters are discarded as they are typed, so the keyboard cannot enter them.
            if (e.KeyChar == '{' || e.KeyChar == '}')
                e.Handled = true;
        }
    }
}
