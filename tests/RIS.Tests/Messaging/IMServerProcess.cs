using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace RIS.Tests.Messaging
{
    /// <summary>
    /// Starts the instant messaging server stand-in (stubs/IMServer, a separate program) on the address
    /// the chat client uses for a server on this machine, once for the test process.
    /// </summary>
    public static class IMServerProcess
    {
        public const string Address = "http://localhost:63418/";
        private static Process mProcess;

        public static void EnsureStarted()
        {
            if (mProcess != null)
            {
                return;
            }
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "stubs", "IMServer")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            string exe = Path.Combine(dir, "stubs", "IMServer", "bin", "Debug", "net48", "IMServer.exe");
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + Address) { UseShellExecute = false, RedirectStandardOutput = true };
            mProcess = Process.Start(info);
            // A server already listening there (another run) makes this one end at once; either way it answers.
            mProcess.StandardOutput.ReadLine();
        }

        /// <summary>Stops the server this process started.</summary>
        public static void Stop()
        {
            if (mProcess != null && !mProcess.HasExited)
            {
                mProcess.Kill();
            }
            mProcess = null;
        }

        /// <summary>Lets the window messages run until the condition holds or the time is out.</summary>
        public static bool Until(Func<bool> aCondition, int aSeconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(aSeconds);
            while (!aCondition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return true;
        }
    }
}

namespace RIS.Tests.Messaging
{
    /// <summary>The tests that need the instant messaging server: it stops when they are done.</summary>
    [Xunit.CollectionDefinition("IMServer")]
    public class IMServerCollection : Xunit.ICollectionFixture<IMServerCollection.Fixture>
    {
        public sealed class Fixture : IDisposable
        {
            /// <summary>The radiologist starts with no contact groups or chats kept by an earlier run, as on a new workstation.</summary>
            public Fixture()
            {
                File.Delete(Path.Combine(Velneto.LandeTor.Lib.util.FolderHelper.getRISDirectoryPath(Velneto.LandeTor.Lib.util.FolderHelper.RISFolders.localappdata), "UserPreferences", Support.Session.Radiologist + ".xml"));
            }

            public void Dispose()
            {
                IMServerProcess.Stop();
            }
        }
    }
}
