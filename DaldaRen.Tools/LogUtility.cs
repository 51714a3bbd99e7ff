/*
 * Sends each error message to the System.Diagnostics trace listeners as an error event.
 */
using System.Diagnostics;

namespace Common.Log
{
    public static class LogUtility
    {
        public static void Error(string message)
        {
            Trace.TraceError(message);
        }
    }
}
