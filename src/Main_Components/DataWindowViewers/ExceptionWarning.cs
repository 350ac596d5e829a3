using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.ComponentModel;
using System.Reflection;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Wraps a scheduling-service fault. WarningMessage is always set after construction: either
    /// the translated message with its arguments, or the raw fault text when it cannot be parsed.
    /// </summary>
    public  class ExceptionWarning
    {
        public string WarningMessage { get; set; }
        public string LastException { get; set; }
        public bool HasWarningPayload { get; set; }

        public Dictionary<String, KeyValuePair<String, Object>> Arguments = new Dictionary<String, KeyValuePair<String, Object>>();

        public ExceptionWarning(Exception toParse)
        {
            ParseRisWebServiceException(toParse.ToString());
        }

        /// <summary>
        /// Generic class extender to convert from the encoded string to a datatype
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="o"></param>
        /// <returns></returns>
        public static T CastToType<T>(object o)
        {
            Type t = typeof(T);
            try
            {
                // A direct unboxing cast only works when o already has type T. A string holding a
                // number goes through the type converter instead.
                return (T)o;
            }
            catch (Exception )
            {
                // The invariant-culture conversion keeps numbers and dates from the server
                // readable regardless of the client locale.
                return (T)TypeDescriptor.GetConverter(t).ConvertFromInvariantString(o.ToString());
            }
        }

        /// <summary>
        /// Given a string and data type, call the casting method using reflection to encode object
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="dataValue"></param>
        /// <returns></returns>
        public object DoCast(String dataType, String dataValue)
        {
            Object toRet = null;
            Type targetType = Type.GetType(dataType);
            // Looked up by name, so renaming CastToType breaks every typed argument.
            MethodInfo target = this.GetType().GetMethod("CastToType").MakeGenericMethod(new Type[] {targetType});

            try
            {
                toRet = target.Invoke(null, new object[] { dataValue });
            }
            catch
            {
                // If conversion fails, the raw string is kept, so callers casting Value to a
                // specific type must expect a string too.
                toRet = dataValue;
            }
            return toRet;
        }

        /// <summary>
        /// Parse a webservice exception to determine if it has a CDATA section appended to it, which
        /// may hold embedded xml.
        /// </summary>
        /// <param name="inp"></param>
        /// <returns></returns>
        private bool ParseRisWebServiceException(String inp)
        {
            Boolean toRet = false;

            // Parse webserver exception, extract message if no xml. If xml, pass to xml parser
            String cdataStartIndicator = "<ExceptionMessage>";
            String cdataEndIndicator = "</ExceptionMessage>";
            StringBuilder arguments = new StringBuilder();
            String embeddedXml = String.Empty;

            try
            {
                // Extract the contents of the exception detail
                inp = "<ExceptionDetail>" + inp.Split(new String[] { "<ExceptionDetail>" }, StringSplitOptions.None)[1];
                // Cuts after the first closing tag. For example,
                // "x<ExceptionDetail>a</ExceptionDetail>y" becomes
                // "<ExceptionDetail>a</ExceptionDetail>".
                inp = inp.Substring(0, inp.IndexOf("</ExceptionDetail>")) + "</ExceptionDetail>";

                // Find the content of the ExceptionMessage tag
                int idx = inp.IndexOf(cdataStartIndicator) + cdataStartIndicator.Length;
                embeddedXml = inp.Substring(idx, inp.IndexOf(cdataEndIndicator) - idx);

                // Determine if the message contains xml
                if (ParseInternalXml(embeddedXml))
                {
                    // Append message text
                    arguments.Append(WarningMessage);
                    
                    // Append arguments if present.
                    if (Arguments.Count != 0)
                    {
                        arguments.Append(Environment.NewLine + "(");
                    }
                    foreach (String key in Arguments.Keys)
                    {
                        arguments.Append(String.Format("{0}:{1}, ", key, Arguments[key].Value));
                    }
                    
                    // Cut off the last comma, close parens if arguments.
                    if (Arguments.Count != 0)
                    {
                        // Drops the trailing ", " left by the loop. Message "M" with arguments a=5
                        // and b=x gives "M", a newline, then "(a:5, b:x)".
                        WarningMessage = arguments.ToString().Substring(0, arguments.ToString().Length - 2) + ")";
                    }
                    else
                    {
                        WarningMessage = arguments.ToString();
                    }
                }
                else  // Not XML data, just cast the exception message directly out
                {
                    // On this path ParseInternalXml may already have set a translated
                    // WarningMessage and some Arguments before failing. The message is replaced by
                    // the raw text, but those Arguments stay.
                    WarningMessage = inp.Substring(idx, inp.IndexOf(cdataEndIndicator) - idx);
                }

                toRet = true;
            }
            catch (Exception )
            {
                // inp may already be cut down to the ExceptionDetail block when a later step
                // throws.
                WarningMessage = inp;
                toRet = false;
            }

            return toRet;
        }

        /// <summary>
        /// Parse an xml blob (either in exception warning details or attached by a method) to determine if it contains
        /// extra type information.
        /// </summary>
        /// <param name="inp"></param>
        /// <returns></returns>
        private Boolean ParseInternalXml(String inp)
        {
            XmlDocument doc = new XmlDocument();
            // Stops the loader from fetching external DTDs or entities named inside
            // server-supplied text.
            doc.XmlResolver = null;
            Boolean toRet = false;

            try
            {
                // Check for start CDATA header
                if (inp.StartsWith("<![CDATA["))
                    inp = inp.Substring(9, inp.Length - (9 + 3));

                // Load the xml blob.
                doc.LoadXml(inp);

                // Extract the xml.message contents and progress the string via translation
                WarningMessage = GUIIntercept.ApplyTranslation(doc.SelectSingleNode("retval/message").InnerText);

                foreach (XmlNode n in doc.SelectNodes("retval/argument"))
                {
                    // Key holds the declared type name and Value the converted object. Type names
                    // must be resolvable by Type.GetType, for example "System.Int32".
                    KeyValuePair<String, Object> args = new KeyValuePair<String, Object>(n.Attributes.GetNamedItem("type").InnerText,
                                                                                        DoCast(n.Attributes.GetNamedItem("type").InnerText, 
                                                                                        n.Attributes.GetNamedItem("value").InnerText));
                    // A repeated argument name throws, which makes the whole parse report no XML.
                    // Arguments added before that point stay in the dictionary.
                    this.Arguments.Add(n.Attributes.GetNamedItem("name").InnerText, args);
                }
                toRet = true;
                // Only set once the message and every argument have been read.
                HasWarningPayload = true;
            }
            catch (Exception ex)
            {
                LastException = ex.ToString();
            }

            return toRet;
        }

        /// <summary>
        /// Handles the status change warning prompt parsing of warnings for the status change handler for when one or more members of a web method call
        /// arrives too early.
        /// </summary>
        public String StatusChangeWarningPrompt(Boolean authorizedToResubmit)
        {
            String toRet = String.Empty;

            if (Arguments.ContainsKey("warningHandlerClass"))
            {
                String translationText = String.Empty;
                if (authorizedToResubmit)
                {
                    translationText = GUIIntercept.ApplyTranslation("Cannot arrive for more than {0} minutes from the present.\n\nWould you like to override and proceed with arrival?");
                }
                else
                {
                    translationText = GUIIntercept.ApplyTranslation("Cannot arrive for more than {0} minutes from the present.");
                }
                // The (int) unboxing needs statusChangeMinimumTime to have arrived typed as
                // System.Int32. A string value throws here, and nothing in this method catches it.
                toRet = String.Format(translationText, (int)Arguments["statusChangeMinimumTime"].Value).Replace("\n", Environment.NewLine);
            }
            else
            {
                toRet = GUIIntercept.ApplyTranslation("Cannot arrive for more than {0} minutes from the present.");
            }
            return toRet;
        }

        public String StatusChangeWarningNoPrompt()
        {
            String toRet = String.Empty;

            if (Arguments.ContainsKey("warningHandlerClass"))
            {
                // Requires a languageDetailsKey argument holding a string whenever
                // warningHandlerClass is present.
                toRet = GUIIntercept.ApplyTranslation((String)Arguments["languageDetailsKey"].Value);
                if (Arguments.ContainsKey("notArrivedList"))
                {
                    String addlString = (String)Arguments["notArrivedList"].Value;
                    if (!String.IsNullOrEmpty(addlString))
                    {
                        toRet += " " + addlString;
                    }
                }

            }
            return toRet;
        }

    }
}
