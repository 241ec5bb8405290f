/*
 * Checks how SystemInfo sorts process names into groups from the .dat lists, and how the user's
 * own lists are saved and reset. The constructor writes a fresh set of lists before each test,
 * since xUnit creates a new instance for each test. Names appear in more than one list, so each
 * case shows which list wins.
 */
using System.IO;
using Xunit;

namespace Dragon.Tests
{
    /// <summary>
    /// The program reaches ListAllProcess through SystemInfo, which reads the lists when it is
    /// created and saves the user's lists in DragonClose; the tests go the same way.
    /// </summary>
    public class ListAllProcessTests : TempFolder
    {
        public ListAllProcessTests()
        {
            // chosen.exe is in Dragon.dat and also in UsrSel.DAT, and Shared.exe appears again as
            // shared.exe in except.dat.
            File.WriteAllLines("Dragon.dat", new[] { "game.exe", "Shared.exe", "chosen.exe" });
            File.WriteAllLines("Internet.dat", new[] { "web.exe", "mine.exe" });
            File.WriteAllLines("Entertainment.dat", new[] { "video.exe" });
            File.WriteAllLines("Commercial.dat", new[] { "office.exe" });
            File.WriteAllLines("BtPerf.dat", new[] { "torrent.exe" });
            File.WriteAllLines("except.dat", new[] { "shared.exe" });
            File.WriteAllLines("UsrDef.dat", new[] { "mine.exe" });
            // Each UsrSel.DAT line holds the mode as an integer, a comma and the process name.
            File.WriteAllLines("UsrSel.DAT", new[] { (int)ModeType.USRSTREAM_TYPE + ",chosen.exe" });
        }

        /// <summary>
        /// Matching ignores case, so GAME.exe finds game.exe. except.dat beats Dragon.dat and
        /// UsrSel.DAT beats Dragon.dat. UsrDef.dat beats Internet.dat unless isRecheck is true, in
        /// which case the user-defined list is skipped. An unlisted name gives UNKNOW_TYPE and an
        /// empty name gives ERR_TYPE.
        /// </summary>
        [Theory]
        [InlineData("GAME.exe", false, ModeType.GAME_TYPE)]
        [InlineData("web.exe", false, ModeType.BROWSER_TYPE)]
        [InlineData("video.exe", false, ModeType.STREAM_TYPE)]
        [InlineData("office.exe", false, ModeType.COMMERCIAL_TYPE)]
        [InlineData("torrent.exe", false, ModeType.BT_TYPE)]
        [InlineData("shared.exe", false, ModeType.UNKNOW_TYPE)]
        [InlineData("chosen.exe", false, ModeType.USRSTREAM_TYPE)]
        [InlineData("mine.exe", false, ModeType.USERDEF_TYPE)]
        [InlineData("mine.exe", true, ModeType.BROWSER_TYPE)]
        [InlineData("other.exe", false, ModeType.UNKNOW_TYPE)]
        [InlineData("", false, ModeType.ERR_TYPE)]
        public void ProcessNameIsPutIntoItsGroup(string processName, bool isRecheck, ModeType expected)
        {
            SystemInfo systemInfo = new SystemInfo();

            Assert.Equal(expected, systemInfo.CheckModeType(processName, isRecheck));
        }

        [Fact]
        public void UserListsAreSavedAtCloseAndReadBack()
        {
            SystemInfo systemInfo = new SystemInfo();
            // The lists have already been read, so deleting the file shows that DragonClose writes
            // UsrSel.DAT again from memory.
            File.Delete("UsrSel.DAT");
            ListAllProcess listAllProcess = systemInfo.GetListAllProcess();
            Assert.True(listAllProcess.AddUsrDefProcess("added.exe"));
            // Adding a name that differs only in case is refused, and removing MINE.exe removes
            // mine.exe, which leaves added.exe as the one entry.
            Assert.False(listAllProcess.AddUsrDefProcess("ADDED.exe"));
            listAllProcess.RemoveUsrDefProcess("MINE.exe");

            systemInfo.DragonClose();
            SystemInfo readBack = new SystemInfo();

            Assert.Equal(1, readBack.GetListAllProcess().GetUsrDefListCount());
            Assert.Equal(ModeType.USERDEF_TYPE, readBack.CheckModeType("added.exe", false));
            Assert.Equal(ModeType.BROWSER_TYPE, readBack.CheckModeType("mine.exe", false));
            Assert.Equal(ModeType.USRSTREAM_TYPE, readBack.CheckModeType("chosen.exe", false));
        }

        [Fact]
        public void ResetEmptiesBothUserLists()
        {
            SystemInfo systemInfo = new SystemInfo();

            systemInfo.Reset2Default();
            Assert.True(systemInfo.IsUsrDefListEmpty());
            // With its user selection cleared, chosen.exe falls back to GAME_TYPE from Dragon.dat.
            Assert.Equal(ModeType.GAME_TYPE, systemInfo.CheckModeType("chosen.exe", false));

            systemInfo.DragonClose();
            SystemInfo readBack = new SystemInfo();
            Assert.True(readBack.IsUsrDefListEmpty());
            Assert.Equal(ModeType.GAME_TYPE, readBack.CheckModeType("chosen.exe", false));
        }
    }
}
