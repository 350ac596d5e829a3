/*
 * Asks for a new group chat name and hands it back through two public fields. OK or Enter copies
 * the box text to m_newGroupName and, when it is not blank, sets IsNewGroupWasAdded, logs the name
 * and closes. Cancel closes without touching either field.
 */
namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    #region " using "

    using System;
    using System.Windows.Forms;
    using Velneto.LandeTor.UI.Main_Components.Base;
    using Velneto.LandeTor.Lib.LogWriter;
    using Velneto.LandeTor.Lib.util;
    using InstantMessageServices.Common.Enums;
    using Velneto.LandeTor.r2Common.ControlIntercept;
    #endregion

   public partial class RenameGroupChatForm : RISForm
    {
        public string m_newGroupName;

        #region obj

        /// <summary>
        /// Stays false unless a non-blank name was accepted, so a caller can tell a rename from a
        /// cancel or a closed window.
        /// </summary>
        public bool IsNewGroupWasAdded = false;

        #endregion


        #region .ctor

        public RenameGroupChatForm()
        {
            InitializeComponent();
            this.Text = GUIIntercept.ApplyTranslation("Rename Group Chat");
            lblNameTheNewGroup.Text = GUIIntercept.ApplyTranslation("Rename Chat:");
            btnAddNewGroupChat.Text = GUIIntercept.ApplyTranslation("OK");
            btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");

        }

        #endregion

        #region Event Handlers

        private void btnRenameGroupChat_Click(object sender, EventArgs e)
        {
            // The text is stored before it is checked, so m_newGroupName can hold a blank value
            // while IsNewGroupWasAdded is still false.
            m_newGroupName = txtBoxTypeGroupName.Text;

            // Blank or whitespace-only input leaves the form open and shows no message.
            if (!(string.IsNullOrWhiteSpace(m_newGroupName)))
            {
                IsNewGroupWasAdded = true;
                LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(string.Format("After rename, the new group name: {0}", m_newGroupName));
                Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        private void txtBoxTypeGroupName_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode== Keys.Enter)
            {
                // Enter reuses the OK handler; passing null sender and args works because that
                // handler ignores both.
                btnRenameGroupChat_Click(null, null);
            }
        }

        private void RenameGroupChatForm_Load(object sender, EventArgs e)
        {
            this.BackColor = System.Drawing.Color.FromArgb(0xEE, 0xEE, 0xEE);
        }

        private void txtBoxTypeGroupName_KeyPress(object sender, KeyPressEventArgs e)
        {

            // Marking braces as handled stops a typed '{' or '}' from reaching the box; pasted
            // text is not filtered here.
            if (e.KeyChar == '{' || e.KeyChar == '}')
            {
                e.Handled = true;
            }
        }
    }
}
