using System.Windows.Forms;

namespace Velneto.LandeTor.r2Common.Event_Handlers
{
    /// <summary>
    /// Event handlers and delegates shared by the screens.
    /// </summary>
    public static class EventHandlers
    {
        public delegate void StringEventHandler(string aText);

        /// <summary>
        /// A click into an empty masked text box puts the caret at its start, so that typing fills
        /// the mask from the first position.
        /// </summary>
        public static void MaskedTextBox_ClickHandler(object sender, MouseEventArgs e)
        {
            MaskedTextBox box = sender as MaskedTextBox;
            if (box != null && !box.MaskCompleted && box.Text.Replace(box.PromptChar.ToString(), string.Empty).Trim().Length == 0)
            {
                box.Select(0, 0);
            }
        }
    }
}
