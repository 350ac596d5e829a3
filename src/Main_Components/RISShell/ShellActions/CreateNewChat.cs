/*
 * Starts an instant-messaging chat about the study selected in the shell. The parameterless
 * DoAction needs a current context, messaging turned on in the GUI configuration and an Authorized
 * level for "UI.InstantMessaging.Available", then passes the context to the single-context
 * overload. That overload, like the one taking participants, runs the private helper inside a try
 * block that logs any failure. The helper checks the selection, loads the chat window, stops if
 * messaging is not connected, picks the context to use and hands it to RISChatController with the
 * current user's key. The list and bool overloads throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging;
using Velneto.LandeTor.UI.Views;
using InstantMessageServices.Common.Enums;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.Lib.util;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    class CreateNewChat : IShellAction
    {
        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="aArgs">Dictionary of Strings.</param>
        public void Initialize(Dictionary<string, string> aArgs)
        {
        }

        /// <summary>
        /// doAction
        /// </summary>
        public void DoAction(List<RISContext> contexts)
        {
            // Callers must use the parameterless or single-context overloads.
            throw new NotSupportedException();
        }

        /// <summary>
        /// doAction.
        /// </summary>
        public void DoAction()
        {
            // With no selected study the user is told and the messaging checks below never run.
            if (RISShellView.getInstance().CurrentContext == null)
            {
                Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(RISShellView.getInstance(), GUIIntercept.ApplyTranslation("Please select a study for the chat"));
                return;
            }
            // Returns without any message when messaging is off or the user's level is anything
            // but Authorized.
            if (!Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().InstantMessagingAvailable || AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") != AuthLevelEnum.Authorized)
                return;
            DoAction(RISShellView.getInstance().CurrentContext);
        }
        /// <summary>
        /// doAction.
        /// </summary>
        public void DoAction(bool bDoGetData)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// doAction.
        /// </summary>
        /// <param name="context">RISContext.</param>
        public void DoAction(RISContext context, List<ChatUser> participantsList)
        {
            // Exceptions are logged to the RIS messaging logger and not rethrown, so a failure
            // never reaches the shell.
            try
            {
                startChatWithTheRelevantContext(context, participantsList);
            }
            catch (Exception e)
            {
                LogManager.GetCachedLogger(IMLoggers.RIS.DisplayName()).Error(String.Format("DoAction of CreateNewChat failed: {0}", e.ToString()));
            }
        }

        /// <summary>
        /// doAction.
        /// </summary>
        /// <param name="context">RISContext.</param>
        public void DoAction(RISContext context)
        {
            try
            {
                startChatWithTheRelevantContext(context);
            }
            catch (Exception e)
            {
                LogManager.GetCachedLogger(IMLoggers.RIS.DisplayName()).Error(String.Format("DoAction of CreateNewChat failed: {0}", e.ToString()));
            }
        }


        /// <summary>
        /// When participantsList is left null, the chat starts with an empty participant list.
        /// </summary>
        private void startChatWithTheRelevantContext(RISContext context, List<ChatUser> participantsList = null)
        {
            try
            {
                if (context == null)
                {
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(GUIIntercept.ApplyTranslation("No context has been chosen"));
                    return;
                }

                // A multi-row selection blocks the chat only when the active MDI child is a
                // worklist form.
                if (RISShellView.getInstance().ActiveMdiChild is BaseWorkListForm && RISShellView.getInstance().CurrentContexts.Count > 1)
                {
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Can not open chat with several studies"));
                    return;
                }

                // The window is loaded before the connection check, so it is loaded even when the
                // method then returns because messaging is not connected.
                RISChatController.Instance.LoadChatWindow();
                if (!InstantMessagingController.m_IMIsConnected)
                {
                    LogManager.GetCachedLogger(IMLoggers.RIS.DisplayName()).Debug("startChatWithTheRelevantContext return because the chat is not connected to server");
                    return;
                }

                List<ChatUser> segretParticipantsFromDB = new List<ChatUser>();

                if (participantsList != null)
                {
                    segretParticipantsFromDB = participantsList;
                }

                // This new instance is replaced on both branches below.
                RISContext relevantContext = new RISContext();
                //RIS Context from submit form window and not from WL 
                if (RISShellView.getInstance().ActiveMdiChild is ContextAwareForm)
                {
                    // A ContextAwareForm's own context takes priority over the context parameter.
                    relevantContext = ((DataWindowViewers.ContextAwareForm)RISShellView.getInstance().ActiveMdiChild).CurrentContext;
                }
                else
                    relevantContext = context;

                // Example: a patient level of 3 against a user view level of 2 is rejected; equal
                // levels pass.
                if (relevantContext.PatientPermissionLevel > RISChatController.Instance.m_UserPermissionLevelView)
                {

                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Patients with increased security levels may not be the subject of chat messages"));
                    return;
                }

                long userKeyOpenedTheChat = (long)Velneto.LandeTor.r2Common.Utils.UserContext.getInstance().userPersonKey;
                RISChatController.Instance.StartNewChatAndExpand(userKeyOpenedTheChat, segretParticipantsFromDB, relevantContext);
            }
            catch (Exception e)
            {
                LogManager.GetCachedLogger(IMLoggers.RIS.DisplayName()).Error(String.Format("startChatWithThwRelevantContext of CreateNewChat failed: {0}", e.ToString()));
            }
            finally
            {
                // The finally block runs after each early return and after a caught exception, so
                // the passed context is always added to the file menu history, even when no chat
                // opens.
                RISShellView.AddToFileMenuHistory(new List<RISContext>() { context });
            }
            
        }
    }
}
