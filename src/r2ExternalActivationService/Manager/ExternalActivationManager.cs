using System;
using System.ServiceModel;
using Velneto.LandeTor.r2Common.Utils;
using r2ExternalActivationService.Contract;

namespace r2ExternalActivationService.Manager
{
    /// <summary>
    /// The ExternalActivationManager class encapsulates the Windows Communication Foundation (WCF)
    /// service host, and provides the higher-level interface for the rest of the application.
    /// </summary>
    public class ExternalActivationManager : IDisposable
    {
        // singleton instance
        private static ExternalActivationManager instance = new ExternalActivationManager();

        // the service host contained in this class that will allow the WCF service to be hosted
        private ServiceHost mHost;

        // flag used to know if Dispose has already been called.
        private bool mDisposed;


        /// <summary>
        /// Private constructor for singleton class that protects the inheriting class from
        /// an outside call to create an instance.  
        /// Creates a Service Host to host the external activation service.
        /// </summary>
        private ExternalActivationManager()
        {
            // This runs during static initialisation, so a failure building the host surfaces as a
            // TypeInitializationException on first use of the class.
            mHost = new ServiceHost(typeof(ExternalActivationService));
        }

        /// <summary>
        /// Provides access to the singleton instance.
        /// </summary>
        /// <returns></returns>
        public static ExternalActivationManager GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Opens the host associated with this class (mHost) for external activation service.
        /// </summary>
        public void Start()
        {
            // Only attempt to start the ExternalActivationService, if it is not already open and external activation is enabled. 
            if (GUIConfiguration.getInstance().ExternalActivationEnabled)
            {
                // A host that has been closed or has faulted cannot be opened again, so calling
                // Start after Stop or a failed open ends in the exception below.
                if (mHost.State != CommunicationState.Opened &&
                    mHost.State != CommunicationState.Opening)
                {
                    try
                    {
                        mHost.Open();
                    }
                    catch (Exception ex)
                    {
                        // Any open failure, including a bad endpoint configuration, reaches
                        // callers as this single exception type.
                        throw new ServiceActivationException("Unable to start the external activation service",
                            ex);
                    }

                }
            }
        }

        /// <summary>
        /// Closes the host associated with this class (mHost), providing functionality to close external activation service.
        /// </summary>
        public void Stop()
        {
            // Closes any external service for external activation.
            if (mHost.State != CommunicationState.Closed && mHost.State != CommunicationState.Closing)
            {
                try
                {
                    mHost.Close();
                }
                catch (Exception)
                {
                    // Close throws if the host has faulted or does not finish within its timeout;
                    // Abort tears it down at once, so Stop itself does not throw.
                    mHost.Abort();
                }
            }
        }

        /// <summary>
        /// This Dispose method calls the internal Dispose method and suppresses garbage collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// This internal Dispose method disposes the Service Host mHost if 
        /// it exists.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing.
            if (!this.mDisposed)
            {
                if (disposing)
                {
                    if (mHost != null)
                    {
                        mHost.Close();
                        ((IDisposable) mHost).Dispose();
                    }
                }

                // The single instance cannot be replaced, so once disposed the manager cannot host
                // the service again for the life of the process.
                mHost = null;
                mDisposed = true;
            }
        }
    }
}
