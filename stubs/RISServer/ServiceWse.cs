// In-process stand-in for the RIS application server. The program calls the server through this
// class (its web-service proxy, ServiceWse, whose subclass RISDataStore is the client-side cache);
// here every web method is answered in process from the server's own data (RISServer.ServerDatabase),
// seeded from the DataSet XML files in stubs/RISServer/Data/ and kept for the life of the process.
// This file holds the proxy plumbing: the call events, the connection state, the async pattern.
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        /// <summary>The address of the server, as the workstation configuration names it.</summary>
        public string Url { get; set; }

        public delegate void WSCall(string name, object[] args);

        /// <summary>Raised before each web method runs, with its name and arguments.</summary>
        public static event WSCall BeforeWSCall;

        /// <summary>Raised after each web method has run (also when it failed).</summary>
        public static event WSCall AfterWSCall;

        private static volatile bool mWSConnectionDown;

        public ServiceWse()
        {
        }

        /// <summary>True while the last web call could not reach the server.</summary>
        public static bool IsWSConnectionDown()
        {
            return mWSConnectionDown;
        }

        /// <summary>
        /// Notes whether the server can be reached; when that changes the proxy is told (the
        /// program's side raises its off-line and back-on-line events).
        /// </summary>
        protected void SetWSConnectionDown(bool down, string name, object[] args)
        {
            bool was = mWSConnectionDown;
            mWSConnectionDown = down;
            if (was != down)
                OnWSConnectionChanged(down, name, args);
        }

        protected virtual void OnWSConnectionChanged(bool down, string name, object[] args)
        {
        }

        /// <summary>
        /// The server runs in this process, so it answers at an address of this machine only
        /// (no address yet counts as this machine); any other address cannot be reached.
        /// </summary>
        public static bool IsThisMachine(string url)
        {
            if (string.IsNullOrEmpty(url))
                return true;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                return false;
            string host = uri.Host.Trim('[', ']');
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) || string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                return true;
            IPAddress address;
            if (!IPAddress.TryParse(host, out address))
                return false;
            return IPAddress.IsLoopback(address) || NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses).Any(a => a.Address.Equals(address));
        }

        /// <summary>Tells the user the server cannot be reached; true when the user asks to retry.</summary>
        public static bool WSIsDownPrompt_IsRetry()
        {
            return MessageBox.Show("The RIS application server cannot be reached.", "Vue RIS", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Retry;
        }

        /// <summary>Tells the user that the workstation clock and the server's differ; true on retry.</summary>
        public static bool PromptTimeIsOut_IsRetry(string message)
        {
            return MessageBox.Show(message, "Vue RIS", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Retry;
        }

        /// <summary>The server's data.</summary>
        internal static ServerDatabase Db
        {
            get { return ServerDatabase.Instance; }
        }

        /// <summary>Runs a web method: raises the call events around it, under the server lock.</summary>
        protected T Call<T>(string name, object[] args, Func<T> body)
        {
            WSCall before = BeforeWSCall;
            if (before != null)
                before(name, args);
            try
            {
                if (!IsThisMachine(Url))
                {
                    SetWSConnectionDown(true, name, args);
                    throw new WebException("Unable to connect to the remote server " + Url, WebExceptionStatus.ConnectFailure);
                }
                SetWSConnectionDown(false, name, args);
                ServerDatabase db = Db;
                lock (db.SyncRoot)
                {
                    return body();
                }
            }
            finally
            {
                WSCall after = AfterWSCall;
                if (after != null)
                    after(name, args);
            }
        }

        protected void Call(string name, object[] args, Action body)
        {
            Call<object>(name, args, () => { body(); return null; });
        }

        /// <summary>
        /// The proxy's async pattern: runs the method on a worker thread and raises its completed
        /// event on the caller's synchronization context.
        /// </summary>
        protected void CallAsync<T>(string name, object[] args, Func<T> body, object userState, Action<T, Exception, bool, object> completed)
        {
            AsyncOperation op = AsyncOperationManager.CreateOperation(userState);
            ThreadPool.QueueUserWorkItem(delegate
            {
                T result = default(T);
                Exception error = null;
                try
                {
                    result = Call(name, args, body);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                op.PostOperationCompleted(delegate { completed(result, error, false, userState); }, null);
            });
        }
    }
}
