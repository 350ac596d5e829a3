/*
 * Writes a debug line naming the caller and its arguments; the compiler fills in the calling
 * method's name and source file.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using log4net;

namespace Velneto.LandeTor.Lib.LogHelper
{
    /// <summary>
    /// Debug tracing of method calls.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Writes "Class.Method(name='value', ...) called" at debug level.
        /// </summary>
        public static void LogMethodCall(this ILog aLogger, Arguments aArguments = null, [CallerMemberName] string aMethodName = "", [CallerFilePath] string aFilePath = "")
        {
            // Returns before any formatting when debug is off, so a call costs little in normal
            // runs.
            if (aLogger == null || !aLogger.IsDebugEnabled)
            {
                return;
            }
            // The prefix is the caller's file name without extension. For example, Foo.cs calling
            // from Bar with id 5 logs "Foo.Bar(id='5') called". It names the file, which need not
            // match the class.
            string wClass = Path.GetFileNameWithoutExtension(aFilePath ?? string.Empty);
            string wArguments = aArguments == null ? string.Empty : string.Join(", ", aArguments.Select(a => a.Key + "='" + a.Value + "'"));
            aLogger.Debug((wClass.Length > 0 ? wClass + "." : string.Empty) + aMethodName + "(" + wArguments + ") called");
        }
    }
}
