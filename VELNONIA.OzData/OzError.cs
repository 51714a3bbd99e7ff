/*
 * Numeric error codes returned by the acquisition, card and laser layers, kept as named constants
 * so code compares against names rather than literals.
 */
namespace VELNONIA.OzData
{
    /// <summary>
    /// Error codes are grouped by hundreds for each source: 0 to 4 general, 100s acquisition card,
    /// 200s capture, 300s SPCM card, 400s VELNONIA card, 500s laser, 600s Litron. Keep new codes
    /// inside their block so a code's range still tells where it came from.
    /// </summary>
    public class OzError
    {
        /// <summary>
        /// Zero is success and every other code here is nonzero. These are const, so their values
        /// are compiled into every assembly that uses them; renumbering one means rebuilding those
        /// assemblies too.
        /// </summary>
        public const int OK = 0;
        /// <summary>
        /// General codes use 1 to 4 only, leaving 5 to 99 unused.
        /// </summary>
        public const int Acquisition_Exception = 1;
        public const int Init_DB_Failed = 2;
        public const int Acquisition_Canceled = 3;
        public const int Timeout = 4;

        //aqCard
        public const int QTCard_SetAccCnt_Failed = 101;
        /// <summary>
        /// The card block runs from 101 to 126 without gaps, so the next card code would be 127.
        /// </summary>
        public const int QTCard_ResetBoard_Failed = 102;
        public const int QTCard_SetNotifySizeB_Failed = 103;
        public const int QTCard_EnableChannel1_Failed = 104;
        public const int QTCard_EnableChannel2_Failed = 105;
        public const int QTCard_DataFormatSet_Failed = 106;
        public const int QTCard_ABAModeSet_Failed = 107;
        public const int QTCard_WorkModeSet_Failed = 108;
        public const int QTCard_TimestampSet_Failed = 109;
        public const int QTCard_ExtTriggerSet_Failed = 110;
        public const int QTCard_Start_Failed = 111;
        public const int QTCard_BufStatusGet_Failed = 112;
        public const int QTCard_BufSDataGet_Failed = 113;
        public const int QTCard_Stop_Failed = 114;
        public const int QTCard_Close_Failed = 115;
        public const int QTCard_OpenBoard_Failed = 116;
        public const int QTCard_SetSamplingRate_Failed = 117;
        public const int QTCard_ClockSet_Failed = 118;
        public const int QTCard_GetProductNumber_Failed = 119;
        public const int QTCard_GetForceIOdelay_Failed = 120;
        public const int QTCard_AdcModeSet_Failed = 121;
        public const int QTCard_GetCoupleType_Failed = 122;
        public const int QTCard_ChannelRangeSet_Failed = 123;
        public const int QTCard_ChannelOffsetSet_Failed = 124;
        public const int QTCard_QTExtTriggerSet_Failed = 125;
        /// <summary>
        /// Cancellation has three codes in separate blocks: 3 in the general block, 126 here and
        /// 613 for Litron tuning, so a check for a canceled run has to name the one it expects.
        /// </summary>
        public const int QTCard_Canceled = 126;

        //aqCapture
        public const int Capture_AlreadyStarted = 201;
        /// <summary>
        /// Capture codes fill 201 to 204.
        /// </summary>
        public const int Capture_Exception = 202;
        public const int Capture_CardNotFound = 203;
        public const int Capture_ResolutionNotSupport = 204;

        //spcmCard
        public const int SPCM_SetupCH0Failed = 301;
        /// <summary>
        /// 301 to 304 follow CH0 to CH3 in order, so subtracting 301 from one of them gives the
        /// channel number.
        /// </summary>
        public const int SPCM_SetupCH1Failed = 302;
        public const int SPCM_SetupCH2Failed = 303;
        public const int SPCM_SetupCH3Failed = 304;
        public const int SPCM_SetupTriggerFailded = 305;
        public const int SPCM_SetupMemAVGFailed = 306;
        public const int SPCM_SetupCardModeFailed = 307;
        public const int SPCM_SetupSampleRateFailed = 308;
        public const int SPCM_StartCardFailed = 309;
        public const int SPCM_CheckCardStatuFailed = 310;
        public const int SPCM_CheckTriggerCountFailed = 311;

        //VELNONIACard
        public const int VELNONIACard_USB_COMM_Failed = 401;
        /// <summary>
        /// This block holds only 401 and 402.
        /// </summary>
        public const int VELNONIACard_StartFailed = 402;

        //Laser
        public const int Laser_SetTRIGII_Failed = 501;
        /// <summary>
        /// Laser codes run from 501 to 511 with no gaps.
        /// </summary>
        public const int Laser_SetQSPAR1_0_Failed = 502;
        public const int Laser_SetQSPAR2_1_Failed = 503;
        public const int Laser_SetQSPAR3_1_Failed = 504;
        public const int Laser_RUN_Failed = 505;
        public const int Laser_STOP_Failed = 506;
        public const int Laser_QSW_Start_Failed = 507;
        public const int Laser_QSW_Stop_Failed = 508;
        public const int Laser_APM_AlreadyRunning = 509;
        public const int Laser_APM_WrongState = 510;
        public const int Laser_APM_CMDFailed = 511;

        //litron
        public const int Litron_Wait1stRespTimeout = 601;
        /// <summary>
        /// Litron codes run from 601 to 613 with no gaps; 613 is the highest value defined here.
        /// </summary>
        public const int Litron_SystemOnFailed = 602;
        public const int Litron_PumpOnFailed = 603;
        public const int Litron_LaserOnFailed = 604;
        public const int Litron_OpenShutterFailed = 605;
        public const int Litron_LaserOffFailed = 606;
        public const int Litron_CloseShutterFailed = 607;
        public const int Litron_StartAutoPeakFailed = 608;
        public const int Litron_AbortAutoPeakFailed = 609;
        public const int Litron_LaserIsNotOn = 610;
        public const int Litron_StartTrackingFailed = 611;
        public const int Litron_StartPeakingFailed = 612;
        public const int Litron_TuningCanceled = 613;
    }
}
