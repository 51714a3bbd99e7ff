/*
 * Trace listener that sends trace output to the console; Write passes text through unchanged and
 * WriteLine prefixes a local timestamp.
 */
using System;
using System.Diagnostics;
using Common.Log;

namespace DaldaRen.Tools
{
    public class ConsoleTraceListenerEx : TraceListener
    {
        public override void Write(string str)
        {
            Console.Write(str);
        }

        public override void WriteLine(string str)
        {
            Console.WriteLine(string.Format("[{0}]>>{1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), str));
        }
    }
    
}
