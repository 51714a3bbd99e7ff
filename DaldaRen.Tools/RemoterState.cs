/*
 * Connection state of a remote device; OffLine is the zero default.
 */
namespace DaldaRen.Tools
{
    public enum RemoterState
    {
        OffLine = 0,
        OnLine,
        Connecting,
    }
}
