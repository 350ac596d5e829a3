/*
 * Runs an operation that a server-side schedule rule may refuse, and turns that refusal into a
 * dialog that can let the user go ahead through a second operation.
 * HandleValidationRulesInvokation runs the regular delegate. If it throws,
 * HandleValidationRulesException looks for the rule-violation exception type in the exception
 * text. GetRuleViolationDS then lifts the embedded XML rows into an OrderRules table, and the rows
 * become the dialog text, icon and buttons. ShowValidationRulesMessage reports whether the user
 * accepted, and only then is the override delegate invoked. The handler keeps no state between
 * calls, and exceptions that are not rule violations are rethrown as they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ServiceModel;
using System.Management;
using System.Xml;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.CompilerServices;
using System.IO.Ports;
using System.Resources;
using System.Data;
using Infragistics.Win.UltraWinTree;
using System.Drawing.Printing;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore;
using WebReference = Velneto.LandeTor.Datastore.WebReference;



namespace Velneto.LandeTor.UI.ValidationRulesHandle
{
    /// <summary>
    /// Outcome of one handled call: HadValidationRule is set when the exception carried rule
    /// violations, and HandledValidationRule when the regular call succeeded or the user accepted
    /// the dialog.
    /// </summary>
    public struct ValidationRuleHandlerResponse
    {
    
        public bool HadValidationRule { get; set; }
        public bool HandledValidationRule { get; set; }
        public ValidationRuleHandlerResposeMessageBox MesasageBoxRepose { get; set; }
       
    }

    /// <summary>
    /// Everything ShowValidationRulesMessage needs; MaxSevirity is the highest rule severity found
    /// and decides whether an OK press counts as acceptance.
    /// </summary>
    public struct ValidationRuleHandlerResposeMessageBox
    {
       public int MaxSevirity { get; set; }
       public MessageBoxButtons msgButtons { get; set; }
       public global::Utils.MessageBoxExLib.MessageBoxExIcon msgIcon { get; set; }
       public String msgBoxData { get; set; }
    }

    public class ValidationRulesHandler
    {

   

        public ValidationRulesHandler()
        {

           
        }

      
        /// <summary>
        /// Works only on the text of the exception: the rule rows travel as XML inside the
        /// exception message, so ToString, which also includes the inner exception's text, is the
        /// source that gets parsed.
        /// </summary>
        public ValidationRuleHandlerResponse HandleValidationRulesException(Exception exPossibleRulesException, Boolean AllowWarningsToProcedureOnValidationRules)
        {
            ValidationRuleHandlerResponse r;
            r = new ValidationRuleHandlerResponse();
            
            
            string exceptionDataStr = exPossibleRulesException.ToString();
            // Requiring an inner exception fits the caller: DynamicInvoke wraps whatever the
            // delegate throws in a TargetInvocationException, so the real server exception is the
            // inner one.
            if (exPossibleRulesException != null && exPossibleRulesException.InnerException != null &&
             exceptionDataStr.Contains("<ExceptionType>Velneto.LandeTor.DB.Messaging.ViolationOfSiteBasedScheduleRuleException</ExceptionType>"))
            {

                r.HadValidationRule = true;


                WebReference.OrderRules rulesDS  = GetRuleViolationDS(exceptionDataStr);

                

                StringBuilder msg = new StringBuilder();
                String infoData = "";
                String warningData = "";
                String errrorData = "";
                int severityHightStatus = 0;

                // Sorts each message into the text for its severity and tracks the highest
                // severity. For example, rows with severities 0, 1, 1 give one info line, two
                // warning lines and a highest severity of 1. If the table is empty, the text stays
                // empty and the highest severity stays 0.
                for (int i = 0; i < rulesDS.ORDER_RULES.Count; i++)
                {
                    string currMsg = rulesDS.ORDER_RULES[i].WARNING_MSG + "\n";
                    int currSev = (int)rulesDS.ORDER_RULES[i].WARNING_SEVERITY;

                    if (currSev > severityHightStatus)
                    {
                        severityHightStatus = currSev;
                    }

                    // Severities other than 0, 1 and 2 add no text, but they can still raise
                    // severityHightStatus and so reach the default case below.
                    switch (currSev)
                    {
                        case 0:
                            infoData = infoData + currMsg;
                            break;
                        case 1:
                            warningData = warningData + currMsg;
                            break;
                        case 2:
                            errrorData = errrorData + currMsg;
                            break;

                    }
                }

                // Sections are appended most severe first, so errors head the dialog, then
                // warnings, then info, each under a translated heading.
                if (errrorData != "" )
                {
                    msg.Append(Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Error")  + ": \n" + errrorData + "\n");
                }

                if (warningData != "" )
                {
                    msg.Append(Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Warning") + ": \n" + warningData + "\n");
                }
                 
                if (infoData != "" )
                {
                    msg.Append(Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Info") + ": \n" + infoData + "\n"); 
                }






                global::Utils.MessageBoxExLib.MessageBoxExIcon msgBoxIcon;
                MessageBoxButtons msgBtns;



                // Only a highest severity of 1 with warnings allowed gets Yes/No and the extra
                // question. Every other case shows OK only, which ShowValidationRulesMessage
                // treats as acceptance just for severity 0.
                switch (severityHightStatus)
                {
                    case 0:
                        msgBoxIcon = global::Utils.MessageBoxExLib.MessageBoxExIcon.InformationShield;
                        msgBtns = MessageBoxButtons.OK;
                        break;
                        
                    case 1:
                        if (AllowWarningsToProcedureOnValidationRules)
                        {
                            msg.Append(Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Do you wish to continue?"));
                            msgBtns = MessageBoxButtons.YesNo;
                        }
                        else
                        {
                            msgBtns = MessageBoxButtons.OK;
                        }

                        msgBoxIcon = global::Utils.MessageBoxExLib.MessageBoxExIcon.ExclamationTriangle;
                        break;

                    case 2:
                        msgBoxIcon = global::Utils.MessageBoxExLib.MessageBoxExIcon.Stop;
                        msgBtns = MessageBoxButtons.OK;
                        break;
                    
                    default:
                        msgBoxIcon = global::Utils.MessageBoxExLib.MessageBoxExIcon.ExclamationTriangle;
                        msgBtns =  MessageBoxButtons.OK;
                        break;
                }

               ValidationRuleHandlerResposeMessageBox msgBoxResponse = new ValidationRuleHandlerResposeMessageBox() 
                                                                                                  { msgBoxData = msg.ToString(),
                                                                                                    msgIcon = msgBoxIcon ,
                                                                                                    msgButtons = msgBtns, 
                                                                                                    MaxSevirity = severityHightStatus
                                                                                                  };
                r.MesasageBoxRepose = msgBoxResponse;
            }
            
            else
            {
                // Not a rule violation, so the message box data is left at its defaults and the
                // caller decides what to do with the exception.
                r.HadValidationRule = false;
                
            }

            return r;
        }

        /// <summary>
        /// Same as the three-argument overload, with warnings allowed to let the user continue.
        /// </summary>
        public ValidationRuleHandlerResponse HandleValidationRulesInvokation(Delegate regularInvokationDelegate, Delegate overrideInvokationDelegate)
        {
           return HandleValidationRulesInvokation(regularInvokationDelegate, overrideInvokationDelegate, true);

        }

        public ValidationRuleHandlerResponse HandleValidationRulesInvokation(Delegate regularInvokationDelegate, Delegate overrideInvokationDelegate, Boolean AllowWarningsToProcedureOnValidationRules)
        {

            try
            {
                // DynamicInvoke takes no arguments here, so both delegates must have parameterless
                // signatures.
                regularInvokationDelegate.DynamicInvoke();
                return new ValidationRuleHandlerResponse() { HadValidationRule = false, HandledValidationRule = true };

            }

            catch (Exception ex)
            {
                
                // Any exception from the regular delegate is checked, including ones with no link
                // to rules. Those return with HadValidationRule false and are rethrown below.
                ValidationRuleHandlerResponse resp = HandleValidationRulesException(ex, AllowWarningsToProcedureOnValidationRules);
                
                if (resp.HadValidationRule)
                {
                    DateTime startTime = DateTime.Now;

                    // The two timestamps bracket the dialog, so the logged time is how long the
                    // user took to answer.
                    resp.HandledValidationRule = ShowValidationRulesMessage(resp.MesasageBoxRepose);

                    DateTime endTime = DateTime.Now;

                    // The override delegate runs only after acceptance. If it throws, that
                    // exception leaves this method unhandled.
                    if (resp.HandledValidationRule)
                    {
                        r2Common.Logging.RISPerformanceLogManager.Log("Dialog - Validation Rules", startTime, endTime);
                        overrideInvokationDelegate.DynamicInvoke();
                    }
                }
                else
                {
                    // A bare throw keeps the original stack trace of the
                    // TargetInvocationException.
                    throw;
                }

                return resp;
            }
        }

        public Boolean ShowValidationRulesMessage(ValidationRuleHandlerResposeMessageBox messageBoxDataToShow)
        {
           DialogResult showResult = Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(messageBoxDataToShow.msgBoxData, Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Vue RIS"), messageBoxDataToShow.msgButtons, messageBoxDataToShow.msgIcon, false);



           // An info-only result (severity 0) always counts as accepted, whatever button closed
           // the dialog. For higher severities only a Yes answer does, and Yes is offered only for
           // warnings that are allowed to continue.
           if (messageBoxDataToShow.MaxSevirity == 0 || showResult == System.Windows.Forms.DialogResult.Yes)
           {
               return true;
           }
           else
           {
               return false;
           }
        }


   



        /// <summary>
        /// Cuts the XML from "&lt;ExceptionMessage&gt;&lt;DocumentElement&gt;" through the matching
        /// closing tags out of the exception text and loads each ORDER_RULES element into a new
        /// row. If the start marker is absent, the table comes back empty.
        /// </summary>
        WebReference.OrderRules GetRuleViolationDS(string violationMsg)
        {

            string ruleViolationDataFromException = violationMsg;
            WebReference.OrderRules rulesDS = new WebReference.OrderRules();
            int ViolatedRulesStartIdx = ruleViolationDataFromException.IndexOf("<ExceptionMessage><DocumentElement>");

            if (violationMsg != null && (ViolatedRulesStartIdx != -1))
            {

                ruleViolationDataFromException = ruleViolationDataFromException.Substring(ViolatedRulesStartIdx);
                // Removing everything after the end marker leaves exactly one well-formed
                // fragment, since the exception text can carry a stack trace or other text after
                // the XML.
                int ViolatedRulesEndIdx = ruleViolationDataFromException.IndexOf("</DocumentElement></ExceptionMessage>");
                ruleViolationDataFromException = ruleViolationDataFromException.Remove(ViolatedRulesEndIdx + "</DocumentElement></ExceptionMessage>".Length);

                System.Xml.XmlDocument XMLDoc = new System.Xml.XmlDocument();
                // With no resolver, no external DTDs or entities referenced by the exception text
                // are fetched while loading.
                XMLDoc.XmlResolver = null;
                XMLDoc.LoadXml(ruleViolationDataFromException);

                // The path is relative to the document node, so it matches ORDER_RULES elements
                // directly under ExceptionMessage/DocumentElement.
                XmlNodeList rulesNodes = XMLDoc.SelectNodes("ExceptionMessage/DocumentElement/ORDER_RULES");


                rulesDS.ORDER_RULES.BeginLoadData();



                // Each field is read from the child element of the same name and converted to the
                // column's type. The severity goes through Convert.ToDecimal, and the display code
                // later casts it to int.
                for (int i = 0; i < rulesNodes.Count; i++)
                {
                    //RULE_KEY	ACTIVE	SQL_EXP	WARNING_SEVERITY	WARNING_MSG	LAST_UPDATED

                    int RULE_KEY = Convert.ToInt32(rulesNodes[i]["RULE_KEY"].InnerText);
                    string ACTIVE = Convert.ToString(rulesNodes[i]["ACTIVE"].InnerText);
                    System.String SQL_EXP = Convert.ToString(rulesNodes[i]["SQL_EXP"].InnerText);
                    Decimal WARNING_SEVERITY = Convert.ToDecimal(rulesNodes[i]["WARNING_SEVERITY"].InnerText);
                    string WARNING_MSG = Convert.ToString(rulesNodes[i]["WARNING_MSG"].InnerText);
                    DateTime LAST_UPDATED = Convert.ToDateTime(rulesNodes[i]["LAST_UPDATED"].InnerText);

                    DataRow row = rulesDS.ORDER_RULES.NewRow();
                    row["RULE_KEY"] = RULE_KEY;
                    row["ACTIVE"] = ACTIVE;
                    row["SQL_EXP"] = SQL_EXP;
                    row["WARNING_SEVERITY"] = WARNING_SEVERITY;
                    row["WARNING_MSG"] = WARNING_MSG;
                    row["LAST_UPDATED"] = LAST_UPDATED;

                    rulesDS.ORDER_RULES.Rows.Add(row);
                }

            }
            // The rows are added without AcceptChanges, and callers only read them by index.
            return rulesDS;
        }


    }
}
