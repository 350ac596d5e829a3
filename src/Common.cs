using System.Runtime.CompilerServices;

/// <summary>
/// Source position helpers for trace messages.
/// </summary>
public static class Common
{
    /// <summary>
    /// The line number of the call, for use as a trace code.
    /// </summary>
    public static decimal __LINE__([CallerLineNumber] int aLine = 0)
    {
        return aLine;
    }
}
