/*
 * Sends each trace message to the Windows event log as an Information entry under Source; Write
 * and WriteLine behave alike, each call making its own entry.
 */
using System.Diagnostics;

namespace DaldaRen.Tools
{
    public class WinLogTracerListener : TraceListener
    {
        public string Source { get; set; }
        public override void Write(string message)
        {
            System.Diagnostics.EventLog.WriteEntry(Source, message, EventLogEntryType.Information);
        }

        public override void WriteLine(string message)
        {
            System.Diagnostics.EventLog.WriteEntry(Source, message, EventLogEntryType.Information);
        }
    }
}
