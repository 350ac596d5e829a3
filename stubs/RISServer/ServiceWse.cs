// In-process stand-in for the RIS application server. The program calls the server through this
// class (its web-service proxy, ServiceWse, whose subclass RISDataStore is the client-side cache);
// here every web method is answered in process from the server's own data (RISServer.ServerDatabase),
// seeded from the DataSet XML files in stubs/RISServer/Data/ and kept for the life of the process.
// This file holds the proxy plumbing: the call events, the connection state, the async pattern.
using System;
using System.ComponentModel;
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

        protected static void SetWSConnectionDown(bool down)
        {
            mWSConnectionDown = down;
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
                ServerDatabase db = Db;
                lock (db.SyncRoot)
                {
                    T result = body();
                    mWSConnectionDown = false;
                    return result;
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
