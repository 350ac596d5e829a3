namespace InstantMessageServices.Common.Enums
{
    /// <summary>
    /// Presence of a chat contact, as the chat starter reports it.
    /// </summary>
    public enum ContactStates
    {
        Online,
        Away,
        Busy,
        Offline
    }
}
