/*
 * Seeds three LDAP domain rows into the directory-service lookup table: two with "Y" in the sixth
 * column, one of them with "Y" in the seventh, and one with "N" in both. It then checks that the
 * login dialog lists only the two with "Y" in the sixth column, preselects the one with "Y" in the
 * seventh, and signs in to the domain picked. The finally block removes the rows and logs in
 * again, so later tests see the table and session as before.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Login;
using Xunit;

namespace RIS.Tests.Shell
{
    public class LoginDomainTests
    {
        [Fact]
        public void The_login_lists_the_active_domains_with_the_default_chosen_and_signs_in_to_the_one_picked()
        {
            Session.LoginAs(Session.Radiologist);
            // The dialog is expected to fill its domain list from this lookup table, so the rows
            // added below are what it should offer.
            DirectoryService.DIRECTORY_SERVICEDataTable domains = ((DirectoryService)RISDataStore.getInstance().getLookupTable(new DirectoryService().DataSetName)).DIRECTORY_SERVICE;
            DataRow[] added =
            {
                domains.Rows.Add(new object[] { "north1901", null, null, "North 1901", "LDAP", "Y", "N" }),
                domains.Rows.Add(new object[] { "south1901", null, null, "South 1901", "LDAP", "Y", "Y" }),
                domains.Rows.Add(new object[] { "old1901", null, null, "Old 1901", "LDAP", "N", "N" })
            };
            try
            {
                // The dialog is shown rather than run modally, so the test can set its fields,
                // click OK and then read its DialogResult.
                using (RISLogin login = new RISLogin(true, new string[0]))
                {
                    login.Show();
                    Assert.Equal(new[] { "North 1901", "South 1901" }, login.cboDomainLDAP.Items.Cast<DirectoryService.DIRECTORY_SERVICERow>().Select(r => r.DESCRIPTION));
                    Assert.Equal("south1901", login.cboDomainLDAP.SelectedValue);
                    // Index 0 moves the choice away from the preselected south1901, so the final
                    // check proves that the picked domain, not the default, reached the user
                    // context.
                    login.cboDomainLDAP.SelectedIndex = 0;
                    login.txtUserID.Text = Session.Radiologist;
                    login.txtPassword.Text = Session.PasswordOf(Session.Radiologist);
                    login.btnOK.PerformClick();
                    Assert.Equal(DialogResult.OK, login.DialogResult);
                }
                Assert.Equal("north1901", UserContext.getInstance().DomainOriginalCase);
            }
            finally
            {
                // Removing the added rows leaves the lookup table as it was for the other tests.
                foreach (DataRow row in added)
                {
                    domains.Rows.Remove(row);
                }
                // Logging in again replaces the session that the dialog's sign-in set up.
                Session.LoginAs(Session.Radiologist);
            }
        }
    }
}
