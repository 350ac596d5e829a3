// Stand-in for MessageBoxExLib's MessageBoxExManager: makes message boxes; a named one is kept so that it can
// be fetched again by its name.
using System.Collections.Generic;

namespace Utils.MessageBoxExLib
{
    public static class MessageBoxExManager
    {
        private static readonly Dictionary<string, MessageBoxEx> sNamed = new Dictionary<string, MessageBoxEx>();

        public static MessageBoxEx CreateMessageBox(string name)
        {
            MessageBoxEx box = new MessageBoxEx(name);
            if (!string.IsNullOrEmpty(name))
            {
                lock (sNamed)
                {
                    sNamed[name] = box;
                }
            }
            return box;
        }
    }
}
