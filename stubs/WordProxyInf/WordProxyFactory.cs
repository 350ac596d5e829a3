// Stand-in for the Word proxy factory. Microsoft Word is a host program that is not here: the reporting
// system it hands out is TextReportingSystem, which keeps each report document as text. The workstation
// setting "UseAdobeInsteadOfWord" (appSettings) sends documents down the PDF path instead.
using System;
using System.Configuration;
using System.IO;

namespace WordProxyInf
{
    public static class WordProxyFactory
    {
        private static bool? sIsWordInstalled;

        /// <summary>
        /// Whether the document host is available (checked once, by DependencyCheck).
        /// </summary>
        public static bool IsWordInstalled
        {
            get
            {
                if (sIsWordInstalled == null)
                {
                    DependencyCheck();
                }
                return sIsWordInstalled.Value;
            }
        }

        public static bool UseAdobeInsteadOfWord
        {
            get
            {
                bool useAdobe;
                return bool.TryParse(ConfigurationManager.AppSettings["UseAdobeInsteadOfWord"], out useAdobe) && useAdobe;
            }
        }

        public static IReportingSystem CreateInstance()
        {
            return IsWordInstalled ? new TextReportingSystem() : null;
        }

        /// <summary>
        /// Checks that a reporting system can be made and can open a document.
        /// </summary>
        public static DependencyStateCheckConclusion DependencyCheck()
        {
            string probeFile = null;
            try
            {
                probeFile = Path.GetTempFileName();
                using (TextReportingSystem probe = new TextReportingSystem())
                {
                    probe.Open(probeFile);
                    sIsWordInstalled = probe.Document != null;
                }
            }
            catch (Exception)
            {
                sIsWordInstalled = false;
            }
            finally
            {
                if (probeFile != null)
                {
                    File.Delete(probeFile);
                }
            }
            return sIsWordInstalled.Value ? DependencyStateCheckConclusion.Available : DependencyStateCheckConclusion.NotAvailable;
        }
    }
}
