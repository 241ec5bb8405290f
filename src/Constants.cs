/*
 * Gathers the values shared across the application: data and message file names, the key names and
 * TRUE/FALSE strings of the settings file format, ping test parameters, and download locations for
 * the database. Most entries are const, so their values are compiled into each place that uses
 * them. The two temp-folder paths are static readonly because Path.GetTempPath is only known at
 * run time.
 */
using System.IO;

namespace Dragon
{
    /// <summary>
    /// This class include Constant values and some strings using
    /// </summary>
    static class Constants
    {
        /// <summary>
        /// The classic Windows path length limit of 260 characters, counting the terminating null.
        /// </summary>
        public const ushort                 MAX_PATH                    = 260;
        /// <summary>
        /// The HRESULT success code.
        /// </summary>
        public const int                    S_OK                        = 0;

        public const string                 PingData                    = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
        public const string                 PingServer                  = "www.google.com";
        public const ushort                 unPingThreshold             = 30;

        public const string                 ErrMsgIndexExtension        = ".Dindex";
        public const string                 ErrMsgIndexFilterDesc       = "Dragon Message Files (*.Dindex)|*.Dindex";
        public const string                 ErrMsgWarnningFile          = "_warnning";
        public const string                 ErrMsgNormalFile            = "_normal";
        public const string                 ErrMsgExtension             = ".msg";
        public const string                 InitLogErrFolder            = @"C:\Program Files (x86)\ExampleVendor\Dragon\ErrMsg";
        public const string                 ErrMsg_NoPingLost           = "There is no drop packet and exceed threshold round trip in this testing.";
        public const string                 ErrMsg_DropAllPacket        = "All packet was drop in this testing";

        public const string                 AdvAlarmFileName            = "AdvAlarm.bin";
        public const string                 IconFolder                  = @"\noci\";
        public const string                 ProjectName                 = "Dragon";

        public const string                 GameDat                     = "Dragon.dat";
        public const string                 BrowserDat                  = "Internet.dat";
        public const string                 StreamDat                   = "Entertainment.dat";
        public const string                 CommercialDat               = "Commercial.dat";
        public const string                 BtDat                       = "BtPerf.dat";
        public const string                 ExceptFileName              = "except.dat";
        public const string                 UserDefineFileName          = "UsrDef.dat";
        public const string                 UserSelectFileName          = "UsrSel.DAT";

        /// <summary>
        /// Settings file written by BasicSettingStore and read by BasicSettingParsing. As a bare
        /// name, it resolves against the process's current directory, not the executable's folder.
        /// </summary>
        public const string                 InfoDat                     = "info.dat";
        /// <summary>
        /// Path.Combine receives one already-joined string, so the result is exactly the temp path
        /// followed by the name; the two only join correctly because GetTempPath ends with a
        /// directory separator.
        /// </summary>
        public readonly static string       DBdownloadedPath            = Path.Combine(Path.GetTempPath() + "DragonDB");
        public readonly static string       DBdownloadedFile            = Path.Combine(Path.GetTempPath() + "DragonDB.zip");
        public const string                 DNSDatabase                 = "WRecData.dat";

        public const string                 FtpUser                     = "<FTP_USER>";
        public const string                 FtpPW                       = "<FTP_PASSWORD>";
        public const string                 FtpDBVersion                = "ftp://ftp77.examplevendor.example/DragonDB/DBVersion.dat";
        public const string                 FtpDBPath                   = "ftp://ftp77.examplevendor.example/DragonDB/DragonDB.zip";

        /// <summary>
        /// BasicSettingStore writes one of these two strings for each flag, but BasicSettingParsing
        /// compares only against StringTRUE, ignoring case, so any other text reads as false.
        /// </summary>
        public const string                 StringTRUE                  = "TRUE";
        public const string                 StringFALSE                 = "FALSE";

        /// <summary>
        /// Key names used in the settings file. Parsing strips spaces, splits on =, and compares
        /// keys without regard to case, so a key must contain neither a space nor =, and no two
        /// keys may differ only by case.
        /// </summary>
        public const string                 ProductVersion              = "ProductVersion";
        public const string                 DatabaseVersion             = "DBVersion";
        public const string                 IsIconDisplay               = "IsIconDisplay";
        public const string                 UserSelectMode              = "UserSelectMode";
        public const string                 SortingType                 = "SortingType";
        public const string                 IsWebsiteRecognized         = "IsWebsiteRecognized";
        public const string                 IsRxHighPriority            = "IsRxHighPriority";
        public const string                 IsAutoApSwitch              = "IsAutoApSwitch";
        public const string                 IsAutoDetect                = "IsAutoDetect";
        public const string                 IsMinimized                 = "IsMinimized";

        public const string                 StringMobileHotspot         = "MobileHotspot";
    }
}
