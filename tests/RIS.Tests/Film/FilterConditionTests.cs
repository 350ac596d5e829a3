/*
 * Checks that condition panels built from saved-filter XML turn into SQL WHERE fragments, and that
 * those fragments select the expected seeded patients when combined and run through the
 * datastore's patient filter query. Panel builds the XML element that a saved filter stores and
 * hands it to the factory, so each test starts from the same form a saved filter would. A second
 * test checks that ticking the read-only checkbox is reflected in the panel's read-only state.
 */
using System.Data;
using System.Linq;
using System.Xml.Linq;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.NordicMammo;
using Xunit;

namespace RIS.Tests.Film
{
    public class FilterConditionTests
    {
        /// <summary>A condition panel as a saved filter stores it.</summary>
        private static FilterConditionPanel Panel(string aType, string aField, string aRelation, string aValue)
        {
            // The type name gets the panel namespace prefixed, and the field gets the
            // PatientDetail\PERSON\ path, which the clause turns into PERSON.column.
            XElement panel = new XElement("Panel",
                new XElement("Type", "Velneto.LandeTor.UI.Main_Components.NordicMammo." + aType), new XElement("Field", "PatientDetail\\PERSON\\" + aField),
                new XElement("Visible", true), new XElement("ReadOnly", false), new XElement("Relation", aRelation), new XElement("Value", aValue));
            return FilterConditionFactory.GetFilterConditionPanel(panel, true);
        }

        [Fact]
        public void Saved_filter_conditions_select_the_patients_they_describe_and_an_empty_value_adds_no_condition()
        {
            Session.LoginAs(Session.Administrator);
            string bornBefore1965 = Panel("DateCondition", "BIRTH_DATE", "Earlier Than", "1965-01-01").GetWhereClause();
            string nameContainsErs = Panel("StringCondition", "LAST_NAME", "Contains", "ers").GetWhereClause();
            Assert.Equal("UPPER(PERSON.LAST_NAME) LIKE '%ERS%'", nameContainsErs);
            Assert.Equal(string.Empty, Panel("DecimalCondition", "PERSON_KEY", "<=", "").GetWhereClause());
            // With Equals to, "o'neil" becomes 'O''NEIL': the value is upper-cased, the quote is
            // doubled, and no % wildcards are added.
            Assert.Equal("UPPER(PERSON.LAST_NAME) LIKE 'O''NEIL'", Panel("StringCondition", "LAST_NAME", "Equals to", "o'neil").GetWhereClause());

            // Each fragment is put in parentheses before the AND, so the two conditions keep their
            // own grouping inside the combined clause.
            DataTable found = RISDataStore.getInstance().getMammoFilterPatients("(" + bornBefore1965 + ") AND (" + nameContainsErs + ")").Tables[0];
            decimal[] persons = found.Rows.Cast<DataRow>().Select(r => (decimal)r["PERSON_KEY"]).ToArray();
            // Persons 201 and 209 match both conditions, and 210 fails at least one.
            Assert.Contains(201m, persons);
            Assert.Contains(209m, persons);
            Assert.DoesNotContain(210m, persons);
        }

        [Fact]
        public void Ticking_read_only_on_a_saved_condition_makes_the_panel_read_only()
        {
            Session.LoginAs(Session.Administrator);
            FilterConditionPanel panel = Panel("StringCondition", "LAST_NAME", "Contains", "ers");
            Members.Member<System.Windows.Forms.CheckBox>(panel, "readonlyCheckbox").Checked = true;
            Assert.True(panel.ReadOnlyPanel);
        }
    }
}
