namespace CentralManagement.Proxy
{
    /// <summary>
    /// The client of the central management server. There is no central management host here
    /// (client states go to the client log, see RISLogin.ReportClientState); the proxy only
    /// keeps the server's base address, which the client hands on to the image viewer. It is
    /// empty until one is set.
    /// </summary>
    public static class CentralManagementHttpClientProxy
    {
        private static string sBaseURL = string.Empty;

        public static string BaseURL
        {
            get { return sBaseURL; }
            set { sBaseURL = value ?? string.Empty; }
        }
    }
}
