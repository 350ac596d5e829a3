using System;
using System.Data;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Utils;
using WebReference = Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.Login
{
    /// <summary>
    /// A drop down box intended for LDAP Domains.
    /// </summary>
    public partial class LdapDropDownBox : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LdapDropDownBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the list of items.
        /// </summary>
        public System.Windows.Forms.ComboBox.ObjectCollection Items
        {
            get
            {
                return cboDomainLDAP.Items;
            }
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        public WebReference.DirectoryService.DIRECTORY_SERVICERow SelectedItem
        {
            get
            {
                // Returns null when nothing is selected.
                return cboDomainLDAP.SelectedItem as WebReference.DirectoryService.DIRECTORY_SERVICERow;
            }
            set
            {
                cboDomainLDAP.SelectedItem = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected index
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return cboDomainLDAP.SelectedIndex;
            }
            set
            {
                cboDomainLDAP.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Method for determining the ability to check if LDAP is available.
        /// </summary>
        /// <returns>True is the dropdown is available and can be checked.</returns>
        public bool IsLdapAvailable()
        {
            // Enabled is false only when no active domain was found.
            return cboDomainLDAP.Enabled;
        }

        /// <summary>
        /// Loads the domain list from the RisDataStore.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Arguments</param>
        private void LdapDropDownBox_Load(object sender, EventArgs e)
        {
            // A list its owner has already filled (the login of a fast user switch) is kept.
            if (!DesignTime.Check && cboDomainLDAP.DataSource == null && cboDomainLDAP.Items.Count == 0)
            {
                WebReference.DirectoryService lconDataSet = new WebReference.DirectoryService();

                lconDataSet = (WebReference.DirectoryService)RISDataStore.getInstance().getLookupTable(lconDataSet.DataSetName);
                // Only rows with ACTIVE = 'Y' are listed; an empty result leads to the disabled
                // NONE placeholder.
                WebReference.DirectoryService.DIRECTORY_SERVICERow[] lobjRows = (WebReference.DirectoryService.DIRECTORY_SERVICERow[])lconDataSet.DIRECTORY_SERVICE.Select("ACTIVE = 'Y'");

                // Set before either branch so that DESCRIPTION is shown both for the bound rows
                // and for the NONE row added directly to Items.
                cboDomainLDAP.DisplayMember = "DESCRIPTION";
                cboDomainLDAP.ValueMember = "DOMAIN_NAME";

                if (lobjRows.Length == 0)
                {
                    cboDomainLDAP.Enabled = false;
                    // Items.Add throws while a DataSource is bound, so the binding is cleared
                    // before the placeholder row is added.
                    cboDomainLDAP.DataSource = null;
                    WebReference.DirectoryService.DIRECTORY_SERVICEDataTable ldt = new WebReference.DirectoryService.DIRECTORY_SERVICEDataTable();
                    // The placeholder row is never added to its table; it exists only to be
                    // displayed.
                    WebReference.DirectoryService.DIRECTORY_SERVICERow dir_row = ldt.NewDIRECTORY_SERVICERow();
                    dir_row.BIND_PASSWORD = "NONE";
                    dir_row.BIND_USER = "NONE";
                    dir_row.DESCRIPTION = "NONE";
                    dir_row.DIRECTORY_TYPE = "NONE";
                    dir_row.DOMAIN_NAME = "NONE";
                    cboDomainLDAP.Items.Add(dir_row);
                    cboDomainLDAP.SelectedIndex = 0;
                }
                else
                {
                    cboDomainLDAP.Enabled = true;
                    cboDomainLDAP.DataSource = new BindingSource(lobjRows, null);

                WebReference.DirectoryService.DIRECTORY_SERVICERow[] lobjRowsDefault = (WebReference.DirectoryService.DIRECTORY_SERVICERow[])lconDataSet.DIRECTORY_SERVICE.Select("DEFAULT_DOMAIN = 'Y' and ACTIVE = 'Y'");
                
                    if ((lobjRowsDefault.Length > 0))
                    {
                        // This matches through ValueMember (DOMAIN_NAME). If several active rows
                        // are flagged as default, the first one returned by Select wins.
                        cboDomainLDAP.SelectedValue = lobjRowsDefault[0].DOMAIN_NAME;
                    }
                    else
                    {
                        // Index 0 is valid here because this branch has at least one active row.
                        cboDomainLDAP.SelectedIndex = 0;
                    }
                }
            }
        }
    }
}
