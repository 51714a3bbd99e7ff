namespace DaldaRen.ElteTor
{
    using System;

    /// <summary>
    /// DataReceived Event 事件的包装类
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Can be null if the sender never sets it.
        /// </summary>
        public ComputedResult Result { set; get; }  
    }
}
