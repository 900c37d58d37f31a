/*
 * Names the flash keys that the flash table works with. Each member takes its ushort value from a
 * constant of its key group: general, tracker, re-tracker, count lines, relays or video. A
 * Flash_Key therefore casts straight to the numeric key id, and back.
 */
namespace DorlaTia.BlackfinCore
{
    /// <summary>
    /// The flash keys that the flash table's properties read and write, named as the table names
    /// them and joined to the ids of the key groups in BlackfinPacketComms.
    /// </summary>
    public enum Flash_Key : ushort
    {
        /// <summary>
        /// Each value is copied from another type's constant at compile time, so changing one of
        /// those constants changes the key here. If two of them are equal, the enum has two names
        /// for one value and ToString may give either.
        /// </summary>
        General_Name = Flash_General.GENERAL_NAME,
        General_CommsID = Flash_General.GENERAL_COMMS_ID,
        General_DeviceID = Flash_General.GENERAL_DEVICE_ID,
        General_SiteName = Flash_General.GENERAL_SITE_NAME,
        General_SiteID = Flash_General.GENERAL_SITE_ID,
        General_LocaleDescription = Flash_General.GENERAL_LOCALE_DESCRIPTION,
        General_SerialNumber = Flash_General.GENERAL_SERIALNUM,
        General_ProductID = Flash_General.GENERAL_PRODUCT_ID,
        General_TimeZone = Flash_General.GENERAL_TIMEZONE,
        General_UserString = Flash_General.GENERAL_USER_STRING,
        Tracker__Start = Flash_Tracker.TRACKER,
        Tracker_MotionVal = Flash_Tracker.TRACKER_MOTIONVAL,
        ReTracker__Start = Flash_ReTracker.RETRACKER,
        ReTracker_Height = Flash_ReTracker.RETRACKER_HEIGHT,
        ReTracker_X = Flash_ReTracker.RETRACKER_X,
        ReTracker_Y = Flash_ReTracker.RETRACKER_Y,
        ReTracker_Lens = Flash_ReTracker.RETRACKER_LENS,
        ReTracker_Spread = Flash_ReTracker.RETRACKER_SPREAD,
        ReTracker_NodeList = Flash_ReTracker.RETRACKER_NODELIST,
        ReTracker_DetectFlag = Flash_ReTracker.RETRACKER_DETECTFLAG,
        ReTracker_CoupleDetect = Flash_ReTracker.RETRACKER_COUPLEDETECT,
        ReTracker_DiscPresent = Flash_ReTracker.RETRACKER_DISCPRESET,
        /// <summary>
        /// Only line definitions 0 and 7 are named here. The key of another line can still be cast
        /// to Flash_Key, but ToString then gives only its number.
        /// </summary>
        Counter_Linedef0 = Flash_Countlines.FKE_LINEDEF0,
        Counter_Linedef7 = Flash_Countlines.FKE_LINEDEF7,
        Counter_LogPeriod = Flash_Countlines.FKE_LOGPERIOD,
        Counter_OpMode = Flash_Countlines.FKE_OPMODE,
        /// <summary>
        /// Relay 1 and relay 2 have the same four keys in the same order, each taken from its own
        /// constant in Flash_Relay.
        /// </summary>
        Relay1_Polarity = Flash_Relay.FKE_RELAY1_POLARITY,
        Relay1_CountlinePulseWidths = Flash_Relay.FKE_RELAY1_COUNTLINE_PW,
        Relay1_HeartbeatPeriod = Flash_Relay.FKE_RELAY1_HEARTBT_PERIOD,
        Relay1_HeartbeatPulsewidth = Flash_Relay.FKE_RELAY1_HEARTBT_PW,
        Relay2_Polarity = Flash_Relay.FKE_RELAY2_POLARITY,
        Relay2_CountlinePulseWidths = Flash_Relay.FKE_RELAY2_COUNTLINE_PW,
        Relay2_HeartbeatPeriod = Flash_Relay.FKE_RELAY2_HEARTBT_PERIOD,
        Relay2_HeartbeatPulsewidth = Flash_Relay.FKE_RELAY2_HEARTBT_PW,
        Video_CaptureMask = Flash_Video.FKE_VIDEO_CAPTURE_MASK,
        Video_Width = Flash_Video.FKE_VIDEO_IMAGE_WIDTH,
        Video_Height = Flash_Video.FKE_VIDEO_IMAGE_HEIGHT,
        Video_Quality = Flash_Video.FKE_VIDEO_IMAGE_QUALITY,
        Video_ImageSubsample = Flash_Video.FKE_VIDEO_IMAGE_SUBSAMPLE,
        Video_TargetSubsample = Flash_Video.FKE_VIDEO_TARGETS_SUBSAMPLE,
        Video_MasterID = Flash_Video.FKE_VIDEO_MASTER_ID,
    }
}
