/*
 * Asks a group administrator who is leaving a chat to either appoint a replacement from the given
 * users or remove everyone and close the group, and reports the choice through public fields that
 * can be read once the form closes. The users are bound to the combo box as a key-to-name
 * dictionary. The combo box stays disabled until the replace option is checked, because the two
 * radio handlers switch it on and off. btnLeaveGroup_Click checks the choice, fills the successor
 * fields or sets RemoveAllParticipantsAndCloseChat, and closes; Do Not Leave closes with every
 * field unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging.RIS_Chat
{
    public partial class AdminLeaveChat : Base.RISForm
    {
        String PLEASE_PICK_SUCCESSOR = GUIIntercept.ApplyTranslation("Please pick a replacement administrator as you leave");

        public bool SuccessorWasSelected = false;
        public bool RemoveAllParticipantsAndCloseChat = false;

        public long m_SuccessorKey = 0;

        public string m_SuccessorName = String.Empty;

        public AdminLeaveChat()
        {
            InitializeComponent();

        }
        public AdminLeaveChat(List<ChatUser> ListOfChatUsers)
        {
            InitializeComponent();

            this.Text = GUIIntercept.ApplyTranslation("Admin Leave Chat");
            labelDoYouWishTo.Text = GUIIntercept.ApplyTranslation("Do you wish to:");
            radioButtonRemoveAllParticipants.Text = GUIIntercept.ApplyTranslation("Remove all participants and close the group as you leave");
            radioButtonReplaceAdmin.Text = GUIIntercept.ApplyTranslation("Appoint a replacement administrator as you leave");
            btnDoNotLeave.Text = GUIIntercept.ApplyTranslation("Do Not Leave");
            btnLeaveGroup.Text = GUIIntercept.ApplyTranslation("Leave Group");

            // Setting equal minimum and maximum sizes fixes the window at its designed size.
            MinimumSize = Size;
            MaximumSize = Size;

            // Keys are UserKey values and display text is FullName; ToDictionary throws if two
            // users share a UserKey.
            var usersDic = ListOfChatUsers.Select(p => new { key = p.UserKey, name = p.FullName }).ToDictionary(x => x.key, x => x.name);

            var bindingSource = new BindingSource();
            bindingSource.DataSource = usersDic;

            if (usersDic.Count() > 0)
            {
                comboBoxParticipants.DataSource = bindingSource;
                comboBoxParticipants.DisplayMember = "Value";
                comboBoxParticipants.ValueMember = "Key";
                // No user is preselected, so the combo text stays empty until one is picked, which
                // is what the leave check tests.
                comboBoxParticipants.SelectedIndex = -1;
            }
            else
            {
                comboBoxParticipants.DataSource = null;
                comboBoxParticipants.Items.Clear();
            }

            comboBoxParticipants.Enabled = false;
        }

        private void radioButtonReplaceAdmin_CheckedChanged(object sender, EventArgs e)
        {
            comboBoxParticipants.Enabled = true;
        }

        private void radioButtonRemoveAllParticipants_CheckedChanged(object sender, EventArgs e)
        {
            comboBoxParticipants.Enabled = false;
        }

        private void btnDoNotLeave_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnLeaveGroup_Click(object sender, EventArgs e)
        {
            // In replace mode with no pick, a prompt is shown and the form stays open; the
            // controller's thread-modal events are unregistered just for the prompt and registered
            // again after it.
            if (comboBoxParticipants.Enabled && String.IsNullOrWhiteSpace(comboBoxParticipants.Text))
            {
                RISChatController.Instance.UnregisterToThreadModalEvents();
                MessageBoxCS.Show(this, PLEASE_PICK_SUCCESSOR, false);
                RISChatController.Instance.RegisterToThreadModalEvents();
            }
            else
            {

                if (comboBoxParticipants.Enabled && !String.IsNullOrWhiteSpace(comboBoxParticipants.Text))
                {
                    m_SuccessorName = comboBoxParticipants.Text;
                    m_SuccessorKey = (long)comboBoxParticipants.SelectedValue;

                    // A key of 0 counts as no successor and gets the same prompt without closing.
                    // For example, picking a user with key 42 stores 42 and that user's name and
                    // sets SuccessorWasSelected.
                    if (m_SuccessorKey != 0)
                    {
                        SuccessorWasSelected = true;
                    }
                    else
                    {
                        RISChatController.Instance.UnregisterToThreadModalEvents();
                        MessageBoxCS.Show(this, PLEASE_PICK_SUCCESSOR, false);
                        RISChatController.Instance.RegisterToThreadModalEvents();
                        return;
                    }
                }

                // If neither option was checked, the combo box is still disabled, so the form
                // closes with both flags false.
                if (radioButtonRemoveAllParticipants.Checked)
                {
                    RemoveAllParticipantsAndCloseChat = true;
                }

                Close();

            }
        }
    }
}
