using System;
using System.Collections.Generic;

namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
    /// <summary>
    /// The report web methods that can print the diagnostic report (the user's PrintOnWebMethod
    /// preference lists them) and the print rule each stands for, as shown in the diagnose
    /// screen's print rules tooltip. An unknown method stands for itself.
    /// </summary>
    public static class PrintDiagnosticReportWebMethods
    {
        public static readonly WebMethodDescriptions mWebMethods = new WebMethodDescriptions();

        public class WebMethodDescriptions : Dictionary<string, string>
        {
            public WebMethodDescriptions()
                : base(StringComparer.Ordinal)
            {
                Add("reportDictated", "Print when the report is dictated");
                Add("reportSigned1", "Print when the report is signed");
                Add("reportSigned2", "Print when the report is signed (second level)");
                Add("reportSigned3", "Print when the report is signed (third level)");
                Add("reportApproved", "Print when the report is approved");
                Add("reportPeerReviewed", "Print when the report is peer reviewed");
            }

            /// <summary>The print rule of the web method, or the method name when it has none.</summary>
            public new string this[string webMethod]
            {
                get
                {
                    string description;
                    if (webMethod != null && TryGetValue(webMethod, out description))
                    {
                        return description;
                    }
                    return webMethod ?? string.Empty;
                }
            }
        }
    }
}
