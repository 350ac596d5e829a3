/*
 * Posts form-encoded requests to web service methods over HTTP and turns the replies into strings,
 * XML-deserialized objects or DataSets. InvokeWebMethod and
 * getGenericDataSetDirectFromWebServices_PreLogonOnly each build a request body and hand it to
 * PostRequestToWebservice. That method adds the credentials and an Authorization header taken from
 * AuthServerProxy, then returns the raw response stream. A token must therefore be present on
 * AuthServerProxy.Instance before any call.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Data;
using System.Xml.XPath;
using System.Web;
using AuthServer.Proxy;

namespace Velneto.LandeTor.Lib
{
    public class HTTPPOST_PreLogin
    {
        
        
        private void preloginWorker_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        public object InvokeWebMethod(string aUrl, NetworkCredential aCredential,
                      string WebMethodName, string PostCommand, Type typeToRecieve)
        {
            string myURL = aUrl + "/" + WebMethodName;
            Stream webResponseData = PostRequestToWebservice(aCredential, aUrl, WebMethodName, PostCommand);

            // A null type or string returns the body as text. Any other type is deserialized from
            // XML with the service's default namespace, so the root element must match both that
            // type and that namespace.
            if (typeToRecieve == null || typeToRecieve == typeof(string))
            {
                using (StreamReader reader = new StreamReader(webResponseData))
                {
                    return reader.ReadToEnd();
                }
            }
            else
            {
                XmlSerializer mySerializer = new XmlSerializer(typeToRecieve, "http://Velneto.LandeTor.WebServices/");
                object xmlResult = mySerializer.Deserialize(webResponseData);
                return xmlResult;
            }

        }

        public DataSet getGenericDataSetDirectFromWebServices_PreLogonOnly(string aUrl, NetworkCredential aCredential, string aDataSetName)
        {

            try
            {
                // Example: aDataSetName "countries" posts
                // sLookupDataSetName=COUNTRIES&dLastUpdated=1/1/1, with the name upper-cased and a
                // fixed early date.
                string postData = "sLookupDataSetName=" + aDataSetName.ToUpper() + "&dLastUpdated=" + "1/1/1";
                string webMethodName = aUrl + "/getLookupTable";
                DataSet myReceivedDataSet = new DataSet(aDataSetName);

                Stream webResponseData = PostRequestToWebservice(aCredential, aUrl, "getLookupTable", postData);
                    string postResponse;
                    using (StreamReader reader = new StreamReader(webResponseData))
                    {
                        postResponse = reader.ReadToEnd();
                    }

                    // The DataSet keeps aDataSetName as passed, not upper-cased, and takes its
                    // tables from the XML reply.
                    myReceivedDataSet.ReadXml(new StringReader(postResponse));

                return myReceivedDataSet;
            }
            catch (Exception)
            {
                throw;
            }

        }


        Stream PostRequestToWebservice(NetworkCredential aCredential, string webServiceURL, string webMethodName, string postCommand)
        {
            try
            {

                string postData = postCommand;
                string webMethodName2 = webServiceURL + "/" + webMethodName;

                HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(webMethodName2);


                webReq.Credentials = aCredential;
                webReq.ProtocolVersion = HttpVersion.Version11;
                webReq.Method = "POST";

                webReq.UserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; Trident/4.0; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729; .NET CLR 1.1.4322; InfoPath.1)";
                // The header value is the token type, a space and the access token, for example
                // "Bearer abc".
                webReq.Headers.Add("Authorization", AuthServerProxy.Instance.Token.TokenType + " " + AuthServerProxy.Instance.Token._AccessToken);

                // UrlPathEncode escapes spaces and non-ASCII characters but leaves & and = alone,
                // so the field separators in the body survive encoding.
                byte[] postBytes = Encoding.UTF8.GetBytes(HttpUtility.UrlPathEncode(postData));
                webReq.ContentType = "application/x-www-form-urlencoded";
                // ContentLength is the byte count after encoding, and it is set before the request
                // stream is opened.
                webReq.ContentLength = postBytes.Length;
                Stream requestStream = webReq.GetRequestStream();
                requestStream.Write(postBytes, 0, postBytes.Length);
                // The request stream is closed before GetResponse, so the body is complete when
                // the reply is requested.
                requestStream.Close();

                //send the request to the url for response
                HttpWebResponse webResponse = (HttpWebResponse)webReq.GetResponse();

                // The caller owns the returned stream. A non-success status makes GetResponse
                // throw a WebException instead of returning.
                return webResponse.GetResponseStream();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
