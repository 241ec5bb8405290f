/*
 * Builds a WPF list of nearby Wi-Fi access points from a native library reached through P/Invoke,
 * with handles passed around as ulong values. The constructor walks the first row of the native
 * access point table and keeps only named entries that are both shown and profile entries, merging
 * repeats by MAC address. It then sorts the list by score and sets each item's texts, images and
 * colours. A dispatcher timer asks the native side to rescan every 60 seconds, but a tick does not
 * touch the list, so callers must run GetAllAccessPoint, RemoveCurItemData and RefreshEachItemData
 * again to show new data.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;

namespace Dragon
{
    public class ListAccessPointSsid
    {
        //wlan呼叫UpdateWiFiScanInfo, UI需要先呼叫此func更新一次資訊(共交由Wlan作業)
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool UpdateWiFiScanInfo([MarshalAs(UnmanagedType.LPWStr)]StringBuilder wlanGuid);

        //取得所有AP資訊(並非實質建構) ref src:https://stackoverflow.com/questions/4018933/setting-function-prototypes-for-pinvoke-dllimport 
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U8)]
        public static extern ulong GetAccessPointTable();

        /// <summary>
        /// Returns a handle for row nRow of the table handle from GetAccessPointTable; only row 0
        /// is read in this class.
        /// </summary>
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U8)]
        public static extern ulong GetAccessPointRow(ulong pqAccessPointTable, uint nRow);

        /// <summary>
        /// GetAllAccessPoint treats a returned 0 as an empty row and does not enter its loop.
        /// </summary>
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U8)]
        public static extern ulong FirstAccessPoint(ulong pqAccessPointRow);

        /// <summary>
        /// A returned 0 ends the item loop in GetAllAccessPoint.
        /// </summary>
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U8)]
        public static extern ulong NextAccessPoint(ulong pAccessPoint);

        //取得AP的SSID,MAC,linkQuality,ChCenterFrequency,Privacy,Score等單一AP資訊(UI取得已內建好的Ap資訊)
        //input: pAccessPoint
        //output: others
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetAccessPointInfo(
            ulong pAccessPoint,
            [MarshalAs(UnmanagedType.LPWStr)]StringBuilder strSSID,
            [MarshalAs(UnmanagedType.LPWStr)]StringBuilder strMacAddr,
            ref ulong ulLinkQuality,
            ref ulong ulChCenterFrequency,
            ref bool bPrivacy,
            ref int nScore
            );

        //shown,profile的AP方為可建構的AP
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsAccessPointShown(ulong pAccessPoint);
        /// <summary>
        /// Used together with IsAccessPointShown, both when adding items in GetAllAccessPoint and
        /// when pruning them in RemoveCurItemData.
        /// </summary>
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsProfileAccessPoint(ulong pAccessPoint);
        /// <summary>
        /// Only called from IsSsidExist, so connection state is refreshed only for items whose MAC
        /// address is found again in a later scan.
        /// </summary>
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsAccessPointConnected(ulong pAccessPoint);

        /// <summary>
        /// Its result is cached in bIsWlanConnecting at field initialisation and after each
        /// GetAllAccessPoint, and RefreshEachItemData reads that cached copy.
        /// </summary>
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsWlanConnecting();

        //Observable物件，可直接更新UI
        public ObservableCollection<SsidItem> UIListSsidList { get; set; }
        //每60秒更新AP資訊
        private System.Windows.Threading.DispatcherTimer TimerRefreshSsid = new System.Windows.Threading.DispatcherTimer();

        //是否為連線連接請求
        private bool bIsWlanConnecting = IsWlanConnecting();

        public ListAccessPointSsid()
        {
            // Must exist before GetAllAccessPoint, because CreateSsidItem adds to it and
            // IsSsidExist iterates it.
            UIListSsidList = new ObservableCollection<SsidItem>();
            GetAllAccessPoint();
            // SortByScore swaps in a new collection, so RefreshEachItemData below sets up the
            // items in their sorted order.
            SortByScore();//initiial 按照score做排序
            RefreshEachItemData();
            //Update at first in onshow
            UpdateWiFiScanInfo(new StringBuilder(""));
            // The first list is built from the data the native side already holds; the rescan just
            // above only affects later rebuilds.
            StartUIRefresh();
        }

        /// <summary>
        /// Appends without checking for duplicates; GetAllAccessPoint calls it only after
        /// IsSsidExist found no item with the same MAC.
        /// </summary>
        private void CreateSsidItem(ulong _pAccessPoint, string _Ssid, string _MacAddress, int _nScore, ulong _nLinkQuality, ulong _nChCenterFrequency, bool _bPrivacy)
        {
            SsidItem ssidItem = new SsidItem(_pAccessPoint, _Ssid, _MacAddress, _nScore, _nLinkQuality, _nChCenterFrequency, _bPrivacy);
            UIListSsidList.Add(ssidItem);
        }

        private void StartUIRefresh()
        {
            // 60000 ms is one refresh every 60 seconds.
            TimerRefreshSsid.Interval = TimeSpan.FromMilliseconds(60000);
            // The handler is attached here once; Open restarts the same timer without attaching it
            // again.
            TimerRefreshSsid.Tick += new EventHandler(TimerRefreshSsidTick);
            TimerRefreshSsid.Start();
        }

        /// <summary>
        /// Only triggers a native rescan; UIListSsidList stays unchanged until the caller rebuilds
        /// it.
        /// </summary>
        private void TimerRefreshSsidTick(object sender, EventArgs e)
        {
            //trigger一次原饒式scan 自動更新後台資料(彈回去看UIListSsidList的值會跟前面不一樣)
            UpdateWiFiScanInfo(new StringBuilder(""));
        }

        public void Close()
        {
            TimerRefreshSsid.Stop();
        }

        public void Open()
        {
            TimerRefreshSsid.Start();
        }

        //-----Sort------
        public void SortBySsid()
        {
            // Each sort assigns a new ObservableCollection to the property, and the class raises
            // no change notice. A view bound to the old instance keeps the old order until it is
            // rebound.
            UIListSsidList = new ObservableCollection<SsidItem>(UIListSsidList.OrderBy(i => i.Ssid));
        }

        public void SortByScore()
        {
            // Scores 95, 70, 88 end up as 95, 88, 70; OrderByDescending is stable, so equal scores
            // keep their previous order.
            UIListSsidList = new ObservableCollection<SsidItem>(UIListSsidList.OrderByDescending(i => i.Score));
        }

        public void SortByLinkQuality()
        {
            UIListSsidList = new ObservableCollection<SsidItem>(UIListSsidList.OrderByDescending(i => i.LinkQuality));
        }

        public void SortByPrivacy()
        {
            // Convert.ToInt16 gives 1 for true, so secured items get key -1 and open ones 0, and
            // ascending order puts secured items first.
            UIListSsidList = new ObservableCollection<SsidItem>(UIListSsidList.OrderBy(i => -1 * Convert.ToInt16(i.IsPrivacy)));
        }

        //---get current ssid from machine
        public void GetAllAccessPoint()
        {
            ulong _nLinkQuality = 0;
            ulong _nChCenterFrequency = 0;
            Boolean _bPrivacy = false;
            Int32 _nScore = 0;
            // Both 255-character buffers are reused for every access point; each
            // GetAccessPointInfo call writes the current item's text into them.
            StringBuilder _strSsidName = new StringBuilder(255);
            StringBuilder _strMacAddr = new StringBuilder(255);

            ulong pqAccessPointTable, pqAccessPointRow;
            ulong pAccessPoint;

            //Get the access point table handle. 
            pqAccessPointTable = GetAccessPointTable();

            //Get the first row. 
            pqAccessPointRow = GetAccessPointRow(pqAccessPointTable, 0);//"0.." means first row,two rows means "1.." 

            //Get the access point items of the first row. 
            for (pAccessPoint = FirstAccessPoint(pqAccessPointRow); pAccessPoint != 0; pAccessPoint = NextAccessPoint(pAccessPoint))
            {
                // Fills the buffers and ref values for the current handle before the filter below
                // reads them.
                GetAccessPointInfo(pAccessPoint, _strSsidName, _strMacAddr, ref _nLinkQuality, ref _nChCenterFrequency, ref _bPrivacy, ref _nScore);

                // The && chain stops early, so IsSsidExist only runs for named, shown, profile
                // entries. When an item with the same MAC already exists, IsSsidExist updates it
                // in place and returns true, so no duplicate is added.
                if (_strSsidName.Length > 0 && IsAccessPointShown(pAccessPoint) && IsProfileAccessPoint(pAccessPoint) && IsSsidExist(pAccessPoint, _strSsidName.ToString(), _strMacAddr.ToString(), _nScore, _nLinkQuality, _nChCenterFrequency, _bPrivacy) == false)
                {
                    CreateSsidItem(pAccessPoint, _strSsidName.ToString(), _strMacAddr.ToString(), _nScore, _nLinkQuality, _nChCenterFrequency, _bPrivacy);
                }
            }
            // Refreshed after the walk so RefreshEachItemData sees the current connecting state.
            bIsWlanConnecting = IsWlanConnecting();
        }

        public void RefreshEachItemData()
        {
            // Turns the hex colour strings below into brushes.
            BrushConverter bc = new BrushConverter();

            foreach (SsidItem _ssid in UIListSsidList)
            {
                // While a connection is in progress the old status text is kept; connected items
                // get "Connect" further down in either case.
                if (!bIsWlanConnecting)
                {
                    _ssid.txtConnectStatus.Text = "";
                }

                _ssid.txtTipSsid.Text = _ssid.Ssid;
                // A frequency of 2484 or less is labelled 2.4 GHz and anything higher 5 GHz, so
                // 2437 shows "2.4 GHz" and 5180 shows "5 GHz".
                _ssid.txtTipInfo.Text =
                    "\nMAC: " + _ssid.MacAddress +
                    "\nLink Quality: " + _ssid.LinkQuality.ToString() +
                    "\nChannel: " + (_ssid.ChCenterFrequency <= 2484 ? "2.4 GHz" : "5 GHz");
                _ssid.pbRssi.Value = _ssid.LinkQuality;

                //Privacy
                if (_ssid.IsPrivacy == true)
                {
                    _ssid.imgPrivacy.Visibility = Visibility.Visible;
                }
                else
                {
                    _ssid.imgPrivacy.Visibility = Visibility.Hidden;
                }

                //Change color and image when the access point is selected.
                if (_ssid.IsConnected == true)
                {
                    //Rank
                    if (_ssid.Score >= 90)
                    {
                        // Score bands: 90 and up gives the _3 image, 75–89 _2, 60–74 _1, below 60
                        // _0; a score of 80 gets _2 and 59 gets _0.
                        _ssid.imgRank.Source = new BitmapImage(new Uri("image/setting_wifiAnalyzer_recommendStar-connect_3.png", System.UriKind.Relative));
                    }
                    else if (_ssid.Score >= 75)
                    {
                        _ssid.imgRank.Source = new BitmapImage(new Uri("image/setting_wifiAnalyzer_recommendStar-connect_2.png", System.UriKind.Relative));
                    }
                    else if (_ssid.Score >= 60)
                    {
                        _ssid.imgRank.Source = new BitmapImage(new Uri("image/setting_wifiAnalyzer_recommendStar-connect_1.png", System.UriKind.Relative));
                    }
                    else
                    {
                        _ssid.imgRank.Source = new BitmapImage(new Uri("image/setting_wifiAnalyzer_recommendStar-connect_0.png", System.UriKind.Relative));
                    }

                    //lock
                    _ssid.imgPrivacy.Source = new BitmapImage(new Uri("image/setting_wifiAnalyzer_lock_connect.png", System.UriKind.Relative));

                    //Link Quality & SSID Name
                    _ssid.pbRssi.Foreground = _ssid.txtSsid.Foreground = _ssid.txtRSSI.Foreground= (Brush)bc.ConvertFrom("#009999");

                    // Connect
                    _ssid.txtConnectStatus.Text = "Connect";
                    // Connected items use teal #009999 and the "connect" image set; the else
                    // branch uses grey #525b5b and the plain set.
                    _ssid.txtConnectStatus.Foreground = (Brush)bc.ConvertFrom("#009999");
                    _ssid.imgConnect.Source = new BitmapImage(new Uri("image/setting_wifiAnalyzer_connectIcon_connect.png", System.UriKind.Relative));
                }
                else//Not on the connection mode
                {
                    //Rank
                    if (_ssid.Score >= 90)
                    {
                        // Same score bands as the connected branch, using the images without
                        // "-connect".
                        _ssid.imgRank.Source = new BitmapImage(new Uri("image/setting_wifiAnalyzer_recommendStar_3.png", System.UriKind.Relative));
                    }
                    else if (_ssid.Score >= 75)
                    {
                        _ssid.imgRank.Source = new BitmapImage(new Uri("image/setting_wifiAnalyzer_recommendStar_2.png", System.UriKind.Relative));
                    }
                    else if (_ssid.Score >= 60)
                    {
                        _ssid.imgRank.Source = new BitmapImage(new Uri("image/setting_wifiAnalyzer_recommendStar_1.png", System.UriKind.Relative));
                    }
                    else
                    {
                        _ssid.imgRank.Source = new BitmapImage(new Uri("image/setting_wifiAnalyzer_recommendStar_0.png", System.UriKind.Relative));
                    }


                    //lock
                    _ssid.imgPrivacy.Source = new BitmapImage(new Uri("image/setting_wifiAnalyzer_lock_none.png", System.UriKind.Relative));

                    //Link Quality & SSID Name
                    _ssid.pbRssi.Foreground = _ssid.txtSsid.Foreground = _ssid.txtRSSI.Foreground= (Brush)bc.ConvertFrom("#525b5b");

                    //Connect
                    _ssid.imgConnect.Source = new BitmapImage(new Uri("image/setting_wifiAnalyzer_connectIcon_none.png", System.UriKind.Relative));
                }
                //ssidItem.isEnSsidItem 為遮罩 隱藏進階sliderbar，並從原本的顯示變成當下滑鼠為手
                if (BasicSetting.IsAutoApSwitch)
                {
                    // Read again on every refresh, so changing BasicSetting.IsAutoApSwitch takes
                    // effect on the next RefreshEachItemData call.
                    _ssid.isEnSsidItem.Visibility = Visibility.Visible;
                    _ssid.grSsidItem.Cursor = System.Windows.Input.Cursors.Arrow;
                }
                else
                {
                    _ssid.isEnSsidItem.Visibility = Visibility.Hidden;
                    _ssid.grSsidItem.Cursor = System.Windows.Input.Cursors.Hand;
                }
            }
        }

        public void RemoveCurItemData()
        {
            // i only advances when an item is kept, because RemoveAt shifts later items down. With
            // three items, removing index 1 leaves i at 1 so the former index 2 is checked next.
            for (int i = 0; i < UIListSsidList.Count; )
            {
                SsidItem _ssidItem = UIListSsidList[i];
                // Drops items whose stored handle is no longer both shown and a profile entry,
                // which is the same test GetAllAccessPoint uses to add them.
                if (IsAccessPointShown(_ssidItem.GetpAccessPoint()) == false || IsProfileAccessPoint(_ssidItem.GetpAccessPoint()) == false)
                {
                    UIListSsidList.RemoveAt(i);
                    continue;
                }
                i++;
            }
        }

        //If the ssidItem has been created, we need to update its value.
        private Boolean IsSsidExist(ulong _pAccessPoint, string _Ssid, string _MacAddress, Int32 _nScore, UInt64 _nLinkQuality, UInt64 _nChCenterFrequency, Boolean _bPrivacy)
        {
            // Matching is by MAC address only, and the loop does not stop at the first match, so
            // every item with that MAC is updated. The stored SSID name and handle are left as
            // they were.
            Boolean ssidExist = false;
            foreach (SsidItem _ssidData in UIListSsidList)
            {
                if (_MacAddress == _ssidData.MacAddress)        //current ssid's mac address is equal to machine's new ssid mac address
                {
                    _ssidData.Score = _nScore;
                    _ssidData.LinkQuality = 
                        _nLinkQuality;
                    _ssidData.ChCenterFrequency = _nChCenterFrequency;
                    _ssidData.IsPrivacy = _bPrivacy;
                    // Connection state is queried with the handle from the current scan, not the
                    // one stored in the item.
                    _ssidData.IsConnected = IsAccessPointConnected(_pAccessPoint);
                    ssidExist = true;
                }
            }
            return ssidExist;
        }
    }
}
