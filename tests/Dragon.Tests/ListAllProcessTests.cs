using System.IO;
using Xunit;

namespace Dragon.Tests
{
    public class ListAllProcessTests : TempFolder
    {
        public ListAllProcessTests()
        {
            File.WriteAllLines("Dragon.dat", new[] { "game.exe", "Shared.exe", "chosen.exe" });
            File.WriteAllLines("Internet.dat", new[] { "web.exe", "mine.exe" });
            File.WriteAllLines("Entertainment.dat", new[] { "video.exe" });
            File.WriteAllLines("Commercial.dat", new[] { "office.exe" });
            File.WriteAllLines("BtPerf.dat", new[] { "torrent.exe" });
            File.WriteAllLines("except.dat", new[] { "shared.exe" });
            File.WriteAllLines("UsrDef.dat", new[] { "mine.exe" });
            File.WriteAllLines("UsrSel.DAT", new[] { (int)ModeType.USRSTREAM_TYPE + ",chosen.exe" });
        }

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
            ListAllProcess listAllProcess = new ListAllProcess();

            Assert.Equal(expected, listAllProcess.CheckModeType(processName, isRecheck));
        }

        [Fact]
        public void UserListsAreSavedAndReadBack()
        {
            ListAllProcess listAllProcess = new ListAllProcess();
            File.Delete("UsrSel.DAT");
            Assert.True(listAllProcess.AddUsrDefProcess("added.exe"));
            Assert.False(listAllProcess.AddUsrDefProcess("ADDED.exe"));
            listAllProcess.RemoveUsrDefProcess("MINE.exe");

            listAllProcess.Save2UsrDefDataBase();
            listAllProcess.Save2UsrGameFile();
            ListAllProcess readBack = new ListAllProcess();

            Assert.Equal(1, readBack.GetUsrDefListCount());
            Assert.Equal(ModeType.USERDEF_TYPE, readBack.CheckModeType("added.exe", false));
            Assert.Equal(ModeType.BROWSER_TYPE, readBack.CheckModeType("mine.exe", false));
            Assert.Equal(ModeType.USRSTREAM_TYPE, readBack.CheckModeType("chosen.exe", false));
        }

        [Fact]
        public void ResetEmptiesBothUserLists()
        {
            ListAllProcess listAllProcess = new ListAllProcess();

            listAllProcess.Reset2Default();
            Assert.Equal(0, listAllProcess.GetUsrDefListCount());
            Assert.Equal(ModeType.GAME_TYPE, listAllProcess.CheckModeType("chosen.exe", false));

            listAllProcess.Save2UsrDefDataBase();
            listAllProcess.Save2UsrGameFile();
            ListAllProcess readBack = new ListAllProcess();
            Assert.Equal(ModeType.BROWSER_TYPE, readBack.CheckModeType("mine.exe", false));
            Assert.Equal(ModeType.GAME_TYPE, readBack.CheckModeType("chosen.exe", false));
        }
    }
}
