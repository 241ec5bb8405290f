/*
 * Collects a one-time description of the machine through WMI (OS caption, processor name, summed
 * memory capacity, video controller names) and keeps it in fields that the getters return
 * unchanged. Bandwidth limits start from a saved file. A 100 ms timer then replaces them with
 * values from the native library and rebinds the adapter table when the library reports a device
 * change. The constructor fills the table before the timer starts, and DragonClose stops the timer
 * before saving the lists and tearing down the native environment. Settings properties pass
 * toggles to the library and flip IsAutoPriority, while process lists live in a ListAllProcess
 * that several methods forward to.
 */
using System;
using System.Text;
using System.Management;
using System.Net.NetworkInformation;
using System.IO;
using System.Runtime.InteropServices;

namespace Dragon
{
    public class SystemInfo
    {
        /// <summary>
        /// The adapter types the driver reports.
        /// </summary>
        public enum NICType
        {
            NONE = -1,
            LAN_DISCRETE = 0,
            LAN_INTEGRATED = 1,
            WIRELESS_LAN = 2,
            WIRELESS_LAN_DUAL_BAND = 3
        }

        #region "API import"
        /// <summary>
        /// Every import uses the Cdecl convention. A ref int parameter passes the field's address,
        /// so the library's write lands directly in that field.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_GetAvailableBW(ref int nMaxDN, ref int nMaxUP);

        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_SetBandwidth(int _nMaxDN, int _nMaxUP);

        /// <summary>
        /// The return is read as a 4-byte integer, which GetCFSupported splits into a mask test and
        /// its low byte.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int API_IsCrossFireSupported();

        /// <summary>
        /// I1 reads the returned bool as a single byte, where any nonzero value is true.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool API_IsCrossFireEnabled();

        /// <summary>
        /// With no MarshalAs, a bool argument goes out as a 4-byte Win32 BOOL of 1 or 0;
        /// EnableBtPerfMode below is passed the same way.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_EnableCrossFire(bool _blEnabled);

        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_GetNetAdapterCount(ref int _nCount);

        /// <summary>
        /// An int array is blittable, so it is pinned and passed as a pointer, and values the
        /// library stores into it show up in AdapterBindingTable without a copy back. Both calls in
        /// this class pass MAXADAPTER, the array length, as nMaxSize.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_DllMapping2EnableAdapter(
                int nMaxSize,
                [MarshalAs(UnmanagedType.LPArray)]
                int[] MappingArray);

        /// <summary>
        /// The timer tick compares this against eAdapterChangeEnum values and resets it through
        /// API_SetAdapterChangeStatus.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)] 
        public static extern int API_GetAdapterChangeStatus();

        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_SetAdapterChangeStatus(int AdapterChangeStatus);

        /// <summary>
        /// DragonClose calls this and ignores the returned value.
        /// </summary>
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern ulong UnInitRuntimeEnvironment();

        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void EnableBtPerfMode(bool _blEnabled);

        #endregion
        /// <summary>
        /// Length of AdapterBindingTable, the size handed to the mapping call, and the search bound
        /// in ReverseDLLAdapter2UI.
        /// </summary>
        private const int MAXADAPTER = 4;
        /// <summary>
        /// Marks an adapter slot as unbound and is the no-match result of ReverseDLLAdapter2UI.
        /// </summary>
        private const int UNDEFINED = 0xff;

        private string strCPUINFO = "";
        private string strMEMINFO = "";
        private StringBuilder strWifiSSID = new StringBuilder(260);	
        private StringBuilder strWifiKEY = new StringBuilder(260);
        /// <summary>
        /// Ten slots, but QueryVGAInfo writes at most nine names, so slot 9 and any slot past the
        /// controller count stay null.
        /// </summary>
        private string[] strVGAINFOArray = new string[10];
        private string strOSINFO = "";
        private int nVGACount = 0;
        /// <summary>
        /// Both limits are written by InitEnvTraffic, SetBandwidth and every timer tick, so a value
        /// from SetBandwidth lasts only until the next tick replaces it with what
        /// API_GetAvailableBW reports.
        /// </summary>
        private int nMAXUP = 0;
        private int nMAXDN = 0;
        private bool isEnableDiagView = false;
        private bool isAutoPriority = true;
        private bool isEnableCrossFire = false;
        private bool isEnableBtPerf = false;
        private int nCFstatus = 0;
        /// <summary>
        /// Adapter count read at construction and again on each device change; it bounds the search
        /// in ReverseDLLAdapter2UI.
        /// </summary>
        private int nMappedAdapterCount = 0;
        private WifiStation wifiStationCtrl = null;
        /// <summary>
        /// With no SynchronizingObject set, Elapsed runs on thread-pool threads, so the tick writes
        /// the bandwidth and adapter fields off the UI thread. Ticks can overlap if one runs longer
        /// than the interval.
        /// </summary>
        private System.Timers.Timer SystemInfoTimer = new System.Timers.Timer();
        private delegate void SimpleDelegate();
        /// <summary>
        /// Filled by the native mapping call: a slot's index is what ReverseDLLAdapter2UI returns,
        /// and its value is the library's adapter number.
        /// </summary>
        private int[] AdapterBindingTable = new int[MAXADAPTER];
        private ListAllProcess listAllProcess = new ListAllProcess();
        private string errMsgFolder = "";
        private int nAdapterCount = 0;
        /// <summary>
        /// Starts from BasicSetting.UserSelectGroup as read when this object is created.
        /// </summary>
        private ModeType usrSelModeType = BasicSetting.UserSelectGroup;
        private bool isEnableAdvAlarm = false;

        public WifiStation WifiStationCtrl 
        {
            get { return wifiStationCtrl; }
            set { wifiStationCtrl = value; }
        }

        public ListAllProcess GetListAllProcess()
        {
            return listAllProcess;
        }

        public ModeType CheckModeType(string _processName, bool _isRecheck = false)
        {
            return listAllProcess.CheckModeType(_processName, _isRecheck);
        }

        public void Add2UsrGameList(ProcessItem processItem)
        {
            listAllProcess.Add2UsrGameList(processItem);
        }

        /// <summary>
        /// True only when the user-defined list count is exactly zero.
        /// </summary>
        public bool IsUsrDefListEmpty()
        {
            bool isEmpty = false;
            if (listAllProcess.GetUsrDefListCount() == 0)
                isEmpty = true;
            return isEmpty;
        }

        public string ErrMsgFolder 
        {
            get { return errMsgFolder; }
            set { errMsgFolder = value; }
        }

        public ModeType UsrSelModeType
        {
            get { return usrSelModeType; }
            set { usrSelModeType = value; }
        }

        #region "API GetTrafficInfo"

        /// <summary>
        /// Calls the library on every read; the result is not cached and does not update
        /// nMappedAdapterCount.
        /// </summary>
        public int AdapterCount
        {
            get
            {
                API_GetNetAdapterCount(ref nAdapterCount);
                return nAdapterCount;
            }
        }

        #endregion

        #region "Get hardware Info"


        /// <summary>
        /// Returns the Name of the first Win32_Processor instance. Any exception, including one
        /// from a null Name value, leaves the "Unknown" default.
        /// </summary>
        private static string QueryProcessorID()
        {
            string strProID = "Unknown";
            ManagementClass mcProID = null;
            ManagementObjectCollection mocProID = null;

            try
            {

                mcProID = new ManagementClass("Win32_Processor");
                mocProID = mcProID.GetInstances();
                foreach (ManagementObject mo in mocProID)
                {
                    strProID = mo.Properties["Name"].Value.ToString();
                    break;
                }

            }
            catch { }
            // Disposal sits after the catch so it runs on both the success and the failure path;
            // the same pattern repeats in the queries below.
            if (mocProID != null)
                mocProID.Dispose();
            if (mcProID != null)
                mcProID.Dispose();

            return strProID;
        }
        /// <summary>
        /// Adds the Capacity of every Win32_PhysicalMemory module, which WMI reports in bytes. For
        /// example, two 8 GiB modules give 8589934592 + 8589934592, returned as "17179869184". If a
        /// module fails to convert, the sum of the modules before it is returned.
        /// </summary>
        private static string QueryMemoryInfo()
        {
            Int64 capacity = 0;
            ManagementClass mc = null;
            ManagementObjectCollection moc = null;

            try
            {
                mc = new ManagementClass("Win32_PhysicalMemory");

                moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    capacity += Convert.ToInt64(mo.Properties["Capacity"].Value.ToString());
                }
            }
            catch { }

            if (moc != null)
                moc.Dispose();
            if (mc != null)
                mc.Dispose();

            return capacity.ToString();
        }

        private static string QueryOSMemoryInfo()
        {
            string capacity = "0";
            ManagementClass mc = null;
            ManagementObjectCollection moc = null;
            try
            {
                mc = new ManagementClass("Win32_OperatingSystem");
                moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    capacity = mo.Properties["TotalVisibleMemorySize"].Value.ToString();
                    break;
                }
            }
            catch { }
            if (moc != null)
                moc.Dispose();
            if (mc != null)
                mc.Dispose();
            return capacity;
        }

        /// <summary>
        /// Counts Win32_VideoController instances, or returns 0 when the query fails.
        /// </summary>
        private static int QueryVGACount()
        {
            ManagementClass mc = null;
            ManagementObjectCollection moc = null;
            int nVGACount = 0;
            try
            {

                mc = new ManagementClass("Win32_VideoController");
                moc = mc.GetInstances();
                nVGACount = moc.Count;
            }
            catch { }
            if (moc != null)
                moc.Dispose();

            if (mc != null)
                mc.Dispose();
            return nVGACount;
        }

        /// <summary>
        /// Fills the caller's array in place, in WMI enumeration order. A failure partway keeps the
        /// names already written.
        /// </summary>
        private static void QueryVGAInfo(string[] strVGAINFOArray)
        {
            ManagementClass mc = null;
            ManagementObjectCollection moc = null;

            try
            {
                mc = new ManagementClass("Win32_VideoController");
                moc = mc.GetInstances();
                int nVGACount = 0;
                foreach (ManagementObject mo in moc)
                {
                    // Stops at nine names, one short of the ten-slot array passed from GetSysInfo.
                    if (nVGACount >= 9)
                        break;
                    strVGAINFOArray[nVGACount] = mo.Properties["Name"].Value.ToString();
                    nVGACount++;
                }
            }
            catch { }
            if (moc != null)
                moc.Dispose();
            if (mc != null)
                mc.Dispose();
        }

        /// <summary>
        /// Caption of the first Win32_OperatingSystem instance, or "Unknown" on failure.
        /// </summary>
        private static string QueryOSInfo()
        {
            string strOSInfo = "Unknown";
            ManagementClass mc = null;
            ManagementObjectCollection moc = null;

            try
            {
                mc = new ManagementClass("Win32_OperatingSystem");
                moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    strOSInfo = mo.Properties["Caption"].Value.ToString();
                    break;
                }
            }
            catch { }
            if (moc != null)
                moc.Dispose();
            if (mc != null)
                mc.Dispose();
            return strOSInfo;
        }

        /// <summary>
        /// Runs each WMI query once, at construction; the getters return these snapshots and never
        /// query again.
        /// </summary>
        private void GetSysInfo()
        {
            strOSINFO = QueryOSInfo();
            strCPUINFO = QueryProcessorID();
            strMEMINFO = QueryMemoryInfo();
            nVGACount = QueryVGACount();
            QueryVGAInfo(strVGAINFOArray);
        }
        #endregion

        /***************************
             * EnvInformation controler
             * ************************/


        private void InitEnvTraffic()
        {

            try
            {
                // The relative name resolves against the current directory, the same base
                // ErrMsgFolder uses.
                using (StreamReader sr = new StreamReader("lSpeed.DAT"))
                {
                    string strDN = "", strUP = "";
                    string[] substr = sr.ReadToEnd().Split(';');
                    int i = 0;
                    // Only the first two ';'-separated tokens are used, and any later tokens are
                    // ignored. For example, "100000;20000" gives down 100000 and up 20000.
                    foreach (string name in substr)
                    {
                        if (i == 0)
                            strDN = name;
                        else
                        {
                            strUP = name;
                            break;
                        }
                        i++;
                    }
                    // Convert.ToInt32 accepts surrounding whitespace such as a trailing newline.
                    // It throws on an empty or non-numeric token, so a file with a single token
                    // leaves strUP empty and lands in the catch.
                    nMAXDN = Convert.ToInt32(strDN);
                    nMAXUP = Convert.ToInt32(strUP);
                }
            }
            catch (Exception)
            {
                // If the file cannot be opened or a value does not convert, both limits reset to 0
                // rather than keeping one of them.
                nMAXDN = 0;
                nMAXUP = 0;
            }
        }


        #region "ComponentInit"
        /// <summary>
        /// Every tick reads the current available bandwidth into nMAXDN and nMAXUP, so these fields
        /// follow the library rather than the last SetBandwidth call.
        /// </summary>
        private void SystemInfoTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            API_GetAvailableBW(ref nMAXDN, ref nMAXUP);
            //update adapter binding table
            if (API_GetAdapterChangeStatus() == (int)eAdapterChangeEnum.Change_Device)
            {
                // On a device change the count is refreshed before the table is rebound. The table
                // is passed as it stands, without refilling its slots with UNDEFINED as the
                // constructor does.
                API_GetNetAdapterCount(ref nMappedAdapterCount);
                API_DllMapping2EnableAdapter(MAXADAPTER, AdapterBindingTable);
                // Setting the status back makes later ticks skip the rebind until the library
                // reports another change.
                API_SetAdapterChangeStatus((int)eAdapterChangeEnum.Norn_Change);
            }
        }

        /// <summary>
        /// The system snapshot and saved limits load first, then the adapter table is set up, and
        /// only then does the timer start, so no tick runs against an unfilled table.
        /// </summary>
        public SystemInfo()
        {
            // The folder is the current directory plus "\ErrMsg"; this constructor only stores the
            // path and does not create the folder.
            ErrMsgFolder = System.IO.Directory.GetCurrentDirectory() + "\\ErrMsg";
            GetSysInfo();
            InitEnvTraffic();
            API_GetNetAdapterCount(ref nMappedAdapterCount);
            // Every slot starts as UNDEFINED, so any slot the mapping call does not write reads as
            // unbound.
            for (int i = 0; i < MAXADAPTER; i++)
                AdapterBindingTable[i] = UNDEFINED;
            API_DllMapping2EnableAdapter(MAXADAPTER, AdapterBindingTable);


            // The handler is attached before Start, so the first tick is not missed.
            SystemInfoTimer.Elapsed += new System.Timers.ElapsedEventHandler(SystemInfoTimerElapsed);
            SystemInfoTimer.Interval = 100;
            SystemInfoTimer.Start();
        }

        public void Reset2Default()
        {
            listAllProcess.Reset2Default();
        }
        /// <summary>
        /// Maps a library adapter number back to its table index. Only the first
        /// nMappedAdapterCount slots are searched, and no more than the table's MAXADAPTER. With
        /// duplicates the last index wins, and no match gives UNDEFINED.
        /// </summary>
        public int ReverseDLLAdapter2UI(int nAdapter)
        {
            int uiAdapter = UNDEFINED;
            for (int i = 0; i < nMappedAdapterCount && i < MAXADAPTER; i++)
                if (AdapterBindingTable[i] == nAdapter)
                    uiAdapter = i;
            return uiAdapter;
        }
        #endregion

        /// <summary>
        /// If the value has a PreDirective.CFMaskSUPPORTED bit set, the result is 0; otherwise it
        /// is the low byte. For example, 0x0105 with no mask bit set gives 5.
        /// </summary>
        public int GetCFSupported()
        {
            int nRet = API_IsCrossFireSupported();
            if (Convert.ToBoolean(nRet & PreDirective.CFMaskSUPPORTED))
                nRet = 0;
            else
                nRet = nRet & 0xff;

            return nRet;

        }

        /// <summary>
        /// True whenever GetCFSupported returns 0. That happens both when a mask bit is set and
        /// when none is set but the low byte is zero.
        /// </summary>
        public bool IsCFSupported()
        {
            bool blStatus = false;

            if ( GetCFSupported() == 0 )
                blStatus = true;
            return blStatus;
        }

        /// <summary>
        /// Keeps the values locally and sends them to the library; the next timer tick overwrites
        /// the fields with what API_GetAvailableBW reports.
        /// </summary>
        public void SetBandwidth(int _nMaxDN, int _nMaxUP)
        {
            nMAXDN = _nMaxDN;
            nMAXUP = _nMaxUP;
            API_SetBandwidth(nMAXDN, nMAXUP);
        }

        #region "Get Function"
        public string GetOSInfo()
        {
            return strOSINFO;
        }

        public string GetCPUInfo()
        {
            return strCPUINFO;
        }

        /// <summary>
        /// Total installed memory in bytes as a decimal string, or "0" if the query failed.
        /// </summary>
        public string GetMEMInfo()
        {
            return strMEMINFO;
        }

        public int GetVGACount()
        {
            return nVGACount;
        }

        /// <summary>
        /// Throws IndexOutOfRangeException outside 0 to 9, and returns null for slots QueryVGAInfo
        /// did not fill.
        /// </summary>
        public string GetVGAInfo(int nIndex)
        {
            return strVGAINFOArray[nIndex];
        }

        public int GetDNBandwidth()
        {
            return nMAXDN;
        }

        public int GetUPBandwidth()
        {
            return nMAXUP;
        }

        #endregion

        /// <summary>
        /// Both lists are saved before native teardown, so they are written even if
        /// UnInitRuntimeEnvironment fails; its return value is ignored. The timer stops first, so
        /// no later tick calls into the library after teardown.
        /// </summary>
        public void DragonClose()
        {
            SystemInfoTimer.Stop();
            listAllProcess.Save2UsrDefDataBase();
            listAllProcess.Save2UsrGameFile();
            UnInitRuntimeEnvironment();
        }

        #region "Setting Functions"

        /// <summary>
        /// The CrossFire and Bluetooth performance setters both write this, so it reflects
        /// whichever of the two was set last.
        /// </summary>
        public bool IsAutoPriority
        {
            get { return isAutoPriority; }
            set { isAutoPriority = value; }
        }
        public bool IsEnableDiagView
        {
            get { return isEnableDiagView; }
            set { isEnableDiagView = value; }
        }
        public bool IsEnableAdvAlarm
        {
            get { return isEnableAdvAlarm; }
            set { isEnableAdvAlarm = value; }
        }

        public bool IsEnableCrossFire 
        {
            get { return isEnableCrossFire; }
            set 
            {
                // Each set calls the library, even when the value is unchanged.
                isEnableCrossFire = value;
                API_EnableCrossFire(isEnableCrossFire);
                // Enabling turns automatic priority off, and disabling turns it back on.
                IsAutoPriority = !isEnableCrossFire;
            }
        }

        public bool IsEnableBtPerf
        {
            get { return isEnableBtPerf; }
            set
            {
                // Same pattern as IsEnableCrossFire: store the value, send it to the library, then
                // write its inverse into IsAutoPriority.
                isEnableBtPerf = value;
                EnableBtPerfMode(isEnableBtPerf);
                IsAutoPriority = !isEnableBtPerf;
            }
        }
        #endregion
    }
}
