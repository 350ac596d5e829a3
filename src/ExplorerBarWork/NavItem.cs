namespace ExplorerBarWork
{
    /// <summary>
    /// An item of the navigation bar: a RIS action (GUI_ACTION row) shown under its item name.
    /// </summary>
    public class NavItem
    {
        public string Text { get; set; }

        /// <summary>
        /// The GUI_ACTION key.
        /// </summary>
        public decimal RisActionKey { get; set; }

        /// <summary>
        /// The action's code.
        /// </summary>
        public string RISAction { get; set; }

        /// <summary>
        /// The shell action the item runs.
        /// </summary>
        public string ShellAction { get; set; }

        /// <summary>
        /// The action's parameters, its override merged in.
        /// </summary>
        public string Action_Params { get; set; }

        public string Authorization { get; set; }

        /// <summary>
        /// Shown but not usable (inactive action or read-only authorization).
        /// </summary>
        public bool Disabled { get; set; }
    }
}
