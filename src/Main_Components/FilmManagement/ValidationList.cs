using Infragistics.Win;

namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    /// <summary>
    /// The validation state of one column of the film management grid: whether its value is
    /// valid and whether the user has touched it (only touched invalid cells are marked, unless
    /// all are checked).
    /// </summary>
    public class ValidationList
    {
        public ValidationList(string aColumnCaption, bool aIsValid, DefaultableBoolean aTouched)
        {
            ColumnCaption = aColumnCaption;
            IsValid = aIsValid;
            Touched = aTouched;
        }

        public string ColumnCaption { get; set; }
        public bool IsValid { get; set; }
        public DefaultableBoolean Touched { get; set; }
    }
}
