/*
 * Narrows the base picker dialog to the extended control: the constructor hands the control to the
 * base form, and Picker casts the base form's picker back to that type.
 */
namespace Velneto.LandeTor.r2Common.Controls.MultiSelect
{
    /// <summary>
    /// The picker dialog for a MultiSelectControlExtended.
    /// </summary>
    public class MultiSelectFormExtended : MultiSelectForm
    {
        public MultiSelectFormExtended(MultiSelectControlExtended aPicker)
            : base(aPicker)
        {
        }

        public new MultiSelectControlExtended Picker
        {
            get { return (MultiSelectControlExtended)base.Picker; }
        }
    }
}
