// Stand-in for the instant messaging server: the program entry. Usage: IMServer [address [data folder]].
// The address is where the chat client finds the server: http://localhost:63418/ when the RIS server address names
// localhost (as the workstation config file does), otherwise <RIS server root>/InstantMessageWS/. The data folder
// holds the RIS server stand-in's seed files (RISServerData next to this program by default).
using System;
using System.IO;
using System.Threading;

namespace IMServer
{
    public static class Program
    {
        public const string DefaultAddress = "http://localhost:63418/";

        public static int Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : DefaultAddress;
            string dataFolder = args.Length > 1 ? args[1] : WorklistData.DefaultFolder;
            IMServerHost host = new IMServerHost(address, WorklistData.Load(dataFolder));
            try
            {
                host.Start();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("The instant messaging server could not listen on " + address + ": " + e.Message);
                return 1;
            }
            Console.WriteLine("Instant messaging server listening on " + address);
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            host.Stop();
            return 0;
        }
    }
}
