/*
 * Builds a person chooser from the PersonResource lookup. It collects the people with at least one
 * resource, of the given role when a numeric role is passed, and lists them by name in a search
 * dialog built for this single call. On OK it copies that person and all of that person's
 * resources into a new PersonResource DataSet and returns it through the ref parameter. In every
 * other case the caller's DataSet is left as it was.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.ControlIntercept;
using PersonResourceDS = Velneto.LandeTor.Datastore.WebReference.PersonResource;

namespace Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Data.PersonResource
{
    /// <summary>
    /// Picks a person among the resources (lookup PersonResource): a searchable list of the
    /// people with a resource, of one resource role when a role key is given.
    /// </summary>
    public static class PersonResourceEditor
    {
        /// <summary>
        /// Lets the user search and choose a person; on OK aResource holds that person and the
        /// person's resources, otherwise it is left as it was.
        /// </summary>
        public static void GetPersonViaSearch(ref PersonResourceDS aResource, object aRole)
        {
            // A throwaway instance supplies the DataSetName under which the lookup is stored.
            PersonResourceDS all = (PersonResourceDS)RISDataStore.getInstance().getLookupTable(new PersonResourceDS().DataSetName);
            decimal role;
            // A role counts only when its string form parses as a decimal. For example, "7" limits
            // the list to resources with RESOURCE_ROLE_KEY 7, while null or non-numeric input
            // accepts every role.
            bool byRole = aRole != null && decimal.TryParse(Convert.ToString(aRole), out role);
            decimal roleKey = byRole ? Convert.ToDecimal(Convert.ToString(aRole)) : 0;

            DataTable people = new DataTable();
            people.Columns.Add("PERSON_KEY", typeof(decimal));
            people.Columns.Add("NAME", typeof(string));
            foreach (PersonResourceDS.PERSONRow person in all.PERSON)
            {
                // Deleted resource rows are skipped, and a resource with a null role never matches
                // a role filter.
                bool hasResource = all.RESOURCE_ID.Any(r => r.RowState != DataRowState.Deleted && r.PERSON_KEY == person.PERSON_KEY
                    && (!byRole || (!r.IsRESOURCE_ROLE_KEYNull() && r.RESOURCE_ROLE_KEY == roleKey)));
                if (person.RowState != DataRowState.Deleted && hasResource)
                {
                    // The name is built as "Last, First". The trim drops the stray separator when
                    // a part is missing: a null last name with first name "Ann" gives "Ann", and
                    // both null give an empty name.
                    string name = (person.IsLAST_NAMENull() ? string.Empty : person.LAST_NAME) + ", " + (person.IsFIRST_NAMENull() ? string.Empty : person.FIRST_NAME);
                    people.Rows.Add(person.PERSON_KEY, name.Trim(' ', ','));
                }
            }

            using (Form dialog = new Form())
            {
                TextBox search = new TextBox { Dock = DockStyle.Top };
                ListBox list = new ListBox { Dock = DockStyle.Fill, DisplayMember = "NAME", ValueMember = "PERSON_KEY" };
                Button ok = new Button { Text = GUIIntercept.ApplyTranslation("OK"), DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                DataView view = new DataView(people) { Sort = "NAME" };
                list.DataSource = view;
                search.TextChanged += delegate
                {
                    // Filters on any name containing the typed text. Quotes are doubled and '[',
                    // '%' and '*' are wrapped in brackets so they match literally; for example
                    // "O'Br" gives NAME LIKE '%O''Br%'. An empty box removes the filter.
                    view.RowFilter = search.Text.Length == 0 ? string.Empty : "NAME LIKE '%" + search.Text.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]") + "%'";
                };
                // A double click closes the dialog with OK, just as the OK button does.
                list.DoubleClick += delegate { dialog.DialogResult = DialogResult.OK; };
                dialog.Text = GUIIntercept.ApplyTranslation("Person Search");
                dialog.ClientSize = new Size(320, 360);
                dialog.StartPosition = FormStartPosition.CenterParent;
                // Added before the top and bottom controls, so those take their edges first and
                // the fill-docked list gets the space between them.
                dialog.Controls.Add(list);
                dialog.Controls.Add(search);
                dialog.Controls.Add(ok);
                dialog.AcceptButton = ok;
                // Cancel, closing the window, or OK with no row selected all return without
                // touching aResource.
                if (dialog.ShowDialog() != DialogResult.OK || list.SelectedValue == null)
                {
                    return;
                }
                decimal personKey = Convert.ToDecimal(list.SelectedValue);
                PersonResourceDS chosen = new PersonResourceDS();
                // The key always exists here, because the list was built from this same DataSet's
                // PERSON rows.
                chosen.PERSON.ImportRow(all.PERSON.FindByPERSON_KEY(personKey));
                // Copies all of the person's resources, not only those of the filtered role.
                foreach (PersonResourceDS.RESOURCE_IDRow resource in all.RESOURCE_ID.Where(r => r.RowState != DataRowState.Deleted && r.PERSON_KEY == personKey))
                {
                    chosen.RESOURCE_ID.ImportRow(resource);
                }
                aResource = chosen;
            }
        }
    }
}
