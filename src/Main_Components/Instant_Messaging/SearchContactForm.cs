/*
 * Lets the user pick a contact, a group, or both, and returns the choice through public fields.
 * The three constructors lay out the same controls differently: the parameterless one shows only
 * the person search box, the dictionary one shows only the group list, and the
 * dictionary-plus-default one shows both. btnAdd_Click checks whichever controls are visible,
 * resolves the chosen person key against the ApplicationUser lookup table to fill the name fields,
 * copies the group text, sets UserWasAdded and closes. keyPressEvent sends a second Enter in a row
 * in the search box to that same handler.
 */
#region using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Skybound.AutoComplete;
using Velneto.LandeTor.UI.Main_Components.Base;
#endregion

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    public partial class SearchContactForm : RISForm
    {
        #region Fields

        private Button btnAdd;
        /// <summary>
        /// Result fields filled by btnAdd_Click: the resolved person key, that person's first and
        /// last names from the lookup table, and the group list's displayed text.
        /// </summary>
        public decimal m_userKey;
        public string m_userFirstName;
        public string m_userLastName;
        public string m_group;

        protected AutoCompleteManager m_AutoCompleteManager;
        private TextBoxSearch txtSearchUserPanel;
        private ComboBox cmboBoxListOfGroups;
        private Label lblAddToGroup;
        /// <summary>
        /// Set only when btnAdd_Click passes every check; it stays false if the form is closed any
        /// other way.
        /// </summary>
        public bool UserWasAdded = false;
        /// <summary>
        /// True after one Enter in the search box with no other key pressed since.
        /// </summary>
        private bool m_NameWasAddedToSearchPanel = false;
        private string PLEASE_PICK_USER = GUIIntercept.ApplyTranslation("Please pick a user");
        private string PLEASE_PICK_GROUP = GUIIntercept.ApplyTranslation("Please pick a group");
        private Label lblNewContact;
        private string ERROR_MESSAGE = GUIIntercept.ApplyTranslation("Selected person doesnt have user in RIS");

        #endregion

        #region .ctor

        public SearchContactForm()
        {
            InitializeComponent();
            RISDataStore.getInstance().getLookupTableControl();
            this.Text = GUIIntercept.ApplyTranslation( "Find Contact");
            lblNewContact.Text = GUIIntercept.ApplyTranslation("Search Contact:");
            btnAdd.Text = GUIIntercept.ApplyTranslation("Add");
            lblAddToGroup.Text =GUIIntercept.ApplyTranslation( "Add To Group:");
            txtSearchUserPanel.TypeAheadEnabled = true;
            // ClientSize, MinimumSize and MaximumSize all get the same value to pin the dialog to
            // one size for this search-only layout.
            Size s = new Size(364, 80);

            this.ClientSize = s;
            this.MinimumSize = s;
            this.MaximumSize = s;

            btnAdd.Size = new Size(50, 23);
            btnAdd.Location = new System.Drawing.Point(280, 13);
            // With the group list hidden, btnAdd_Click skips the group check and m_group ends up
            // as the unbound list's empty text.
            cmboBoxListOfGroups.Visible = false;


            //for auto complete in contactList- "All" user
            if (components == null)
            {
                // The designer code never creates the container, so it is made here for
                // AutoCompleteManager and released later in Dispose.
                components = new System.ComponentModel.Container();
            }
            // The following sets the way the auto complete appears (list, appended, etc...)
            this.txtSearchUserPanel.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.m_AutoCompleteManager = new AutoCompleteManager(this.components);

            txtSearchUserPanel.SpecialKeyHandling = "PERSON_KEY";


            txtSearchUserPanel.Focus();
            this.ActiveControl = (Control)txtSearchUserPanel;
            // Key presses in the search box go through keyPressEvent rather than straight to
            // btnAdd_Click.
            txtSearchUserPanel.KeyDown += new KeyEventHandler(keyPressEvent);
        }

      


        /// Constructor used when the form used for "add to group" action
        public SearchContactForm(Dictionary<string, string> dicOfGroups)
        {
            InitializeComponent();
            RISDataStore.getInstance().getLookupTableControl();

            this.Text = GUIIntercept.ApplyTranslation( "Find Contact");
            lblNewContact.Text = GUIIntercept.ApplyTranslation("Search Contact:");
            btnAdd.Text =GUIIntercept.ApplyTranslation( "Add");
            lblAddToGroup.Text = GUIIntercept.ApplyTranslation("Add To Group:");
            // With the search box hidden, btnAdd_Click skips the pick-a-user check; the person
            // lookup still runs only if SelectedKeyResolved is not null.
            txtSearchUserPanel.Visible = false;
            Size s = new Size(360, 74);

            this.ClientSize = s;
            this.MinimumSize = s;
            this.MaximumSize = s;

            btnAdd.Size = new Size(50, 23);
            btnAdd.Location = new System.Drawing.Point(280, 12);
            // The group label and list move up into the row the hidden search box would otherwise
            // use.
            lblAddToGroup.Location = new System.Drawing.Point(4, 15);
            cmboBoxListOfGroups.Location = new System.Drawing.Point(113, 13);
            lblNewContact.Visible = false;

            var bindingSource = new BindingSource();
            bindingSource.DataSource = dicOfGroups;
            // An empty dictionary leaves the list unbound and empty, so Add always answers with
            // the pick-a-group message.
            if (dicOfGroups.Count() > 0)
            {
                // The list binds to the dictionary's key/value pairs and shows each Value, so
                // m_group later takes the displayed Value, not the Key: for {"g1":"Friends"} it
                // shows and returns "Friends".
                cmboBoxListOfGroups.DataSource = bindingSource;
                cmboBoxListOfGroups.DisplayMember = "Value";
                cmboBoxListOfGroups.ValueMember = "Key";
      
            }
            else
            {
                cmboBoxListOfGroups.DataSource = null;
                cmboBoxListOfGroups.Items.Clear();
            }

            cmboBoxListOfGroups.Visible = true;
        }

        public SearchContactForm(Dictionary<string, string> dicOfGroups, string defaultGroup)
        {
            InitializeComponent();
            RISDataStore.getInstance().getLookupTableControl();

            this.Text =GUIIntercept.ApplyTranslation( "Find Contact");
            lblNewContact.Text = GUIIntercept.ApplyTranslation("Search Contact:");
            btnAdd.Text =GUIIntercept.ApplyTranslation( "Add");
            lblAddToGroup.Text = GUIIntercept.ApplyTranslation("Add To Group:");
            txtSearchUserPanel.TypeAheadEnabled = true;
            Size s = new Size(360, 115);

            this.ClientSize = s;
            this.MinimumSize = s;
            this.MaximumSize = s;

            btnAdd.Size = new Size(50, 23);
            btnAdd.Location = new System.Drawing.Point(280, 46);
            var bindingSource = new BindingSource();
            bindingSource.DataSource = dicOfGroups;
            if (dicOfGroups.Count() > 0)
            {
                cmboBoxListOfGroups.DataSource = bindingSource;
                cmboBoxListOfGroups.DisplayMember = "Value";
                cmboBoxListOfGroups.ValueMember = "Key";
                
            }
            else
            {
                cmboBoxListOfGroups.DataSource = null;
                cmboBoxListOfGroups.Items.Clear();
            }

            // FindStringExact returns -1 when defaultGroup is not among the shown values or the
            // list is empty; SelectedIndex -1 leaves nothing selected, so Add then asks for a
            // group.
            int index = cmboBoxListOfGroups.FindStringExact(defaultGroup);
            cmboBoxListOfGroups.SelectedIndex = index;
          
            cmboBoxListOfGroups.Visible = true;

            //for auto complete in contactList- "All" user
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }
            // The following sets the way the auto complete appears (list, appended, etc...)
            this.txtSearchUserPanel.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.m_AutoCompleteManager = new AutoCompleteManager(this.components);
            
            txtSearchUserPanel.SpecialKeyHandling = "PERSON_KEY";

            this.ActiveControl = (Control)txtSearchUserPanel;
            txtSearchUserPanel.KeyDown += new KeyEventHandler(keyPressEvent);
        }

        #endregion

        /// <summary>
        /// Adding takes two Enter presses in a row: the first only sets the flag, and the second
        /// calls btnAdd_Click and clears it. Any other key clears the flag, so typing "Sm", Enter,
        /// "i", Enter, Enter adds only on the last press.
        /// </summary>
        private void keyPressEvent(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (m_NameWasAddedToSearchPanel == false)
                    m_NameWasAddedToSearchPanel = true;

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

        /// <summary>
        /// Disposes the container that the constructors create and pass to AutoCompleteManager,
        /// then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Event Handlers

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // A null or zero key counts as no person chosen, and this check applies only while the
            // search box is showing. The checks run in order, so a click shows at most one
            // message.
            if (txtSearchUserPanel.Visible && ((txtSearchUserPanel.SelectedKeyResolved == null) || (decimal)txtSearchUserPanel.SelectedKeyResolved == 0))
            {
                // Each message box here sits between unregistering and re-registering the
                // controller's thread modal events; a new one should keep that pairing so
                // registration is restored after the box closes.
                RISChatController.Instance.UnregisterToThreadModalEvents();
                Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(this, PLEASE_PICK_USER, false);
                RISChatController.Instance.RegisterToThreadModalEvents();
                return;
            }
            else
            if (cmboBoxListOfGroups.Visible && string.IsNullOrWhiteSpace(cmboBoxListOfGroups.Text))
            {
                RISChatController.Instance.UnregisterToThreadModalEvents();
               Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(this, PLEASE_PICK_GROUP, false);
                RISChatController.Instance.RegisterToThreadModalEvents(); 
                return;
            }

            if (txtSearchUserPanel != null)
            {
                if (txtSearchUserPanel.SelectedKeyResolved != null)
                {
                    // The key is stored before the lookup, so it stays set even when the person is
                    // not found and the form remains open.
                    m_userKey = (decimal)txtSearchUserPanel.SelectedKeyResolved;

                    ApplicationUser applicationUser = new ApplicationUser();
                    // The lookup table is fetched by the DataSetName of a blank ApplicationUser
                    // and cast back to that type.
                    applicationUser = (ApplicationUser)
                            RISDataStore.getInstance().getLookupTable(applicationUser.DataSetName);

                    ApplicationUser.PERSONRow personRow = applicationUser.PERSON.FindByPERSON_KEY(m_userKey);
                    if (personRow != null)
                    {
                        m_userFirstName = personRow.FIRST_NAME;
                        m_userLastName = personRow.LAST_NAME;
                    }
                    else // this is the case when the user no longer exist in RIS but
                         //this person are still sending messages
                    {

                        RISChatController.Instance.UnregisterToThreadModalEvents();
                        Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(this, ERROR_MESSAGE, false);
                        RISChatController.Instance.RegisterToThreadModalEvents();
                        // Returning here leaves UserWasAdded false and the form open.
                        return;
                    }
                }
            }

            // For a DropDownList combo, Text is the selected item's displayed Value, or empty when
            // nothing is selected.
            m_group = cmboBoxListOfGroups.Text;
            UserWasAdded = true;
            Close();
        }

        private void SearchContactForm_Load(object sender, EventArgs e)
        {
            this.BackColor = System.Drawing.Color.FromArgb(0xEE, 0xEE, 0xEE);
        }

        #endregion
    }
}
