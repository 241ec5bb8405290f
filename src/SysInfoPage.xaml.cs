using RtUICtrlLib;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Dragon
{
    /// <summary>
    /// Interaction logic for SysInfoPage.xaml
    /// </summary>
    public partial class SysInfoPage : UserControl
    {
        /// <summary>
        /// Using ADAPTERTYPE definition to identify the adapter type, NIC or WIFI.
        /// </summary>
        private enum ADAPTERTYPE
        {
            NIC                                 = 0,// NIC Adapter
            WIFI                                = 1,// WIFI Adapter
            INITIAL                             = 255,
        }

        /// <summary>
        /// This operation is to get number of adapters
        /// <para>type:DLLExport</para>
        /// </summary>
        /// <param name="_nCount">tell the number of adapter</param>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_GetNetAdapterCount(ref int _nCount);

        /// <summary>
        /// This operation is to get information of network adapter, including adapter type, IP, MAC.
        /// <para>type:DLLExport</para>
        /// </summary>
        /// <param name="AdpIndex">Index of the network adapter</param>
        /// <param name="adapterType">0:NIC, 1:WIFI</param>
        /// <param name="strIPAddr">The IP address of the network adapter</param>
        /// <param name="strMACAddr">The MAC address of the network adapter</param>
        /// <param name="strSpeed">The speed option of the adapter</param>
        /// <param name="strLinkState">The link state of the adapter</param>
        /// <param name="strDescription">The description of the adapter</param>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern Boolean API_GetSpeciAdapInfo(int AdpIndex, ref int adapterType,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder strIPAddr,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder strMACAddr,
            [MarshalAs(UnmanagedType.I8)] ref Int64 strSpeed,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder strLinkState,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder strDescription);

        /// <summary>
        /// This operation  is to get adapters which are bind to multiple-AP
        /// <para>type:DLLExport</para>
        /// </summary>
        /// <param name="nMaxSize">The max number of adapter</param>
        /// <param name="MappingArray">The sate whether adapter index is bound to multiple-AP</param>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_DllMapping2EnableAdapter(int nMaxSize, int[] MappingArray);

        /// <summary>
        /// Length of the binding table handed to the native mapping call. The page itself has only
        /// four adapter panels.
        /// </summary>
        private const int MAXADAPTER = 10;
        /// <summary>
        /// Serves two roles: the marker for an unfilled binding slot and the character capacity of
        /// each buffer the native adapter query writes into.
        /// </summary>
        private const int UNDEFINED = 255;
        /// <summary>
        /// Maps display position i to the native adapter index used for that panel. It is rebuilt
        /// on every refresh.
        /// </summary>
        private int[] AdapterBindingTable = new int[MAXADAPTER];
        private System.Timers.Timer timerSpeedTest = new System.Timers.Timer(); // speed test timer fo waiting datarate stable
        private DispatcherTimer timerRefreshSysInfo = new DispatcherTimer();// refresh system information table
        private SystemInfo systemInfo;
        /// <summary>
        /// Read once in the constructor. Later refreshes keep the layout chosen here even if the
        /// VGA count changes.
        /// </summary>
        private int nVGACount;// glabol VGA count, if there are two vga, STKPNL_VGA2 and sp_2VGA, will be visibled automatically
        private int nSpeedTestTimerCount; // timerSpeedTest count, for calling Bandwidth function

        public SysInfoPage(SystemInfo _systemInfo)
        {
            this.InitializeComponent();
            systemInfo = _systemInfo;

            nVGACount = systemInfo.GetVGACount();// get the count of VGA

            // Hidden, unlike Collapsed, keeps the element's space in the layout, so spVGA2 still
            // reserves its height when there is one VGA.
            if (nVGACount > 1)
            {
                sysInfo.Visibility = Visibility.Hidden;
                sys2VGAInfo.Visibility = Visibility.Visible;
                spVGA2.Visibility = Visibility.Visible;
            }
            else
            {
                sysInfo.Visibility = Visibility.Visible;
                sys2VGAInfo.Visibility = Visibility.Hidden;
                spVGA2.Visibility = Visibility.Hidden;
            }

            // Fill the page once now so it is not empty until the first tick five seconds later.
            GetSysInfo();
            UIGetAdapterInfo();
            GetBandwidth();
            StartSysInfoRefresh();// start to refresh system information table
        }

        #region StartSysInfoRefresh
        /// <summary>
        /// Start timerRefreshSysInfo, for refresing SystemInformation table
        /// </summary>
        private void StartSysInfoRefresh()
        {
            timerRefreshSysInfo.Interval = TimeSpan.FromMilliseconds(5000);
            // Each call adds another Tick handler, so this must run only once per page or every
            // refresh would repeat.
            timerRefreshSysInfo.Tick += TimerRefreshSysInfoTick;
            timerRefreshSysInfo.Start();
        }
        #endregion

        #region StopSysInfoRefresh
        /// <summary>
        /// Stop timerRefreshSysInfo, for stopping SystemInformation table refreshing
        /// </summary>
        private void StopSysInfoRefresh()
        {
            timerRefreshSysInfo.Stop();
        }
        #endregion

        #region TimerRefreshSysInfoTick
        /// <summary>
        /// DispatcherTimer raises Tick on the UI thread, so this handler can touch controls
        /// directly.
        /// </summary>
        private void TimerRefreshSysInfoTick(object sender, EventArgs e)
        {
            GetSysInfo();
            UIGetAdapterInfo();
            GetBandwidth();
        }
        #endregion

        #region UIEnAdapterInfo
        /// <summary>
        /// For UI adapter visibility control.
        /// </summary>
        /// <param name="nAdapterCount">because we have 4 grids of adapter info</param>
        private void UIEnAdapterInfo(int nAdapterCount)
        {
            // Reset scroll bar and margin first, so a count below four undoes the scrolling layout
            // left by an earlier call with four or more.
            this.scAdapterList.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            this.scAdapterList.Margin = new Thickness(0);

            switch (nAdapterCount)
            {
                case 0:
                    UIAdpInfo1.Visibility = Visibility.Hidden;
                    UIAdpInfo2.Visibility = Visibility.Hidden;
                    UIAdpInfo3.Visibility = Visibility.Hidden;
                    UIAdpInfo4.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    UIAdpInfo1.Visibility = Visibility.Visible;
                    UIAdpInfo2.Visibility = Visibility.Hidden;
                    UIAdpInfo3.Visibility = Visibility.Hidden;
                    UIAdpInfo4.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    UIAdpInfo1.Visibility = Visibility.Visible;
                    UIAdpInfo2.Visibility = Visibility.Visible;
                    UIAdpInfo3.Visibility = Visibility.Hidden;
                    UIAdpInfo4.Visibility = Visibility.Hidden;
                    break;
                case 3:
                    UIAdpInfo1.Visibility = Visibility.Visible;
                    UIAdpInfo2.Visibility = Visibility.Visible;
                    UIAdpInfo3.Visibility = Visibility.Visible;
                    UIAdpInfo4.Visibility = Visibility.Hidden;
                    break;
                case 4:
                    this.scAdapterList.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    // Extends the viewer 12 units past its column's right edge while the scroll
                    // bar is visible.
                    this.scAdapterList.Margin = new Thickness(0, 0, -12, 0);
                    UIAdpInfo1.Visibility = Visibility.Visible;
                    UIAdpInfo2.Visibility = Visibility.Visible;
                    UIAdpInfo3.Visibility = Visibility.Visible;
                    UIAdpInfo4.Visibility = Visibility.Visible;
                    break;
                // More than four adapters gets the same layout as four. SetUIAdapterInfoDetail has
                // no panel for positions above 3.
                default:
                    this.scAdapterList.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    this.scAdapterList.Margin = new Thickness(0, 0, -12, 0);
                    UIAdpInfo1.Visibility = Visibility.Visible;
                    UIAdpInfo2.Visibility = Visibility.Visible;
                    UIAdpInfo3.Visibility = Visibility.Visible;
                    UIAdpInfo4.Visibility = Visibility.Visible;
                    break;
            }
        }
        #endregion

        #region SetUIAdapterInfoDetail
        /// <summary>
        /// Set adapter information detail, it includes adapter name, MAC, IP, adapter speed, adapter state and
        /// different color depending one adapter type.
        /// </summary>
        /// <param name="adapterIndex"></param>
        /// <param name="_adapterType"></param>
        /// <param name="_strIPAddr"></param>
        /// <param name="_strMACAddr"></param>
        /// <param name="_strLinkSpeed"></param>
        /// <param name="_strLinkState"></param>
        /// <param name="_strDescription"></param>
        private void SetUIAdapterInfoDetail(int adapterIndex, ADAPTERTYPE _adapterType, string _strIPAddr, string _strMACAddr,
            string _strLinkSpeed, string _strLinkState, string _strDescription)
        {
            // adapterIndex is the display position 0 to 3, not the native adapter index. Any other
            // value changes nothing.
            switch (adapterIndex)
            {
                case 0:
                    UIAdpInfo1.AdapterName = _strDescription;
                    UIAdpInfo1.IPAddr = _strIPAddr;
                    UIAdpInfo1.MacAddr = _strMACAddr;
                    UIAdpInfo1.Speed = _strLinkSpeed;
                    UIAdpInfo1.ConnectStatus = _strLinkState;
                    if (_adapterType == ADAPTERTYPE.WIFI)
                    {
                        BrushConverter bc = new BrushConverter();
                        // ARGB hex, fully opaque. Only WIFI adapters get this fill; any other type
                        // clears it, so a panel reused for a wired adapter drops the WIFI colour.
                        UIAdpInfo1.recAdpColor.Fill = (Brush)bc.ConvertFrom("#FFB840D6");
                    }
                    else
                        UIAdpInfo1.recAdpColor.Fill = null;
                    break;

                case 1:
                    UIAdpInfo2.AdapterName = _strDescription;
                    UIAdpInfo2.IPAddr = _strIPAddr;
                    UIAdpInfo2.MacAddr = _strMACAddr;
                    UIAdpInfo2.Speed = _strLinkSpeed;
                    UIAdpInfo2.ConnectStatus = _strLinkState;
                    if (_adapterType == ADAPTERTYPE.WIFI)
                    {
                        BrushConverter bc = new BrushConverter();
                        UIAdpInfo2.recAdpColor.Fill = (Brush)bc.ConvertFrom("#FFB840D6");
                    }
                    else
                        UIAdpInfo2.recAdpColor.Fill = null;
                    break;

                case 2:
                    UIAdpInfo3.AdapterName = _strDescription;
                    UIAdpInfo3.IPAddr = _strIPAddr;
                    UIAdpInfo3.MacAddr = _strMACAddr;
                    UIAdpInfo3.Speed = _strLinkSpeed;
                    UIAdpInfo3.ConnectStatus = _strLinkState;
                    if (_adapterType == ADAPTERTYPE.WIFI)
                    {
                        BrushConverter bc = new BrushConverter();
                        UIAdpInfo3.recAdpColor.Fill = (Brush)bc.ConvertFrom("#FFB840D6");
                    }
                    else
                        UIAdpInfo3.recAdpColor.Fill = null;
                    break;

                case 3:
                    UIAdpInfo4.AdapterName = _strDescription;
                    UIAdpInfo4.IPAddr = _strIPAddr;
                    UIAdpInfo4.MacAddr = _strMACAddr;
                    UIAdpInfo4.Speed = _strLinkSpeed;
                    UIAdpInfo4.ConnectStatus = _strLinkState;
                    if (_adapterType == ADAPTERTYPE.WIFI)
                    {
                        BrushConverter bc = new BrushConverter();
                        UIAdpInfo4.recAdpColor.Fill = (Brush)bc.ConvertFrom("#FFB840D6");
                    }
                    else
                        UIAdpInfo4.recAdpColor.Fill = null;
                    break;
            }
        }
        #endregion

        #region UIGetAdapterInfo
        /// <summary>
        /// Calling API_GetNetAdapterCount() and API_DllMapping2EnableAdapter() to get adapter count
        /// ans mapping function. Then calling API_GetSpeciAdapInfo() to get adapter inforamtion.
        /// </summary>
        private void UIGetAdapterInfo()
        {
            int nTotalAdap = 0;
            // These buffers are reused for every adapter in the loop below; each native call
            // overwrites their contents.
            StringBuilder ipAddr = new StringBuilder(UNDEFINED);
            StringBuilder macAddr = new StringBuilder(UNDEFINED);
            Int64 linkSpeed = 0;
            StringBuilder strLinkState = new StringBuilder(UNDEFINED);
            StringBuilder strDescription = new StringBuilder(UNDEFINED);
            int adapterType = 0;

            API_GetNetAdapterCount(ref nTotalAdap);// at VistaLink, this API will return total adapter count except FilterDriver adapter.

            // Refill every slot with UNDEFINED before the native mapping call, so a slot it does
            // not write reads 255 instead of the previous refresh's value.
            for (int i = 0; i < MAXADAPTER; i++)
            {
                AdapterBindingTable[i] = UNDEFINED;
            }

            API_DllMapping2EnableAdapter(MAXADAPTER, AdapterBindingTable);
            // Visibility is set from the count before any panel is filled.
            UIEnAdapterInfo(nTotalAdap);

            for (int adpIndex = 0; adpIndex < nTotalAdap && adpIndex < MAXADAPTER; adpIndex++)
            {
                // The native call takes the mapped native index, while the panel is chosen by
                // display position adpIndex. A failed query leaves the panel as it was.
                if (API_GetSpeciAdapInfo(AdapterBindingTable[adpIndex], ref adapterType, ipAddr,
                                        macAddr, ref linkSpeed, strLinkState, strDescription))
                {
                    // The link speed is shown as the raw integer text, with no unit scaling.
                    SetUIAdapterInfoDetail(adpIndex, (ADAPTERTYPE)adapterType, ipAddr.ToString(), macAddr.ToString(),
                            linkSpeed.ToString(), strLinkState.ToString(), strDescription.ToString());
                }
            }
        }
        #endregion

        #region GetBandwidth
        /// <summary>
        /// Converting speed testing result.
        /// Convert from Bps to bps, then scale up step by step within while loop.
        /// </summary>
        private void GetBandwidth()
        {
            int pos = 0;

            // Source value is bytes per second. Multiply by 8 to get bits, then divide by 1024
            // until it is at most 1024. Example: 1,500,000 B/s is 12,000,000 bps, which is
            // 11718.75 Kbps and finally shows as "11.44 Mbps" with pos 2. Exactly 1024 stays at
            // pos 0 as "1024 bps".
            double bandwidthDN = Convert.ToDouble(systemInfo.GetDNBandwidth());
            bandwidthDN *= 8;

            while (bandwidthDN > 1024)
            {
                bandwidthDN /= 1024;
                pos++;
            }
            switch (pos)
            {
                case 0: txtDN.Text = bandwidthDN.ToString() + " bps";
                    break;
                case 1: txtDN.Text = bandwidthDN.ToString("#0.00") + " Kbps";
                    break;
                case 2: txtDN.Text = bandwidthDN.ToString("#0.00") + " Mbps";
                    break;
                case 3: txtDN.Text = bandwidthDN.ToString("#0.00") + " Gbps";
                    break;
            }

            pos = 0;

            double bandwidthUP = Convert.ToDouble(systemInfo.GetUPBandwidth());
            bandwidthUP *= 8;

            while (bandwidthUP > 1024)
            {
                bandwidthUP /= 1024;
                pos++;
            }
            switch (pos)
            {
                case 0: txtUP.Text = bandwidthUP.ToString() + " bps";
                    break;
                case 1: txtUP.Text = bandwidthUP.ToString("f2") + " Kbps";
                    break;
                case 2: txtUP.Text = bandwidthUP.ToString("f2") + " Mbps";
                    break;
                case 3: txtUP.Text = bandwidthUP.ToString("f2") + " Gbps";
                    break;
            }
        }
        #endregion

        #region GetSysInfo
        /// <summary>
        /// From systemInfo class which to get OS/CPU/MEM/VGA information.
        /// </summary>
        private void GetSysInfo()
        {
            // Invoke runs the delegate synchronously on the UI thread. This lets the method be
            // called from a non-UI thread as well as from the constructor and the Tick handler.
            this.Dispatcher.Invoke(() =>
            {
                int pos = 0;

                this.txtOSversion.Text = systemInfo.GetOSInfo();
                this.txtProcessor.Text = systemInfo.GetCPUInfo();

                double memInfo = Convert.ToDouble(systemInfo.GetMEMInfo());

                // The loop steps up at 1000 but divides by 1024. Example: 1,000,000,000 bytes
                // becomes 976562.5 KB, then shows as "953.67 MB". 1010 bytes shows as "0.99 KB".
                while (memInfo > 1000)
                {
                    memInfo /= 1024;
                    pos++;
                }

                switch (pos)
                {
                    case 0: this.txtMemory.Text = "RAM: " + memInfo.ToString() + " Byte";
                        break;
                    case 1: this.txtMemory.Text = "RAM: " + memInfo.ToString("#0.00") + " KB";
                        break;
                    case 2: this.txtMemory.Text = "RAM: " + memInfo.ToString("#0.00") + " MB";
                        break;
                    case 3: this.txtMemory.Text = "RAM: " + memInfo.ToString("#0.00") + " GB";
                        break;
                }

                // The first VGA is always read at index 0. The second is read only when the
                // constructor found more than one.
                txtVGAInfo.Text = systemInfo.GetVGAInfo(0);// get VGA information

                if (nVGACount > 1)
                {
                    txtVGA2Info.Text = systemInfo.GetVGAInfo(1);// if has two VGAs, show second VGA information
                }
            });
        }
        #endregion

        #region timerSpeedTest_Elapsed
        /// <summary>
        /// Final call GetBandwidth().
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerSpeedTest_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The counter starts at 0 and is incremented on each elapsed event, so the 62nd event
            // stops the timer and updates the speed text, then resets the count for the next run.
            if (nSpeedTestTimerCount > 60)
            {
                timerSpeedTest.Stop();
                // System.Timers.Timer raises Elapsed on a thread-pool thread here, so GetBandwidth
                // must be marshalled to the UI thread before it sets text.
                this.Dispatcher.Invoke(() => { GetBandwidth(); });
                nSpeedTestTimerCount = 0;
            }
            else
                nSpeedTestTimerCount++;
        }
        #endregion

        #region bnSpeedTest_Click
        /// <summary>
        /// Click the button bnSpeedTest into BwCtrlPage.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bnSpeedTest_Click(object sender, RoutedEventArgs e)
        {
            BwCtrlPage bwCtrlPage = new BwCtrlPage(pageTransitionCtrl, systemInfo, this);
            pageTransitionCtrl.ShowPage(bwCtrlPage);
        }
        #endregion
    }
}
