// Stand-in for the PACS image viewer: the program. It opens the viewer's channel at the address the
// client is started with (RISPACSINTEGRATION=<address>), prints each message the client sends with
// the viewer's answer ("<- "), and sends the client the viewer's requests typed on its standard
// input ("-> "), one a line: the client's method name, then its arguments, each a string unless
// written int:N, long:N or bool:true|false ("..." keeps spaces). "quit" or the end of the input
// closes the viewer, and so does the client's QuitApp.
//   PACSViewer [address] [--sessions=N] [--multi-session] [--fallback=N]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Velneto.LandeTor.Lib;

namespace PACSViewer
{
    public static class Program
    {
        private static readonly object sOutputLock = new object();
        private static readonly ManualResetEvent sQuit = new ManualResetEvent(false);

        public static int Main(string[] args)
        {
            string wAddress = "net.tcp://localhost:8740/PACSViewer";
            int wSessions = 2;
            int wFallback = 1;
            bool wMultiSession = false;
            foreach (string wArg in args)
            {
                if (wArg.StartsWith("--sessions="))
                    wSessions = int.Parse(wArg.Substring("--sessions=".Length), CultureInfo.InvariantCulture);
                else if (wArg.StartsWith("--fallback="))
                    wFallback = int.Parse(wArg.Substring("--fallback=".Length), CultureInfo.InvariantCulture);
                else if (wArg == "--multi-session")
                    wMultiSession = true;
                else
                    wAddress = wArg;
            }

            ViewerChannel wChannel = null;
            Viewer wViewer = new Viewer(wSessions, wMultiSession, wFallback, (name, a) => CallRis(wChannel, name, a), Print);
            wChannel = new ViewerChannel(m => Answer(wViewer, m));
            wChannel.Connected += (s, e) => Print("connected");
            wChannel.Disconnected += (s, e) => Print("disconnected");
            wChannel.Answered += (s, e) =>
            {
                if (wViewer.Quitting)
                    sQuit.Set();
            };
            wChannel.Open(new Uri(wAddress));
            Print("listening on " + wAddress);

            new Thread(() =>
            {
                string wLine;
                while ((wLine = Console.In.ReadLine()) != null && wLine.Trim() != "quit")
                {
                    if (wLine.Trim().Length > 0)
                        Request(wChannel, wLine);
                }
                sQuit.Set();
            }) { IsBackground = true }.Start();

            sQuit.WaitOne();
            wChannel.Close();
            Print("closed");
            return 0;
        }

        /// <summary>Runs the viewer's method named by the message; an unknown or failing one answers -1.</summary>
        private static object Answer(Viewer aViewer, RisExternalMessage aMessage)
        {
            string wCall = aMessage.ToString();
            MethodInfo wMethod = typeof(Viewer).GetMethod(aMessage.MethodName ?? string.Empty, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            object wResult;
            if (wMethod == null || wMethod.IsSpecialName)
            {
                Print("<- " + wCall + " ! unknown message");
                return -1;
            }
            try
            {
                wResult = wMethod.Invoke(aViewer, aMessage.MethodArgs);
            }
            catch (Exception ex)
            {
                Exception wCause = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                Print("<- " + wCall + " ! " + wCause.GetType().Name + ": " + wCause.Message);
                return -1;
            }
            Print("<- " + wCall + " = " + Show(wResult) + OutArguments(aMessage, wMethod));
            return wResult;
        }

        /// <summary>Sends one typed request line to the client and prints its answer.</summary>
        private static void Request(ViewerChannel aChannel, string aLine)
        {
            List<string> wTokens = Regex.Matches(aLine, "\"[^\"]*\"|\\S+").Cast<Match>().Select(m => m.Value).ToList();
            object[] wArgs = wTokens.Skip(1).Select(Parse).ToArray();
            try
            {
                RisExternalMessage wMessage = new RisExternalMessage(wTokens[0], wArgs);
                object wResult = aChannel.CallRis(wMessage);
                Print("-> " + wTokens[0] + "(" + string.Join(", ", wArgs.Select(Show)) + ") = " + Show(wResult)
                    + (wMessage.MethodArgs.Length > 0 ? " [" + string.Join(", ", wMessage.MethodArgs.Select(Show)) + "]" : string.Empty));
            }
            catch (Exception ex)
            {
                Print("-> " + wTokens[0] + " ! " + ex.Message);
            }
        }

        private static object CallRis(ViewerChannel aChannel, string aName, object[] aArgs)
        {
            RisExternalMessage wMessage = new RisExternalMessage(aName, aArgs);
            object wResult = aChannel.CallRis(wMessage);
            Print("-> " + wMessage + " = " + Show(wResult));
            return wResult;
        }

        private static object Parse(string aToken)
        {
            if (aToken.StartsWith("int:"))
                return int.Parse(aToken.Substring(4), CultureInfo.InvariantCulture);
            if (aToken.StartsWith("long:"))
                return long.Parse(aToken.Substring(5), CultureInfo.InvariantCulture);
            if (aToken.StartsWith("bool:"))
                return bool.Parse(aToken.Substring(5));
            if (aToken.Length >= 2 && aToken.StartsWith("\"") && aToken.EndsWith("\""))
                return aToken.Substring(1, aToken.Length - 2);
            return aToken;
        }

        private static string OutArguments(RisExternalMessage aMessage, MethodInfo aMethod)
        {
            ParameterInfo[] wParameters = aMethod.GetParameters();
            IEnumerable<string> wOut = wParameters.Where(p => p.ParameterType.IsByRef).Select(p => Show(aMessage.MethodArgs[p.Position]));
            return wOut.Any() ? " [" + string.Join(", ", wOut) + "]" : string.Empty;
        }

        private static string Show(object aValue)
        {
            return aValue == null ? "null" : Convert.ToString(aValue, CultureInfo.InvariantCulture);
        }

        private static void Print(string aLine)
        {
            lock (sOutputLock)
            {
                Console.Out.WriteLine(aLine);
                Console.Out.Flush();
            }
        }
    }
}
