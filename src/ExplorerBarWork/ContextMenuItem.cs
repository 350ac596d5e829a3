namespace ExplorerBarWork
{
    /// <summary>
    /// An entry of a worklist's right-click menu: a navigation bar item's RIS action.
    /// </summary>
    public class ContextMenuItem
    {
        public decimal RisActionKey { get; set; }

        public string ShellAction { get; set; }

        public string ActionParams { get; set; }

        public string Authorization { get; set; }

        /// <summary>
        /// The keys that run the entry ("Ctrl+D"), from the action's ShortCutKey parameter.
        /// </summary>
        public string ShortCutKey { get; set; }

        /// <summary>
        /// Whether the entry ends up shown, once its authorization is applied.
        /// </summary>
        public bool FinalVisible { get; set; }
    }
}
