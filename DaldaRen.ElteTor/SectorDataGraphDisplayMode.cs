namespace DaldaRen.ElteTor
{
    /// <summary>How SectorDataGraph lays out a scan: a horizontal sector or a vertical section.</summary>
    public enum SectorDataGraphDisplayMode
    {
        Horizontal,
        Vertical
    }
}
