// Stand-in for MessageBoxExLib's MessageBoxExIcon: the icon a MessageBoxEx shows.
namespace Utils.MessageBoxExLib
{
    public enum MessageBoxExIcon
    {
        None,
        Asterisk,
        Error,
        Exclamation,
        ExclamationTriangle,
        Hand,
        Information,
        InformationShield,
        Question,
        Stop,
        Warning
    }
}
