/*
 * Reads the current hotspot name and passphrase from a tethering manager built from the last
 * Ethernet connection profile, and can start or stop Windows mobile hotspot tethering. The one
 * tetheringManager field is shared by every method: StartMobileHotSpot replaces it with a manager
 * for the named adapter profile, and all later queries and StopMobileHotspot act on that manager.
 * Each query returns zero, false or nothing when no manager exists.
 */
using System;
using System.Linq;
using System.Windows;
using Windows.Networking.Connectivity;
using Windows.Networking.NetworkOperators;
using Windows.Devices.WiFi;
using Windows.Devices.Enumeration;
using System.Threading.Tasks;

using Windows.Security.Cryptography;

namespace Dragon
{
    public class WifiMobileHotspot
    {
        public enum WifiMobileHotspotStatus
        {
            INITIAL = 0x01,
            ENABLE = 0x02,
            FAILED = 0xE0,
            UNDEFINE = 0xFF,
        }

        private const int ethernetCsmacd = 6;    //　乙太網路
        private const int ieee80211      = 71; //   Wi-Fi

        private NetworkOperatorTetheringManager tetheringManager;
        private string ssid = "";
        private string password = "";

        private const ushort DISPLAYNAME = 0x00;
        private const ushort IPADDR      = 0x01;

        // constructor & destructor
        public WifiMobileHotspot()
        {
            // Any exception is swallowed, so the object can still be built with empty SSID and
            // PASSWORD values and possibly no manager.
            try
            {
                
                // 作手機熱點使用時tetheringManager不能Re-new, 否則功能被關閉
                if (tetheringManager == null)
                {
                    // Picks the last profile whose adapter reports the Ethernet interface type; if
                    // there is none, the manager stays null and both strings stay empty.
                    ConnectionProfile profile = NetworkInformation.GetConnectionProfiles().LastOrDefault(x => x.NetworkAdapter.IanaInterfaceType == ethernetCsmacd);
                    if (profile != null)
                    {
                        tetheringManager = NetworkOperatorTetheringManager.CreateFromConnectionProfile(profile);
                    }
                }
                var accessPoint = new NetworkOperatorTetheringAccessPointConfiguration();

                if (tetheringManager != null)
                {
                    accessPoint = tetheringManager.GetCurrentAccessPointConfiguration();

                    ssid = accessPoint.Ssid;
                    password = accessPoint.Passphrase;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Holds the value read in the constructor; StartMobileHotSpot does not update it, so it
        /// can differ from the SSID just configured.
        /// </summary>
        public string SSID
        {
            get { return ssid; }
        }

        public string PASSWORD
        {
            get { return password; }

        }

        #region "Start/Stop Hotspot"

        /// <summary>
        /// The method returns to its caller before the stop has finished. With no manager it does
        /// nothing.
        /// </summary>
        public async void StopMobileHotspot()
        {
            if (tetheringManager == null)
                return;

            await tetheringManager.StopTetheringAsync();
        }

        /// <summary>
        /// Returns UNDEFINE when no profile has exactly the name strAdapter, when Wi-Fi access is
        /// not allowed, or when no Wi-Fi device is found. It returns ENABLE only when tethering
        /// starts with Success, and FAILED for any other start status.
        /// </summary>
        public async Task<WifiMobileHotspotStatus> StartMobileHotSpot(string strSSID, string strPassphrase, string strAdapter)
        {
            WifiMobileHotspotStatus retStatus = WifiMobileHotspotStatus.UNDEFINE;

            var profiles = NetworkInformation.GetConnectionProfiles();
            // Equals is an ordinal, case-sensitive match, so "Ethernet" does not match "ethernet";
            // a null strAdapter matches nothing and the method ends with UNDEFINE.
            ConnectionProfile adapterProfile = profiles.FirstOrDefault(x => x.ProfileName.Equals(strAdapter));

            var access = await WiFiAdapter.RequestAccessAsync();
            if (access == WiFiAccessStatus.Allowed)
            {

                var wifiAdapters = await DeviceInformation.FindAllAsync(WiFiAdapter.GetDeviceSelector());

                if (wifiAdapters.Count >= 1 && adapterProfile != null)
                {
                    // Overwrites the manager made in the constructor, so later client queries read
                    // this adapter's hotspot.
                    tetheringManager = NetworkOperatorTetheringManager.CreateFromConnectionProfile(adapterProfile);
                    var accessPointConfiguration = new NetworkOperatorTetheringAccessPointConfiguration
                    {
                        Passphrase = strPassphrase,
                        Ssid = strSSID
                    };

                    // The configuration is awaited before starting, so the hotspot comes up with
                    // the given SSID and passphrase.
                    await tetheringManager.ConfigureAccessPointAsync(accessPointConfiguration);
                    var startResult = await tetheringManager.StartTetheringAsync();

                    if (startResult.Status == TetheringOperationStatus.Success)
                        retStatus = WifiMobileHotspotStatus.ENABLE;
                    else
                        retStatus = WifiMobileHotspotStatus.FAILED;
                }
            }

            return retStatus;
        }

        #endregion
        /// <summary>
        /// Counts the entries in a fresh client list, while GetTetheringClientsCount reads the
        /// manager's ClientCount property instead.
        /// </summary>
        public  int GetLinkedDeviceCount()
        {
            int devCount = 0;
            if (tetheringManager == null)
                return (devCount);

            devCount = tetheringManager.GetTetheringClients().Count;

            return (devCount);
        }

        /// <summary>
        /// Returns the operational state cast to uint; 0 with no manager cannot be told apart from
        /// the state whose value is 0.
        /// </summary>
        public uint GetTetheringStatus()
        {
            if (tetheringManager == null)
                return (0);

            return ((uint)tetheringManager.TetheringOperationalState);
        }

        public uint GetTetheringClientsCount()
        {
            if (tetheringManager == null)
                return (0);

            return (tetheringManager.ClientCount);
        }

        /// <summary>
        /// Compares case-insensitively against the display name of each client's first host name
        /// and stops at the first match.
        /// </summary>
        public bool isInTetheringClients(string _deviceName)
        {
            bool ret = false;

            if (tetheringManager == null)
                return (ret);

            // TetheringClient 的 Enumerator && HostNames[0/1]
            foreach (NetworkOperatorTetheringClient client in tetheringManager.GetTetheringClients()){
                if (String.Compare(_deviceName, client.HostNames[DISPLAYNAME].DisplayName, true) == 0)
                {
                    ret = true;
                    break;
                }
            }

            return (ret);

        }

        /// <summary>
        /// nIdx must be in range for the list fetched inside this call, from 0 up to one less than
        /// its count. With no manager, the ref arguments keep the caller's values. Host name 0 is
        /// read as the display name and host name 1 as the IP address.
        /// </summary>
        public void GetLinkedDeviceInfo(int nIdx, ref string displayName, ref string ipAddr, ref string macAddr)
        {
            if (tetheringManager == null)
                return;

            var clients = tetheringManager.GetTetheringClients();

            displayName = clients[nIdx].HostNames[DISPLAYNAME].DisplayName;
            ipAddr      = clients[nIdx].HostNames[IPADDR].DisplayName;
            macAddr     = clients[nIdx].MacAddress;
  
        }

        /// <summary>
        /// Shows one message box per connection profile, with its WLAN and WWAN flags, name and
        /// service provider GUID.
        /// </summary>
        private void DebugPrintMsg()
        {
            var profiles = NetworkInformation.GetConnectionProfiles();
            foreach (var profile in profiles)
            {
                MessageBox.Show("IsWlan = " + profile.IsWlanConnectionProfile.ToString() + "\n" +
                                "IsWwan = " + profile.IsWwanConnectionProfile.ToString() + "\n" +
                                "ProfileName = " + profile.ProfileName + "\n" +
                                "ServiceProvideGuid" + profile.ServiceProviderGuid.ToString());
            }   
        }
    }
}
