/*
 * Opens a chat with the given participants and shows it expanded, either by reusing a matching
 * chat or by building a new chat controller. Without a context, the chat id comes from the first
 * participant's key and the current user's key, and an existing chat with that id is just
 * expanded. With a context, the user first decides what to do if a chat for the study's site
 * worklist already exists. Otherwise the worklist's code keys are fetched over OData, the start is
 * posted to the IM server, and the new chat is put first in the container, expanded, and announced
 * to the participants. Any exception is logged and swallowed.
 */
using System;
using System.Collections.Generic;
using Simple.OData.Client;
using System.Linq;
using System.Net.Http;
using System.Net;
using InstantMessageServices.Common.Enums;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.Lib.LogWriter;
using Microsoft.Win32;
using InstantMessageServices.Models;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Lib.util;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging {
    partial class RISChatController : IDisposable
    {
        /// <summary>
        /// Declared async void, so callers cannot await it or see its failures; the catch below
        /// logs them instead.
        /// </summary>
        internal async void StartNewChatAndExpand(long ownerPersonKey,
                                          List<ChatUser> ParticipantsList,
                                          DataWindowViewers.RISContext chatContext)
        {
            var imLogger = LogManager.GetCachedLogger(IMLoggers.IM2.DisplayName());
            imLogger.Debug("StartNewChatAndExpand start");
            try
            {
                decimal? PpsCodeKey = null;
                decimal? SpsCodeKey = null;
                if (null == chatContext)
                {
                    imLogger.Debug("the chat is 1on1 and without context - we need to give it particular chatID");
                    // Only the first participant is used, so a context-free chat pairs exactly one
                    // other user with the current user; an empty list throws here and is logged by
                    // the catch.
                    var id = TwoKeysToChatId(ParticipantsList[0].UserKey,
                                                   m_CurrentUserPersonKey);
                    SingleChatController chatController = null;
                    if (m_ChatContainerController != null)
                    {
                        chatController = m_ChatContainerController.ChatsList
                            .FirstOrDefault(it => it.m_ChatInstanceId == id);
                    }
                    if (chatController != null)
                    {
                        imLogger.Debug("This chat already exist in the chats list - just expand it");
                        // Allows earlier messages to be shown before the existing chat is
                        // expanded.
                        SetConversationControllCanShowPreviousMessages(chatController, true);
                        chatController.Expanded = true;
                        imLogger.Debug("StartNewChatAndExpand end");
                        return;
                    }
                }
                else
                {
                    // The returned string picks the branch: "UseTheExpandedExistingChat" reuses
                    // the focused chat, "Cancel" stops, and any other value goes on to create a
                    // new chat.
                    var msg = chatForThisStudyAlreadyExistsAndUserDecisionIfDoes(chatContext.SiteWorklistKey);
                    if (msg.Equals("UseTheExpandedExistingChat"))
                    {
                        imLogger.Debug("Chat for this study with site WL key:" + chatContext.SiteWorklistKey
                            + " already exists and the user decided to use the existing one. So do nothing");
                        // Starts with every participant key, then drops those already present, so
                        // only newcomers and the current user are announced.
                        var usersLoginsToStartChatWith = ParticipantsList.Select(c => c.UserKey).ToList();
                        foreach (var participant in ParticipantsList)
                        {
                            if (participant.UserKey == m_CurrentUserPersonKey)
                            {
                                continue;
                            }
                            // Matching is by full name against the focused chat's contacts.
                            // Example: with participants A, B and current user C, if B is already
                            // in the chat, a message names B and the list becomes A, C.
                            if (m_FocusedChatController.m_DicOfColorsAndContacts.Any(x => x.Key.FullName.Equals(participant.FullName)))
                            {
                                showMsgBoxCSInRISChatForm(string.Format(GUIIntercept.ApplyTranslation(THIS_PERSON_IS_ALREADY_PARTICIPATE_THE_CHAT), participant.FullName));
                                usersLoginsToStartChatWith.Remove(participant.UserKey);
                            }
                        }
                        // Not awaited, so the method returns before the notification completes.
                        notifyThatUsersWasAddedToChatAsync(usersLoginsToStartChatWith);
                        imLogger.Debug("StartNewChatAndExpand end");
                        return;
                    }
                    else if (msg.Equals("Cancel"))
                    {
                        return;
                    }
                    // First() throws on an empty result, which the catch logs; the null check
                    // below only covers a null entity.
                    var siteWLInfo = (await m_IMController.OdataClient.For<SiteWorklist>()
                        .Filter(x => x.SiteWorklistKey == chatContext.SiteWorklistKey)
                        .Top(1)
                        .FindEntriesAsync()).ToList().First();
                    if (null != siteWLInfo)
                    {
                        PpsCodeKey = siteWLInfo.PpsCodeKey; ;
                        SpsCodeKey = siteWLInfo.SpsCodeKey;
                    }
                }

                var ownerFullName = PersonKeyToFullName(ownerPersonKey);
                // A context chat starts with no participants; they join through the notification
                // sent after the chat is added.
                List<ChatUser> startingPersonsWithoutOwner = chatContext == null
                    ? ParticipantsList
                    : new List<ChatUser>();
                // The "O" chat type here matches the ChatType on the start message posted below.
                var newChatController = new SingleChatController(m_ConversationBoxController,
                    null,
                    ownerFullName,
                    chatContext,
                    string.Empty,
                    ownerPersonKey,
                    startingPersonsWithoutOwner,
                    "O",
                    PpsCodeKey,
                    SpsCodeKey);

                imLogger.Debug("Chat controller was created");
                if (chatContext != null) //if there is context - update DB that chat was started
                {
                    imLogger.Debug("It is a new context aware chat. Update db that chat was started by status message");
                    // The content lists participant keys separated by commas; for a first
                    // participant 42 and current user 7 it is "42,7", and for an empty list it is
                    // just "7".
                    var content = string.Empty;
                    if (ParticipantsList != null && ParticipantsList.Count > 0)
                    {
                        content = ParticipantsList[0].UserKey.ToString() + ",";
                    }
                    content = content + m_CurrentUserPersonKey;
                    InstantMessageHeader imhModel = null;
                    imhModel = new InstantMessageHeader
                    {
                        //header key is corresponding to chat instance id
                        ChatInstanceId = newChatController.m_ChatInstanceId,
                        SiteWorklistKey = newChatController.m_SiteWLKey,
                        CreatedByPersonKey = m_CurrentUserPersonKey,
                    };
                    // ImType "S" marks this as a status message recording the chat start, not user
                    // text.
                    var imModel = new InstantMessage
                    {
                        ChatInstanceId = newChatController.m_ChatInstanceId,
                        SenderPersonKey = m_CurrentUserPersonKey,
                        SentFromMachineName = m_MachineName,
                        Content = content,
                        ChatType = "O",
                        ImType = "S",
                        SentDate = DateTime.Now,
                        InstantMsgRecipients = null,
                        InstantMessageHeader = imhModel
                    };
                    var responseMsg = await m_IMController.WriteClient.PostAsJsonAsync(CallPostFunction + "StartNewContextedChat", imModel);
                    // A failed call is only logged; the chat is still added and expanded locally.
                    if (responseMsg.StatusCode != HttpStatusCode.OK)
                    {
                        var errorText = (await responseMsg.Content.ReadAsStringAsync()).ToString();
                        imLogger.Error($"StartNewContextedChat method. Server call StartNewContextedChat failed. Error code: {responseMsg.StatusCode}.Person key {m_CurrentUserPersonKey}. Error Text: {errorText}.");
                    }
                    imLogger.Debug($"StartNewContextedChat call was sent to IM server");
                }

                imLogger.Debug("Add the new chat to the chats list as first, and expand it");
                //chat (for the first time) add to list
                m_ChatContainerController.Add(newChatController, true);
                newChatController.Expanded = true;
                if (chatContext != null)
                {
                    // Sends every participant key, unlike the reuse path, which filters out people
                    // already in the chat.
                    notifyThatUsersWasAddedToChatAsync(ParticipantsList.Select(c => c.UserKey).ToList());
                }
            }
            catch (Exception e)
            {
                // Errors are logged with the full exception text and not rethrown, so the
                // end-of-method debug line still runs.
                imLogger.Error($"StartNewChatAndExpand failed: {e.ToString()}");
            }
            imLogger.Debug("StartNewChatAndExpand end");
        }
    }
}
