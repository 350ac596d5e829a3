/*
 * Picks one of two mailboxes: Inbox or Outbox.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public enum MailboxType
    {
        Inbox,
        Outbox,
    }
}
