/*
 * Holds shared constants: the names of local data files, the account and addresses for fetching a
 * database version file and zip over FTP, and the temp-folder paths where that download is placed.
 */
using System;
using System.IO;

namespace Dragon
{
	///
	///  Store some public variables.
	///
	public static class BasicParam
	{
		//For OSD UI
		public const string GameDat = "Dragon.dat";
		public const string BrowserDat = "Internet.dat";
		public const string StreamDat = "Entertainment.dat";
		public const string InfoDat = "info.dat";

		// ftp account
        public const string FtpUser = "<FTP_USER>";
        public const string FtpPW = "<FTP_PASSWORD>";
        public const string FtpDBVersion = "ftp://ftp.dbhost.example/DragonDB/DBVersion.dat";
        public const string FtpDBPath = "ftp://ftp.dbhost.example/DragonDB/DragonDB.zip";

        /// <summary>
        /// Each path is the temp folder with a name appended, since GetTempPath ends in a
        /// separator; Combine with one argument adds nothing.
        /// </summary>
        public static readonly String DBdownloadedPath = Path.Combine(Path.GetTempPath() + "DragonDB");
        public static readonly String DBdownloadedFile = Path.Combine(Path.GetTempPath() + "DragonDB.zip");
    }
}
