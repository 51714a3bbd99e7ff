/*
 * Turns a laser state number into a readable description by indexing a fixed table of ten
 * messages, with -1 reported as "Unknown".
 */
namespace VELNONIA.OzData
{
    /// <summary>
    /// 激光器当前工作状态的描述信息
    /// </summary>
    static public class LaserStateToString
    {
        /// <summary>
        /// Entry i describes state i, so the order of these strings must follow the laser's state
        /// numbering.
        /// </summary>
        static string[] infos ={ "Boot Fault",
                                "Warm up",
                                "Laser ready for a RUN command",
                                "Flashing – lamp disabled",
                                "Flashing awaiting shutter to be opened",
                                "Flashing – Pulse enabled",
                                "Pulsed Laser ON /NLO Warm up",
                                "Harmonic generator thermally stabilized",
                                "NLO optimization",
                                "APM ok : NLO ready" };

        static public string GetString(int state)
        {
            string resStr = "Unknown";
            // Only -1 is caught here; any other value outside 0 to 9 goes straight to the array
            // index.
            if (state != -1)
            {
                resStr = infos[state];
            }
            return resStr;
        }
    }
}
