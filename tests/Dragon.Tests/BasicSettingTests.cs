/*
 * Checks how BasicSetting stores its settings in info.dat and how it switches DBS. The first test
 * stores values, sets every field to the opposite and parses them back. The second feeds a file
 * with a line that has no " = value". The third drives EnDBS with the RTBW_DBS_SUPPORTED
 * environment variable turned on and off.
 */
using System;
using System.IO;
using Xunit;

namespace Dragon.Tests
{
    public class BasicSettingTests : TempFolder
    {
        [Fact]
        public void StoredSettingsAreReadBackWithTheModeInHex()
        {
            BasicSetting.IsIconDisplay = true;
            BasicSetting.IsMinimized = false;
            BasicSetting.IsWebsiteRecognized = true;
            BasicSetting.IsRxHighPriority = false;
            BasicSetting.IsAutoApSwitch = true;
            BasicSetting.IsAutoDetect = false;
            BasicSetting.UserSelectGroup = ModeType.USR_SEL_DEFINED;
            BasicSetting.SortingType = Sorting.Block;
            BasicSetting.BasicSettingStore();

            // The stored line for USR_SEL_DEFINED must read exactly "UserSelectMode = 18", which
            // the test name calls the hex form.
            Assert.Contains("UserSelectMode = 18", File.ReadAllLines("info.dat"));

            // Every field is set to the opposite of what was stored, so each assertion below can
            // pass only if parsing read that value from the file.
            BasicSetting.IsIconDisplay = false;
            BasicSetting.IsMinimized = true;
            BasicSetting.IsWebsiteRecognized = false;
            BasicSetting.IsRxHighPriority = true;
            BasicSetting.IsAutoApSwitch = false;
            BasicSetting.IsAutoDetect = true;
            BasicSetting.UserSelectGroup = ModeType.USR_SEL_AUTO;
            BasicSetting.SortingType = Sorting.Name;
            BasicSetting.BasicSettingParsing();

            Assert.True(BasicSetting.IsIconDisplay);
            Assert.False(BasicSetting.IsMinimized);
            Assert.True(BasicSetting.IsWebsiteRecognized);
            Assert.False(BasicSetting.IsRxHighPriority);
            Assert.True(BasicSetting.IsAutoApSwitch);
            Assert.False(BasicSetting.IsAutoDetect);
            Assert.Equal(ModeType.USR_SEL_DEFINED, BasicSetting.UserSelectGroup);
            Assert.Equal(Sorting.Block, BasicSetting.SortingType);
        }

        [Fact]
        public void LineWithoutValueEndsParsingAndKeepsEarlierLines()
        {
            BasicSetting.IsIconDisplay = false;
            BasicSetting.IsMinimized = false;
            BasicSetting.SortingType = Sorting.Name;
            // The second line has no value, so parsing stops there: IsIconDisplay becomes true,
            // while IsMinimized and SortingType, which is 4 in the file, keep their earlier
            // values.
            File.WriteAllLines("info.dat", new[] { "IsIconDisplay = TRUE", "IsMinimized", "SortingType = 4" });

            BasicSetting.BasicSettingParsing();

            Assert.True(BasicSetting.IsIconDisplay);
            Assert.False(BasicSetting.IsMinimized);
            Assert.Equal(Sorting.Name, BasicSetting.SortingType);
        }

        [Fact]
        public void DbsSwitchesOnlyWhenSupportedAndWhenTheStateDiffers()
        {
            Environment.SetEnvironmentVariable("RTBW_DBS_SUPPORTED", "1");
            // Starting from disabled makes the switch to true below a real change.
            BasicSetting.EnDBS(false);
            Assert.False(BasicSetting.IsDBSEnable);

            // A return of 0 marks success; the second EnDBS(true), with DBS already on, leaves it
            // on.
            Assert.Equal(0u, BasicSetting.EnDBS(true));
            Assert.True(BasicSetting.IsDBSEnable);
            BasicSetting.EnDBS(true);
            Assert.True(BasicSetting.IsDBSEnable);

            BasicSetting.EnDBS(false);
            Assert.False(BasicSetting.IsDBSEnable);

            // With support turned off, EnDBS(true) leaves DBS disabled.
            Environment.SetEnvironmentVariable("RTBW_DBS_SUPPORTED", "0");
            BasicSetting.EnDBS(true);
            Assert.False(BasicSetting.IsDBSEnable);
            // The variable is cleared because environment variables are shared by the whole
            // process and would carry over into other tests.
            Environment.SetEnvironmentVariable("RTBW_DBS_SUPPORTED", null);
        }
    }
}
