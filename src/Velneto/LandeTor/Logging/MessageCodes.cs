namespace Velneto.LandeTor.Logging
{
    /// <summary>
    /// Codes of the message groups that are logged under a name rather than a number.
    /// </summary>
    public static class MessageCodes
    {
        public const decimal PACS_MESSAGE = 124935m;
        public const decimal OTHER_OS_MESSAGES = 124936m;
    }
}
