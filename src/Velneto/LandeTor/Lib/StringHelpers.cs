using System.Web.Services.Protocols;

namespace Velneto.LandeTor.Lib
{
    public static class StringHelpers
    {
        /// <summary>
        /// The text of the first element of the SOAP fault's detail, where the server puts its
        /// own message; the exception's message when the detail is empty.
        /// </summary>
        public static string getSoapExceptionFirstDetailMessage(SoapException aException)
        {
            if (aException.Detail != null && aException.Detail.FirstChild != null && !string.IsNullOrEmpty(aException.Detail.FirstChild.InnerText))
            {
                return aException.Detail.FirstChild.InnerText;
            }
            return aException.Message;
        }
    }
}
