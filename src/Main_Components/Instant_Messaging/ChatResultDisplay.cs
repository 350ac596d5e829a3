using System;
using System.Collections.Generic;
using InstantMessageServices.Models;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using System.Linq;
using System.Threading.Tasks;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    /// <summary>
    /// One row of a chat-history search result. Two rows count as equal when they have the same
    /// ChatId, so duplicates of a chat collapse in hashed collections.
    /// </summary>
    public class ChatResultDisplay
    {
        public string ChatId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Participants { get; set; }
        public string Subject { get; set; }
        public string Study { get; set; }

        /// <summary>
        /// Completes when every value is set; for a chat the user has left, that is after the
        /// leave message has been read from the server.
        /// </summary>
        public readonly Task Initialized;

        /// <summary>
        /// The message's SentDate is passed as the end date and its Content as the comma-separated
        /// participant keys. The subject is the worklist patient's name, or else the header title,
        /// or else empty.
        /// </summary>
        public ChatResultDisplay(InstantMessage im)
        {
            if(im.InstantMessageHeader != null && im.InstantMessageHeader.SiteWorklist != null && im.InstantMessageHeader.SiteWorklist.Person != null)
            {
                Initialized = initializeChatResult(im.ChatInstanceId, im.ChatType, null,im.SentDate, im.Content, im.InstantMessageHeader.SiteWorklist, im.InstantMessageHeader.SiteWorklist.Person.FirstName + " " + im.InstantMessageHeader.SiteWorklist.Person.LastName);
            }
            else
            {
                if (im.InstantMessageHeader != null && im.InstantMessageHeader.Title != null)
                {
                    Initialized = initializeChatResult(im.ChatInstanceId, im.ChatType, null, im.SentDate, im.Content, null, im.InstantMessageHeader.Title);
                }
                else
                {
                    Initialized = initializeChatResult(im.ChatInstanceId, im.ChatType, null, im.SentDate, im.Content, null, string.Empty);
                }
            }
        }

        //The MXDataAPI client managed odata does not supprt nested native odata querries such as this one (https://www.odata.org/documentation/odata-version-2-0/uri-conventions/#navigationproperty).
        //Because we do not get any data for EndDate, Participants and Subject if a StartDate is provided. The user must click on each chat session to see this information.
        //At the same time, when a EndDate is provided, we get data for Participants and Subject but not for StartDate.
        //In addition, we get no data specifying "(StartDate is not null OR EndDate is not null)". To avoid multiple queries for each result and because it makes no sense to let
        //a user decide of a precise StartDate when the conversation is still ongoing, we give the priority to EndDate.
        private async Task initializeChatResult(string chatId, string chatType, DateTime? startDate, DateTime? endDate, string participants, SiteWorklist siteWorklist, string subjectAsPatientOrGroupName)
        {
            ChatId = chatId;
            if (startDate.HasValue)
            {
                StartDate = startDate.Value;
            }
            if (endDate.HasValue)
            {
                EndDate = endDate.Value;
            }

            bool isPartOfTheChat = false;
            // Participants are person keys separated by commas. Blank entries are skipped, so
            // "12,,34," gives two names. Every other entry must parse as Int64.
            string[] ArrOfPersonKeys = participants.Split(',');
            string participantsNames = string.Empty;
            foreach (string personKey in ArrOfPersonKeys)
            {
                if (!string.IsNullOrWhiteSpace(personKey))
                {
                    if (!string.IsNullOrWhiteSpace(participantsNames))
                    {
                        participantsNames += ", ";
                    }
                    // Membership is decided only from this key list, and it decides whether the
                    // leave-audit message is fetched.
                    if (Convert.ToInt64(personKey) == RISChatController.Instance.m_CurrentUserPersonKey)
                    {
                        isPartOfTheChat = true;
                    }
                    participantsNames += RISChatController.Instance.PersonKeyToFullName(Convert.ToInt64(personKey));
                }
            }

            /* If the user is not part of the chat anymore, the Participants will only display him. To let the user see who was participating
             * once he left the chat, we need to go back to the last audit message containing the participants first name and last name but also the endDate.
             * This information is always saved before a user leaves a chat (see saveLeaveAudit() method in InstantMessagingController). */
            if (isPartOfTheChat==false)
            {
                IEnumerable<InstantMessage> lastInformationMsgOfLeavingChat = await InstantMessagingController.Instance.OdataClient.For<InstantMessage>()
                    .Function("GetLastInformationMsgOfLeavingChatInstanceId")
                    .Set(new { chatId = chatId, personKey = RISChatController.Instance.m_CurrentUserPersonKey })
                    .Expand(x => x.InstantMsgRecipients)
                    .FindEntriesAsync();

                // Only the first returned message is used, so its SentDate becomes the end date
                // and its recipients become the participant list.
                if (lastInformationMsgOfLeavingChat.Count() > 0){
                    InstantMessage imOfLeavingChat = lastInformationMsgOfLeavingChat.First();
                    EndDate = imOfLeavingChat.SentDate.Value;

                    // The list built from the current keys is thrown away, because after leaving
                    // it would only hold the current user.
                    participantsNames = string.Empty;
                    if (imOfLeavingChat.InstantMsgRecipients != null)
                    {
                        foreach (InstantMessageRecipient recipient in imOfLeavingChat.InstantMsgRecipients)
                        {
                            if (!string.IsNullOrWhiteSpace(participantsNames))
                            {
                                participantsNames += ", ";
                            }
                            if (recipient.RecipientPersonKey != RISChatController.Instance.m_CurrentUserPersonKey) //avoid redundancy since the current user is automatically added at the end of the string. 
                            {
                                participantsNames += RISChatController.Instance.PersonKeyToFullName(Convert.ToInt64(recipient.RecipientPersonKey));
                            }
                        }
                    }

                    /* Refresh the group chat Subject, in case it was changed before the user left the group chat. Since for single chat, the 
                     * name of the patient is part of the patient worklist, if a new patient name is set, the Subject will be refreshed as well. 
                     * Otherwse for group chat, we will look before closing tags '}' and open tags '{' bracket. If the user never changed the group name, 
                     * its new name will just be an empty string. */

                    if (chatType == "G" && siteWorklist == null) { 
                        // When Content has no "{", LastIndexOf gives -1, so startPos becomes 0.
                        // For "x {Team} y", startPos is 3 and the first "}" is at 7, so length is
                        // 4 and the title is "Team".
                        int startPos = imOfLeavingChat.Content.LastIndexOf("{") + "{".Length;
                        int length = imOfLeavingChat.Content.IndexOf("}") - startPos;
                        // A zero or negative length, such as "{}" or a "}" before the last "{",
                        // clears the subject instead of keeping the earlier one.
                        if ((startPos < 0) || (length < 1))
                        {
                            subjectAsPatientOrGroupName = string.Empty;
                        }
                        else {
                            string updatedTitle = imOfLeavingChat.Content.Substring(startPos, length);
                            // A title that is only whitespace keeps the subject that was passed
                            // in.
                            if (!string.IsNullOrWhiteSpace(updatedTitle))
                            {
                                subjectAsPatientOrGroupName = updatedTitle;
                            }
                        }
                    }
                }
            }

            Participants = participantsNames;

            if (siteWorklist != null)
            {
                decimal? ppsCode = siteWorklist.PpsCodeKey;
                decimal? spsCode = siteWorklist.SpsCodeKey;
                // The PPS code wins over the SPS code. If both are null the key stays 0 and the
                // lookup runs with 0.
                decimal codeKey = new decimal();
                if (ppsCode != null)
                {
                    codeKey = (decimal)ppsCode;
                }
                else if (spsCode != null)
                {
                    codeKey = (decimal)spsCode;
                }

                SPSCodes dsSPSCodes = new SPSCodes();
                // The new instance only supplies DataSetName. The shared lookup table returned by
                // the datastore replaces it.
                dsSPSCodes = (SPSCodes)RISDataStore.getInstance().getLookupTable(dsSPSCodes.DataSetName);
                SPSCodes.SPS_CODERow spsRow = dsSPSCodes.SPS_CODE.FindBySPS_CODE_KEY(codeKey);
                // With no matching code row, Study is left unset.
                if(spsRow != null)
                {
                    Study = spsRow.DESCRIPTION;
                }
            }
            // The subject is assigned last so that a group title recovered from the leave message
            // is the one shown.
            Subject = subjectAsPatientOrGroupName;
        }

        /// <summary>
        /// Gives the same comma-joined names as the first loop in initializeChatResult, without the
        /// membership check.
        /// </summary>
        private string convertParticipantsToNames(string participants)
        {
            string[] ArrOfPersonKeys = participants.Split(',');
            string participantsNames = string.Empty;
            foreach (string personKey in ArrOfPersonKeys)
            {
                if (!string.IsNullOrWhiteSpace(personKey))
                {
                    if (!string.IsNullOrWhiteSpace(participantsNames))
                    {
                        participantsNames += ", ";
                    }
                    participantsNames += RISChatController.Instance.PersonKeyToFullName(Convert.ToInt64(personKey));
                }
            }
            return participantsNames;
        }

        public override bool Equals(object obj)
        {
            ChatResultDisplay crd = obj as ChatResultDisplay;
            if (crd != null)
                return this.ChatId.Equals(crd.ChatId);
            else
                return base.Equals(obj);
        }

        /// <summary>
        /// Uses the ChatId hash so that it agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return ChatId.GetHashCode();
        }
    }
}
