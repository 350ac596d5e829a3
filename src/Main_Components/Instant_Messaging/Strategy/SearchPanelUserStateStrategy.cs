/*
 * Keeps a chat button in step with the presence state of the person picked in a search text box,
 * and starts a chat with that person when the button is clicked. LoadParameters must run first,
 * because every other method reads the parameter dictionary. OnLoad lays out the button, shows the
 * state of the current selection and subscribes to the chat controller's UserStateChanged event.
 * PerformStrategy receives either the search box (selection changed) or the button (clicked) as
 * sender. The search path stores the resolved person key in m_ParticipantKeySearch, which the
 * click path and the state handler then read; ClearState and Dispose remove the subscription.
 */
using InstantMessageServices.Common;
using InstantMessageServices.Common.Enums;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Utils;
using System.Linq;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Strategy
{
    /// <summary>
    /// Both controls are looked up in m_Parameters by these exact keys, and each use is guarded by
    /// a ContainsKey check.
    /// </summary>
    [RequiredParameter("SEARCH_PANEL", typeof(TextBoxSearch))]
    [RequiredParameter("BTN_START_CHAT", typeof(System.Windows.Forms.Button))]
    public class SearchPanelUserStateStrategy : IStrategyOnLoadAndClearable
    {
        #region Private Fields

        /// <summary>
        /// Flag of whether the object is disposed or not
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Controls passed to the strategy as parameters.
        /// </summary>
        private Dictionary<string, Control> m_Parameters = null;
        private Dictionary<string, string> m_ActionParams = new Dictionary<string, string>();

        /// <summary>
        /// Instance of CreateNewChat of IM.
        /// </summary>
        private CreateNewChat m_CreateNewChatAction = null;
        /// <summary>
        /// Indexed by the integer value of a state, so index 0 is the icon shown for the
        /// unavailable state.
        /// </summary>
        private ImageList m_ImageListOfStates = ImageListStates.Instance.ImageList;

        /// <summary>
        /// Person key of the selected participant, with 0 meaning nothing is selected; the search
        /// path sets it, and the click path and state-change handler read it.
        /// </summary>
        private long m_ParticipantKeySearch = 0;

        /// <summary>
        /// Translated state text last written to the button; the state handler compares incoming
        /// state names against it.
        /// </summary>
        private string m_ParticipantStateStr = string.Empty;

        /// <summary>
        /// Cached form whose CurrentContext is handed to CreateNewChat; PerformStrategy fills it
        /// lazily and OnLoad refreshes it.
        /// </summary>
        private ContextAwareForm m_ParentForm = null;

        /// <summary>
        /// Taken once at construction, so subscribing and unsubscribing act on the same controller
        /// instance.
        /// </summary>
        private RISChatController m_IMInstance = RISChatController.Instance;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Identifier of the strategy
        /// </summary>
        public static string Identifier = "SearchPanelUserStateStrategy";

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Loads the parameters of the strategy
        /// </summary>
        /// <param name="parameters">dictonary with data</param>
        public void LoadParameters(Dictionary<string, Control> parameters)
        {
            // Stored as given; the other methods index it without a null check, so they depend on
            // this call having run.
            m_Parameters = parameters;
        }

        /// <summary>
        /// Find parent form.
        /// </summary>
        /// <param name="aCtr">aControl</param>
        /// <returns>ContextAwareForm</returns>
        private ContextAwareForm FindParent(Control aCtr)
        {
            // Walks up the Parent chain one control at a time and yields null when the top is
            // reached with no ContextAwareForm found.
            if (aCtr == null)
            {
                return null;
            }
            else if (aCtr is ContextAwareForm)
            {
                return (ContextAwareForm)aCtr;
            }
            else
            {
                return FindParent(aCtr.Parent);
            }
        }

        /// <summary>
        /// Resolves the search box selection to a person key and shows that person's state on the
        /// button, or clears the button when nothing resolves.
        /// </summary>
        private void performStrategyForTextSearchPanelAsSender(TextBoxSearch senderAsSearchPanel)
        {
            // With no selection, the key and the text are cleared; an empty text and a null image
            // make updateStrategyTextAndImage disable the button.
            if (senderAsSearchPanel.SelectedKeyResolved == null)
            {
                m_ParticipantKeySearch = 0;
                Image img           = null;
                m_ParticipantStateStr = string.Empty;
                updateStrategyTextAndImage(m_ParticipantStateStr, img);
                return;
            }
            // the textSearchPanel is of type by userkey(specialHandling=PERSON_KEY)
            else if (senderAsSearchPanel.SpecialKeyHandling != null && (senderAsSearchPanel.SpecialKeyHandling.Equals("PERSON_KEY")))
            {
                // Under PERSON_KEY handling, the selected key is already a person key.
                m_ParticipantKeySearch = Convert.ToInt64(senderAsSearchPanel.SelectedKeyResolved);
            }
            else if (senderAsSearchPanel.SpecialKeyHandling != null
                && senderAsSearchPanel.SpecialKeyHandling.Equals("SITE_LOOKUP_CODE"))
            {
                // A site lookup selection returns at once, leaving the stored key and the button
                // as they were.
                return;
            }
            else // the textSearchPanel is of type by resourcekey(not SpecialHanfling)
            {
                // A resource key is turned into a person key through the cached lookup table. If
                // no resource row matches, the selection is cleared as if nothing were selected.
                ApplicationUser AUDS = new ApplicationUser();
                // The new instance only supplies DataSetName; it is replaced by the cached lookup
                // table from the data store.
                AUDS = (ApplicationUser)RISDataStore.getInstance().getLookupTable(AUDS.DataSetName);
                // The selected key is parsed from its string form to decimal to match the
                // RESOURCE_ID key column.
                ApplicationUser.RESOURCE_IDRow resourceRow = (AUDS.RESOURCE_ID.FindByRESOURCE_ID_KEY(decimal.Parse(senderAsSearchPanel.SelectedKeyResolved.ToString())));
                if (resourceRow != null)
                {
                    // The resource row links to a PERSON row, whose key becomes the participant
                    // key.
                    ApplicationUser.PERSONRow personRow = (AUDS.PERSON.FindByPERSON_KEY(resourceRow.PERSON_KEY));
                    m_ParticipantKeySearch = (long)personRow.PERSON_KEY;
                }
                else
                {
                    // A resource key with no matching row clears the selection in the same way as
                    // an empty selection.
                    m_ParticipantKeySearch = 0;
                    m_ParticipantStateStr = string.Empty;
                    updateStrategyTextAndImage(m_ParticipantStateStr, null);
                    return;
                }
            }

            // Item1 is the state index, which serves both as the image index and as the State enum
            // value.
            var result = RISChatController.Instance.FindStateAndStatusByPersonKey(m_ParticipantKeySearch);
            int index = result.Item1;
            Image img_tmp = m_ImageListOfStates.Images[index];
            // Example: index 0 shows the translated UNAVAILABLE name; index 2 shows the translated
            // name of State value 2, with image 2 beside it.
            m_ParticipantStateStr = index==0? 
                GUIIntercept.ApplyTranslation(CommonVariables.State.UNAVAILABLE.ToString()) :
                GUIIntercept.ApplyTranslation(((CommonVariables.State)index).ToString());
            LogManager.GetCachedLogger(IMLoggers.SearchPanelStrategy.DisplayName()).Debug(string.Format("Update strategy. user:{0} with state:{1}", m_ParticipantKeySearch, m_ParticipantStateStr));
            updateStrategyTextAndImage(m_ParticipantStateStr, img_tmp);
        }

        /// <summary>
        /// Entry point called by the data window; the type of the sender selects the click path or
        /// the selection path, and any exception is logged rather than rethrown.
        /// </summary>
        public void PerformStrategy(Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow dw, Control sender)
        {
            try
            {
                LogManager.GetCachedLogger(IMLoggers.SearchPanelStrategy.DisplayName()).Debug("PerformStrategy start");
                // When instant messaging is off, or the current user's authorization level for it
                // is not 0, the call does nothing.
                if (!GUIConfiguration.getInstance().InstantMessagingAvailable ||
                        (int)AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") != 0)
                {
                    LogManager.GetCachedLogger(IMLoggers.SearchPanelStrategy.DisplayName()).Debug("PerformStrategy end");
                    return;
                }
                if (m_ParentForm == null)
                {
                    // The form is searched for once from the data window and then reused on later
                    // calls.
                    m_ParentForm = FindParent(dw);
                }

                //performing the strategy via button click of the IM green
                if (m_Parameters.Count > 0 && m_Parameters.ContainsKey("BTN_START_CHAT") && sender is System.Windows.Forms.Button && m_ParentForm != null && m_ParentForm != null && m_ParentForm.CurrentContext != null)
                {
                    // Click path: it needs the button parameter, a button sender and a parent form
                    // with a context; the text shown on the button decides whether a chat may
                    // start.
                    LogManager.GetCachedLogger(IMLoggers.SearchPanelStrategy.DisplayName()).Debug("The sender of the strategy is the strategy button");
                    //when no user is picked it is necessary to show the message box
                    if (((m_Parameters["BTN_START_CHAT"] as System.Windows.Forms.Button).Text).IsNullEmptyOrSpaces())
                    {
                        // The controller's thread-modal events are unregistered while the message
                        // box is open and registered again after it closes.
                        RISChatController.Instance.UnregisterToThreadModalEvents();
                        MessageBoxCS.Show(RISChatController.Instance.PLEASE_PICK_A_USER_ERROR_MSG, false);
                        RISChatController.Instance.RegisterToThreadModalEvents();
                        return;
                    }

                    // A button showing the AWAITING_RESPONSE state name gets the no-account
                    // message instead of a new chat.
                    if ((m_Parameters["BTN_START_CHAT"] as System.Windows.Forms.Button).Text.Equals(CommonVariables.State.AWAITING_RESPONSE.ToString()))
                    {
                        RISChatController.Instance.UnregisterToThreadModalEvents();
                        MessageBoxCS.Show(RISChatController.Instance.THIS_CONTACT_DOESNT_HAVE_RIS_ACCOUNT, false);
                        RISChatController.Instance.RegisterToThreadModalEvents();
                        return;
                    }
                    // The chat action is created on the first click and reused on later clicks.
                    if (m_CreateNewChatAction == null)
                    {
                        m_CreateNewChatAction = new CreateNewChat();
                    }
                    // A one-person chat list, with the display name looked up from the stored
                    // participant key.
                    List<ChatUser> chatToStart = new List<ChatUser>
                    {
                        new ChatUser(RISChatController.Instance.PersonKeyToFullName(m_ParticipantKeySearch), m_ParticipantKeySearch)
                    };
                    LogManager.GetCachedLogger(IMLoggers.SearchPanelStrategy.DisplayName()).Debug("Activate the create new chat action");
                    if (m_ParentForm != null)
                    {
                        m_CreateNewChatAction.DoAction(m_ParentForm.CurrentContext, chatToStart);
                    }
                }
                //performing the strategy via change text in search of user panel
                else if (m_Parameters.Count > 0 && m_Parameters.ContainsKey("SEARCH_PANEL") && sender is TextBoxSearch)
                {
                    // Selection path: the search box changed, so the state is resolved again from
                    // its current selection.
                    LogManager.GetCachedLogger(IMLoggers.SearchPanelStrategy.DisplayName()).Debug("The sender of the strategy is the textSerachPanel");
                    TextBoxSearch senderAsSearchPanel = sender as TextBoxSearch;
                    performStrategyForTextSearchPanelAsSender(senderAsSearchPanel);
                }
                LogManager.GetCachedLogger(IMLoggers.SearchPanelStrategy.DisplayName()).Debug("PerformStrategy end");
            }
            catch (Exception e)
            {
                // The full exception text is logged and the exception is swallowed, so the data
                // window carries on.
                LogManager.GetCachedLogger(IMLoggers.SearchPanelStrategy.DisplayName()).Error(string.Format("PerformStrategy failed: {0}", e.ToString()));
            }
        }

        /// <summary>
        /// Writes the text and the icon to the button and enables it only when it has something to
        /// show.
        /// </summary>
        private void updateStrategyTextAndImage(string stateText, Image image)
        {
            if (m_Parameters.Count > 0 && m_Parameters.ContainsKey("BTN_START_CHAT"))
            {

                System.Windows.Forms.Button button = m_Parameters["BTN_START_CHAT"] as System.Windows.Forms.Button;
                button.Text = stateText;
                button.Image = image;
                // Example: empty text with a null image disables the button; "AVAILABLE" with any
                // image, or text with no image, enables it.
                if ((button.Text).IsNullEmptyOrSpaces() && button.Image == null)
                {
                    button.Enabled = false;
                }
                else
                {
                    button.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Prepares the button, shows the state of any selection present at load, then subscribes
        /// to state changes.
        /// </summary>
        public void OnLoad()
        {
            try
            {
                if (m_Parameters.Count > 0 && m_Parameters.ContainsKey("BTN_START_CHAT"))
                {
                    System.Windows.Forms.Button aBtn = m_Parameters["BTN_START_CHAT"] as System.Windows.Forms.Button;
                    // With instant messaging unavailable, the button is blanked and disabled and
                    // the method returns before subscribing, so later state events never reach it.
                    if (!GUIConfiguration.getInstance().InstantMessagingAvailable ||
                        (int)AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") != 0)
                    {
                        aBtn.Text = string.Empty;
                        aBtn.Image = null;
                        aBtn.Enabled = false;
                        return;
                    }
                    // Layout only: the icon is drawn before the text, with the text centred on the
                    // button.
                    aBtn.ImageAlign = ContentAlignment.MiddleRight;
                    aBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
                    aBtn.TextAlign = ContentAlignment.MiddleCenter;
                }

                // updating the strategy by getting model from search panel
                if (m_Parameters.Count > 0 && m_Parameters.ContainsKey("SEARCH_PANEL"))
                {
                    LogManager.GetCachedLogger(IMLoggers.SearchPanelStrategy.DisplayName()).Debug("update strategy by search panel data if has person key to search");
                    // The form is found through the data window that contains the search panel,
                    // replacing any cached form.
                    Control dw = ControlHelper.FindParentDataWindow(m_Parameters["SEARCH_PANEL"]);
                    m_ParentForm = FindParent(dw);
                    TextBoxSearch senderAsSearchPanel = m_Parameters["SEARCH_PANEL"] as TextBoxSearch;
                    performStrategyForTextSearchPanelAsSender(senderAsSearchPanel);
                }
                if (m_IMInstance != null)
                {
                    // ClearState and Dispose later unregister using a delegate for the same method
                    // on this instance.
                    EventHelper.RegisterEvent(m_IMInstance, "UserStateChanged", new ChatUserHandler(changeUserStateHandler));
                }
            }
            catch (Exception e)
            {
                LogManager.GetCachedLogger(IMLoggers.SearchPanelStrategy.DisplayName()).Error(string.Format("OnLoad failed: {0}", e.ToString()));
            }

        }

        /// <summary>
        /// For this event the ChatUser's FullName carries a State name, not a person's name; only
        /// the tracked participant is updated, and only when the name differs from the stored text.
        /// </summary>
        private void changeUserStateHandler(ChatUser ChatUserArg)
        {
            try
            {
                LogManager.GetCachedLogger(IMLoggers.SearchPanelStrategy.DisplayName()).Debug("changeUserStateHandler start");
                if (ChatUserArg.UserKey == m_ParticipantKeySearch)
                {
                    if (!ChatUserArg.FullName.Equals(m_ParticipantStateStr))
                    {
                        // Enum.Parse throws on a name that is not a State member; the catch below
                        // logs that failure and leaves the button unchanged.
                        var state = (CommonVariables.State)(Enum.Parse(typeof(CommonVariables.State), ChatUserArg.FullName));
                        m_ParticipantStateStr = (int)state == 0 ? 
                            GUIIntercept.ApplyTranslation(CommonVariables.State.UNAVAILABLE.ToString()) : 
                            GUIIntercept.ApplyTranslation(state.ToString());

                        LogManager.GetCachedLogger(IMLoggers.SearchPanelStrategy.DisplayName()).Debug(string.Format("The userKey:{0}, his new state is:{1}", m_ParticipantKeySearch, m_ParticipantStateStr));
                        // The numeric state indexes the image list, as in the search path.
                        Image img_tmp = m_ImageListOfStates.Images[(int)state];
                        updateStrategyTextAndImage(m_ParticipantStateStr, img_tmp);
                    }
                }
                LogManager.GetCachedLogger(IMLoggers.SearchPanelStrategy.DisplayName()).Debug("changeUserStateHandler end");
            }
            catch (Exception e)
            {
                LogManager.GetCachedLogger(IMLoggers.SearchPanelStrategy.DisplayName()).Error(string.Format("changeUserStateHandler failed: {0}", e.ToString()));
            }
        }
        /// <summary>
        /// Clear the event when page is swapped
        /// </summary>
        public void ClearState()
        {
            // Removes the subscription when the page is swapped out; OnLoad subscribes again when
            // it loads.
            if (m_IMInstance != null)
            {
                EventHelper.UnRegisterEvent(m_IMInstance, "UserStateChanged", new ChatUserHandler(changeUserStateHandler));
            }
        }

        /// <summary>
        /// Clean up the object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The disposed flag turns repeated calls into no-ops; the unsubscription runs only for an
        /// explicit Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                if (m_IMInstance != null)
                {
                    EventHelper.UnRegisterEvent(m_IMInstance, "UserStateChanged", new ChatUserHandler(changeUserStateHandler));
                }
            }
            disposed = true;
        }
        #endregion Public Methods
    }
}
