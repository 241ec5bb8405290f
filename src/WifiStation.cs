/*
 * Controls a hotspot through a native library, keeping the handle and the SSID and key buffers
 * that InitMHInstance fills in the constructor. A native return of 0 means success. The status
 * works as a small state machine: INITIAL after init, ENABLE after enable, back to INITIAL after
 * disable, and FAILED on any nonzero return. FAILED cannot be left, because enable acts only from
 * INITIAL and disable only from ENABLE.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Dragon
{
    public class WifiStation
    {
        private UInt32 wifiMHCtrl;

        public enum WifiStationStatus {
            INITIAL = 0x01,
            ENABLE = 0x02,
            FAILED = 0xE0,
            UNDEFINE = 0xFF,
        }

        /// <summary>
        /// The capacity is the room the native init gets to write each string into.
        /// </summary>
        private StringBuilder strWifiSSID = new StringBuilder(260);
        private StringBuilder strWifiKEY = new StringBuilder(260);
        private  WifiStationStatus wifiStationStatus = WifiStationStatus.UNDEFINE;

        // Retrieve SSID and its password

        [DllImport("RtHNCtrl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitMHInstance")]
        public static extern UInt32 InitMHInstance(ref UInt32 wifiMHCtrl, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder strWifiSSID, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder strWifiKey); 

        [DllImport("RtHNCtrl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnableMobileHotspot")]
        public static extern UInt32 EnableMobileHotspot(ref UInt32 wifiMHCtrl);

        [DllImport("RtHNCtrl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DisableMobileHotspot")]
        public static extern UInt32 DisableMobileHotspot(ref UInt32 wifiMHCtrl);

        // constructor & destructor
        public WifiStation()
        {
            // Init writes the handle through ref and fills both buffers; any nonzero result makes
            // the object FAILED for good.
            if (InitMHInstance(ref wifiMHCtrl, strWifiSSID, strWifiKEY) == 0)
                wifiStationStatus = WifiStationStatus.INITIAL;
            else
                wifiStationStatus = WifiStationStatus.FAILED;
        }

        /// <summary>
        /// Returns whatever init wrote, or an empty string if it wrote nothing.
        /// </summary>
        public string GetWifiStationSSID()
        {
            return strWifiSSID.ToString();
        }

        public string GetWifiStationKEY()
        {
            return strWifiKEY.ToString();
        }

        public UInt32 GetWifiStationHandle()
        {
            return wifiMHCtrl;
        }

        /// <summary>
        /// Returns false without calling native code unless the status is INITIAL, for example when
        /// it is already ENABLE.
        /// </summary>
        public bool EnableWifiStation()
        {
            bool retVal = false;

            if (wifiStationStatus == WifiStationStatus.INITIAL)
            {
                if (EnableMobileHotspot(ref wifiMHCtrl) == 0)
                {
                    retVal = true;
                    wifiStationStatus = WifiStationStatus.ENABLE;
                 }
                else
                    wifiStationStatus = WifiStationStatus.FAILED;
            }
            return (retVal);
        }

        /// <summary>
        /// Only acts from ENABLE; success returns the status to INITIAL so the hotspot can be
        /// enabled again.
        /// </summary>
        public bool DisableWifiStation()
        {
            bool retVal = false;

            if (wifiStationStatus == WifiStationStatus.ENABLE)
            {
                if (DisableMobileHotspot(ref wifiMHCtrl) == 0)
                {
                    retVal = true;
                    wifiStationStatus = WifiStationStatus.INITIAL;
                }
                else
                    wifiStationStatus = WifiStationStatus.FAILED;
            }
            return (retVal);
        }
    }
}
