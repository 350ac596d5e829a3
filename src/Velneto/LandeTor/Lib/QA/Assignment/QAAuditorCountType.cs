namespace Velneto.LandeTor.Lib.QA.Assignment
{
    /// <summary>
    /// How many auditors review an audit.
    /// </summary>
    public enum QAAuditorCountType
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 3
    }
}
