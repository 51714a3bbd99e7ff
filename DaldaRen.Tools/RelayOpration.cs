namespace DaldaRen.Tools
{
    /// <summary>
    /// Off is zero, so an unset command means open the relay.
    /// </summary>
    public enum RelayOpration
    {
        /// <summary>
        /// 关闭（继电器断开）
        /// </summary>
        Off = 0,

        /// <summary>
        /// 打开（继电器闭合）
        /// </summary>
        On
    }
}
