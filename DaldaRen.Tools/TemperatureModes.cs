namespace DaldaRen.Tools
{
    /// <summary>
    /// 温度控制的几种状态
    /// </summary>
    public enum TemperatureModes : byte
    {
        /// <summary>
        /// 无法达到
        /// </summary>
        TempNotReached = 0,

        /// <summary>
        /// 预热完成
        /// </summary>
        WarmUpComplete,

        /// <summary>
        /// 温度过高
        /// </summary>
        OverTemp
    }
}
