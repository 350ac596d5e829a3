/*
 * Pairs a display name shown in relation combo boxes with a format string whose placeholders
 * receive the table, the field and the values.
 */
namespace Velneto.LandeTor.UI.Main_Components.NordicMammo
{
    public class Relation
    {
        public string DisplayName { get; set; }
        public string RelationFormat { get; set; }
        public Relation(string displayName, string relation) { DisplayName = displayName; RelationFormat = relation; }
        public override string ToString()
        {
            return DisplayName;
        }

    }
}
