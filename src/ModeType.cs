namespace Dragon
{
    /// <summary>
    /// Process groups and the modes the user selects. SortByGroup orders by these values, so the
    /// groups come first, games leading and unclassified processes last. The selectable modes
    /// start at 0x10; BasicSetting stores them in hex and UsrBasicInfo.bin in decimal, and
    /// SetMode hands the same value to the driver.
    /// </summary>
    public enum ModeType
    {
        GAME_TYPE = 0,
        USRGAME_TYPE,
        STREAM_TYPE,
        USRSTREAM_TYPE,
        BROWSER_TYPE,
        USRBROWSER_TYPE,
        COMMERCIAL_TYPE,
        USRCOMMERCIAL_TYPE,
        BT_TYPE,
        USRBT_TYPE,
        USERDEF_TYPE,
        UNKNOW_TYPE,

        USR_SEL_AUTO = 0x10,
        USR_SEL_GAME,
        USR_SEL_STREAM,
        USR_SEL_BROWSER,
        USR_SEL_COMMERCIAL,
        USR_SEL_ROWSTORM,
        USR_SEL_BT,
        USR_SEL_SILENT,
        USR_SEL_DEFINED,
        USR_SEL_ADVANCED,
        REMOTE_DEPLOY_TYPE,

        ERR_TYPE = 0xFF
    }
}
