/*
 * Error codes are grouped by numeric range: OK and UnkonwnException are 0 and 1, remote-device and
 * database errors start at 100, lidar and counting-card errors start at 200, and wind-lidar
 * startup starts at 300. OK is also default(XError).
 */
namespace DaldaRen.Tools
{
    /// <summary>
    /// 主机错误码定义
    /// </summary>
    public enum XError
    {
        /// <summary>
        /// 正常
        /// </summary>
        OK = 0,

        /// <summary>
        /// 未知的异常
        /// </summary>
        UnkonwnException,

        /// <summary>
        /// 远程设备不存在
        /// </summary>
        RemoterNotExists = 100,
        
        /// <summary>
        /// 设备已存在
        /// </summary>
        RemoterAlreadyExists,
        
        /// <summary>
        /// 设备无法访问
        /// </summary>
        Unreachable,
        
        /// <summary>
        /// 数据库错误
        /// </summary>
        DBError,
        
        /// <summary>
        /// 设备ID与型号不匹配
        /// </summary>
        IDNotMatch,

        /// <summary>
        /// The explicit 200 restarts numbering and each later member counts up by one, so
        /// DeviceNotFound is 210 and ShakeHandsFiled is 221.
        /// </summary>
        LidarIsBusy = 200,
        ControlBoardNotActived,
        TurnOnLaserFailed,
        TurnOnLaserTimeout,
        TurnOffLaserFailed,
        TurnOffLaserTimeout,
        DurationTooShort,
        WrongChanelAParameter,
        WrongChanelBParameter,
        WrongChangelTriggerParameter,
        DeviceNotFound,
        LicenceExpired,
        StillAcquiring,
        SetupFailed,
        WrongInputPort,
        WrongOutputPort,
        SetRelayTimeout,
        CountCard_StartFailed,
        CountCard_AlreadyStarted,
        CountCard_ReadError,
        CountCard_Disconnect,
        ShakeHandsFiled,


        /// <summary>
        /// Inserting a member before this explicit value renumbers every later implicit member
        /// above it in the 200 block.
        /// </summary>
        WindLidarStartupTimeout = 300,
    }
}
