using System;
using System.Net;

namespace Velneto.LandeTor.Lib.util
{
    public static class EnvironmentHelper
    {
        /// <summary>
        /// The computer's fully qualified name (host.domain), or its plain name when it has no
        /// domain.
        /// </summary>
        public static string GetFullComputerName()
        {
            try
            {
                string wHost = Dns.GetHostEntry(Environment.MachineName).HostName;
                if (!string.IsNullOrEmpty(wHost))
                {
                    return wHost;
                }
            }
            catch (Exception)
            {
                // no name service: fall back on the plain name
            }
            return Environment.MachineName;
        }
    }
}
