using System;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// The GUI action a double click on a row of a worklist starts, kept per worklist in the
    /// user's preferences (serialized as a list). Two mappings are equal when they are for the
    /// same worklist, so setting a new action replaces the worklist's old one.
    /// </summary>
    [Serializable]
    public class DblClickWLMapping
    {
        public DblClickWLMapping()
        {
        }

        public DblClickWLMapping(string aWLName, decimal aDblClickAction)
        {
            WLName = aWLName;
            DblClickAction = aDblClickAction;
        }

        public string WLName { get; set; }

        /// <summary>GUI_ACTION_KEY of the action.</summary>
        public decimal DblClickAction { get; set; }

        public override bool Equals(object obj)
        {
            DblClickWLMapping other = obj as DblClickWLMapping;
            return other != null && string.Equals(WLName, other.WLName);
        }

        public override int GetHashCode()
        {
            return WLName == null ? 0 : WLName.GetHashCode();
        }
    }
}
