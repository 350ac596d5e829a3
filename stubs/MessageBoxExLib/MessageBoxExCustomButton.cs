// Stand-in for MessageBoxExLib's MessageBoxExCustomButton: one button of a MessageBoxEx; Show returns the
// Value of the button that was pressed.
namespace Utils.MessageBoxExLib
{
    public class MessageBoxExCustomButton
    {
        public string Text { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Shown as the button's tooltip.
        /// </summary>
        public string HelpText { get; set; }

        /// <summary>
        /// The button whose value is returned when the box is closed with Escape or the close box.
        /// </summary>
        public bool IsCancelButton { get; set; }

        /// <summary>
        /// The button that has the focus and answers Enter.
        /// </summary>
        public bool IsDefault { get; set; }
    }
}
