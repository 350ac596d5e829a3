using System;
using System.ComponentModel;
using System.Diagnostics;
using Velneto.LandeTor.Lib.LogWriter;

namespace CentralManagement.CommonLogic
{
    /// <summary>
    /// Writes a component's notable events to the system's Application event log, under the
    /// component's display name as the source.
    /// </summary>
    public static class EventLogHelper
    {
        public enum ComponentEnum
        {
            [Description("RIS Client")]
            R2UserInterface
        }

        public enum ActionEventIDEnum
        {
            MemoryHighConsumption_4000 = 4000
        }

        public static void WriteToEventLog(string aSource, string aMessage, EventLogEntryType aType, ActionEventIDEnum aEventID)
        {
            try
            {
                if (!EventLog.SourceExists(aSource))
                {
                    EventLog.CreateEventSource(aSource, "Application");
                }
                EventLog.WriteEntry(aSource, aMessage, aType, (int)aEventID);
            }
            catch (Exception ex)
            {
                // no right to write the system's event log: the program's own log keeps it
                LogManager.GetCachedLogger("EventLog").Error(string.Format("{0} ({1}): {2}", aSource, aEventID, aMessage), ex);
            }
        }
    }
}
