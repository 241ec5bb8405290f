using System;
using System.IO;
using Xunit;

namespace Dragon.Tests
{
    /// <summary>
    /// SystemInfo's 100 ms timer copies the driver's bandwidth over its own. Where a test reads the
    /// bandwidth, the driver stand-in holds the value the test expects, so the result is the same
    /// whether or not the timer has fired.
    /// </summary>
    public class SystemInfoTests : TempFolder
    {
        [Theory]
        [InlineData("0x10000005", 0, true)]
        [InlineData("0x00000305", 5, false)]
        public void CrossFireSupportFollowsTheSupportedBit(string supportCode, int expectedCode, bool expectedSupported)
        {
            Environment.SetEnvironmentVariable("RTBW_CROSSFIRE_SUPPORT", supportCode);
            SystemInfo systemInfo = new SystemInfo();

            Assert.Equal(expectedCode, systemInfo.GetCFSupported());
            Assert.Equal(expectedSupported, systemInfo.IsCFSupported());
            Environment.SetEnvironmentVariable("RTBW_CROSSFIRE_SUPPORT", null);
        }

        [Fact]
        public void DriverAdapterMapsBackToItsUISlot()
        {
            Environment.SetEnvironmentVariable("RTBW_ADAPTER_MAP", "2,0");
            SystemInfo systemInfo = new SystemInfo();
            Environment.SetEnvironmentVariable("RTBW_ADAPTER_MAP", null);

            Assert.Equal(0, systemInfo.ReverseDLLAdapter2UI(2));
            Assert.Equal(1, systemInfo.ReverseDLLAdapter2UI(0));
            Assert.Equal(0xff, systemInfo.ReverseDLLAdapter2UI(3));
            // The unused slots hold 0xff too, but only the mapped ones are searched.
            Assert.Equal(0xff, systemInfo.ReverseDLLAdapter2UI(0xff));

            // With more adapters than the table's four slots, the search stops at the table's end.
            Environment.SetEnvironmentVariable("RTBW_ADAPTER_MAP", "0,1,2,3,4");
            SystemInfo manyAdapters = new SystemInfo();
            Environment.SetEnvironmentVariable("RTBW_ADAPTER_MAP", null);
            Assert.Equal(0xff, manyAdapters.ReverseDLLAdapter2UI(4));
        }

        [Fact]
        public void SetBandwidthReachesTheDriver()
        {
            SystemInfo systemInfo = new SystemInfo();

            systemInfo.SetBandwidth(300, 40);

            int nMaxDN = 0, nMaxUP = 0;
            SystemInfo.API_GetAvailableBW(ref nMaxDN, ref nMaxUP);
            Assert.Equal(300, nMaxDN);
            Assert.Equal(40, nMaxUP);
            Assert.Equal(300, systemInfo.GetDNBandwidth());
            Assert.Equal(40, systemInfo.GetUPBandwidth());
        }

        [Theory]
        [InlineData("100;20;7", 100, 20)]
        [InlineData("100", 0, 0)]
        public void SpeedFileIsReadAtConstruction(string speedFile, int expectedDN, int expectedUP)
        {
            File.WriteAllText("lSpeed.DAT", speedFile);
            SystemInfo.API_SetBandwidth(expectedDN, expectedUP);

            SystemInfo systemInfo = new SystemInfo();

            Assert.Equal(expectedDN, systemInfo.GetDNBandwidth());
            Assert.Equal(expectedUP, systemInfo.GetUPBandwidth());
        }
    }
}
