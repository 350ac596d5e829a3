/*
 * Holds a chat participant's name and numeric key; two instances are equal only when both the name
 * and the key match.
 */
using System;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    public class ChatUser
    {
        public string FullName { get; set; }
        public long UserKey { get; set; }

        public ChatUser(string fullName, long userKey)
        {
            this.FullName = fullName;
            this.UserKey = userKey;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ChatUser;

            if (other != null)
            {
                return this.FullName.Equals(other.FullName) && this.UserKey == other.UserKey;
            }
            else
            {
                return base.Equals(obj);
            }
        }

        /// <summary>
        /// Hashes only UserKey; this stays consistent with Equals because two equal users always
        /// share a key.
        /// </summary>
        public override int GetHashCode()
        {
            return UserKey.GetHashCode();
        }
    }
}
