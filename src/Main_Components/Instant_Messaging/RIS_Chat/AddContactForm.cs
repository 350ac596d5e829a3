/*
 * A fixed-size dialog lets the user pick either a person, through a search box, or a group,
 * through a combo box filled from the caller's dictionary. Two radio buttons decide which of the
 * two inputs is enabled. Pressing Add, or pressing Enter twice in the search box, checks the
 * enabled input and, for a person, reads the first and last name from the ApplicationUser lookup
 * table. Results go into the public fields and flags, and the form closes. Every warning box is
 * shown while the chat controller's thread modal events are unregistered, and they are registered
 * again afterwards.
 */
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.r2Common.ControlIntercept;

using ApplicationUser=Velneto.LandeTor.Datastore.WebReference.ApplicationUser;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging.RIS_Chat
{
    public partial class AddContactForm : Form
    {
        #region Public Fields

        public decimal m_userKey;
        public string m_userFirstName;
        public string m_userLastName;
        /// <summary>
        /// This flag and GroupWasAdded are set only on a successful Add; closing the form any other
        /// way leaves both false.
        /// </summary>
        public bool UserWasAdded = false;
        public bool GroupWasAdded = false;
        /// <summary>
        /// This holds the combo's displayed text, that is the dictionary Value, not its Key.
        /// </summary>
        public string m_group;
        protected Skybound.AutoComplete.AutoCompleteManager m_AutoCompleteManager;

        #endregion

        #region Private Fields

        /// <summary>
        /// The first Enter after any other key only sets this flag; a second Enter in a row runs
        /// the Add logic and clears it.
        /// </summary>
        private bool m_NameWasAddedToSearchPanel = false;

        private string PLEASE_PICK_USER = GUIIntercept.ApplyTranslation("Please pick a user");
        private string PLEASE_PICK_GROUP = GUIIntercept.ApplyTranslation("Please pick a group");
        private string ERROR_MESSAGE = GUIIntercept.ApplyTranslation("Selected person doesnt have user in RIS");
        private string ADD_CONTACT = GUIIntercept.ApplyTranslation("Add Contact");
        private string START_NEW_CHAT_WITH_CONTACT = GUIIntercept.ApplyTranslation("Create New Chat");

        #endregion

        #region Constructor

        public AddContactForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// dicOfGroups must not be null, because Count() is called on it; isItANewChat only changes
        /// the title and button text.
        /// </summary>
        public AddContactForm(System.Collections.Generic.Dictionary<string, string> dicOfGroups, bool isItANewChat = false)
        {
            InitializeComponent();
            Text = isItANewChat ? START_NEW_CHAT_WITH_CONTACT : ADD_CONTACT;
            radioButtonContact.Text = GUIIntercept.ApplyTranslation("Contact");
            btnAdd.Text = isItANewChat ? START_NEW_CHAT_WITH_CONTACT : ADD_CONTACT;
            // The button auto-sizes to the translated text, so it is moved to keep its right edge
            // 22 pixels inside the form width.
            btnAdd.Location = new System.Drawing.Point(Width - btnAdd.Width - 22, btnAdd.Location.Y);
            radioButtonGroup.Text = GUIIntercept.ApplyTranslation("Group");
            txtSearchUserPanel.TypeAheadEnabled = true;
            // The designer leaves components null when nothing needs it; the autocomplete manager
            // needs a container so that Dispose releases it.
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }
            txtSearchUserPanel.AutoCompleteMode = AutoCompleteMode.Suggest;
            m_AutoCompleteManager = new Skybound.AutoComplete.AutoCompleteManager(components);
            // Setting the minimum and maximum to the current size stops the user from resizing the
            // form.
            MinimumSize = Size;
            MaximumSize = Size;           

            var dataSourceForComboBox = new BindingSource();
            dataSourceForComboBox.DataSource = dicOfGroups;
            if (dicOfGroups.Count() > 0)
            {
                cmboBoxListOfGroups.DataSource = dataSourceForComboBox;
                cmboBoxListOfGroups.DisplayMember = "Value";
                cmboBoxListOfGroups.ValueMember = "Key";                
                // With no preselected group the combo text is empty, so btnAdd_Click reports that
                // no group was picked until the user chooses one.
                cmboBoxListOfGroups.SelectedIndex = -1;
            }
            else
            {
                // With no groups the combo stays empty, so choosing Group and pressing Add always
                // shows the pick-group message.
                cmboBoxListOfGroups.DataSource = null;
                cmboBoxListOfGroups.Items.Clear();
            }
            cmboBoxListOfGroups.Visible = true;
        }

        private void radioButtonGroup_CheckedChanged(object sender, System.EventArgs e)
        {
            txtSearchUserPanel.Enabled = false;
            cmboBoxListOfGroups.Enabled = true;
        }

        private void radioButtonContact_CheckedChanged(object sender, System.EventArgs e)
        {
            txtSearchUserPanel.Enabled = true;
            cmboBoxListOfGroups.Enabled = false;
        }

        #endregion
        #region Event Handlers
        private void AddContactForm_Load(object sender, System.EventArgs e)
        {
            BackColor = System.Drawing.Color.FromArgb(238, 238, 238);
        }
        private void keyPressEvent(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                if (!m_NameWasAddedToSearchPanel)
                {
                    m_NameWasAddedToSearchPanel = true;
                    return;
                }
                else
                {
                    btnAdd_Click(null, null);
                    m_NameWasAddedToSearchPanel = false;
                }
            }
            else
            {
                m_NameWasAddedToSearchPanel = false;
            }
        }
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            // A null or zero resolved key means the typed text did not resolve to a person.
            if (txtSearchUserPanel.Enabled && (txtSearchUserPanel.SelectedKeyResolved == null || (decimal)txtSearchUserPanel.SelectedKeyResolved == 0))
            {
                // The controller's modal-event hooks are removed while the warning box is open and
                // restored after it closes.
                RISChatController.Instance.UnregisterToThreadModalEvents();
                MessageBoxCS.Show(this, PLEASE_PICK_USER, false);
                RISChatController.Instance.RegisterToThreadModalEvents();
                return;
            }
            if (cmboBoxListOfGroups.Enabled == true && string.IsNullOrWhiteSpace(cmboBoxListOfGroups.Text))
            {
                RISChatController.Instance.UnregisterToThreadModalEvents();
                MessageBoxCS.Show(this, PLEASE_PICK_GROUP, false);
                RISChatController.Instance.RegisterToThreadModalEvents();
                return;
            }
            if (txtSearchUserPanel.Enabled == true && txtSearchUserPanel != null && (object)txtSearchUserPanel.SelectedKeyResolved != null)
            {
                m_userKey = (decimal)txtSearchUserPanel.SelectedKeyResolved;

                var dt = new ApplicationUser();
                // The empty ApplicationUser is created only to supply the dataset name; the cached
                // lookup table is fetched under that name.
                dt = (ApplicationUser)RISDataStore.getInstance().getLookupTable(dt.DataSetName);
                var user = dt.PERSON.FindByPERSON_KEY(m_userKey);
                // If the key is not in the PERSON table, nothing is stored and the form stays
                // open.
                if (user != null)
                {
                    m_userFirstName = user.FIRST_NAME;
                    m_userLastName = user.LAST_NAME;
                    UserWasAdded = true;
                }
                else
                {
                    RISChatController.Instance.UnregisterToThreadModalEvents();
                    MessageBoxCS.Show(this, ERROR_MESSAGE, false);
                    RISChatController.Instance.RegisterToThreadModalEvents();
                    return;
                }
            }
            if (cmboBoxListOfGroups.Enabled == true && !string.IsNullOrWhiteSpace(cmboBoxListOfGroups.Text))
            {
                m_group = cmboBoxListOfGroups.Text;
                GroupWasAdded = true;
            }
            // Close is reached only after every check that applies has passed.
            Close();
        }
        #endregion
    }
}
