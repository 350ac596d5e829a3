namespace r2Common.Fields
{
    /// <summary>
    /// A field the reporting code itself fills (body, addendum, title, signature, status ...),
    /// not the data windows.
    /// </summary>
    public class InternalField : Field
    {
    }
}
