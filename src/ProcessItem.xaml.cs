using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Dragon
{
    /// <summary>
    /// One row of the main list: a process that uses the network, its group, traffic, priority
    /// and lock. What the driver reports comes back through the Refresh functions, which
    /// ListNetworkProcess calls every 500 ms.
    /// </summary>
    public partial class ProcessItem : UserControl
    {
        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_SetRulePriority", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_SetRulePriority(UInt64 psrRule, UInt64 nPriority);

        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_SetRuleBlock", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_SetRuleBlock(UInt64 psrRule, [MarshalAs(UnmanagedType.I1)] bool _blBlock);

        /// <summary>
        /// What ReverseDLLAdapter2UI gives when no adapter matches.
        /// </summary>
        private const int UNDEFINED = 255;

        public ModeType modeType;
        /// <summary>
        /// The group the process has apart from the user-defined list; SetUsrDefModeType(false)
        /// goes back to it.
        /// </summary>
        private ModeType userDefType;
        /// <summary>
        /// The group the row was created with, apart from the user's lists. Reset2Default and a
        /// removed group choice go back to it; a process that only the user had grouped becomes
        /// UNKNOW_TYPE until it is classified again.
        /// </summary>
        private ModeType defaultModeType;
        private UInt64 psrRule;
        private String processName;
        private Int32 curPriority = (Int32)Priority.LOW;
        private bool isUserSetPriority = false;
        private bool isBWLock = false;
        /// <summary>
        /// Set while the code, not the user, changes the priority box.
        /// </summary>
        private bool isRefreshingUI = false;

        public bool IsUserChanged { get; set; }

        /// <summary>
        /// The group change the user made, for ListAllProcess.Add2UsrGameList to take.
        /// </summary>
        public UsrGameGroupStatus UsrGroupStatus { get; set; }

        public ProcessItem(UInt64 _psrRule, String _processName, String _processPath, uint _nMaxDN, uint _nMaxUP, ModeType _modeType, ModeType _userDefType)
        {
            InitializeComponent();
            psrRule = _psrRule;
            processName = _processName;
            modeType = _modeType;
            userDefType = _userDefType;

            ModeType baseType = (_modeType == ModeType.USERDEF_TYPE) ? _userDefType : _modeType;
            defaultModeType = IsUsrGroup(baseType) ? ModeType.UNKNOW_TYPE : baseType;

            txtProcessName.Text = processName;
            txtProcessName.ToolTip = _processPath;
            imgProcess.Source = GetProcessIcon(_processPath);
            cbPriority.ItemsSource = new Priority[] { Priority.HIGH, Priority.MID, Priority.LOW, Priority.RT_LOWEST, Priority.NOBLOCK, Priority.LOWEST };
            CheckMaxBW(_nMaxDN, _nMaxUP);
            RefreshGroupUI(true, UNDEFINED, 0);
        }

        public ModeType GetProcessItemMode()
        {
            return modeType;
        }

        public String GetProcessName()
        {
            return processName;
        }

        public UInt64 GetPsrRule()
        {
            return psrRule;
        }

        public Int32 GetPriority()
        {
            return curPriority;
        }

        /// <summary>
        /// HIGH (1) sorts first, down to NOBLOCK (5); LOWEST (0) sorts last.
        /// </summary>
        public Int32 GetSortPriority()
        {
            Int32 nSortPriority = curPriority;
            if (curPriority == (Int32)Priority.LOWEST)
            {
                nSortPriority = (Int32)Priority.NOBLOCK + 1;
            }
            return nSortPriority;
        }

        /// <summary>
        /// Leaves a priority the user set as it is.
        /// </summary>
        public void SetCurPriority(Int32 nPriority)
        {
            if (!isUserSetPriority)
            {
                SetCurPriorityForce(nPriority, false);
            }
        }

        /// <summary>
        /// Sends the priority to the driver whatever the user set. With isShowNow the row shows it
        /// at once; otherwise it shows at the next refresh, as the driver reports it.
        /// </summary>
        public void SetCurPriorityForce(Int32 nPriority, bool isShowNow)
        {
            curPriority = nPriority;
            API_SetRulePriority(psrRule, (UInt64)nPriority);
            if (isShowNow)
            {
                RefreshUIPriority((UInt64)nPriority);
            }
        }

        public bool GetUserSetPriority()
        {
            return isUserSetPriority;
        }

        public void SetUserSetPriority(bool isUserSet)
        {
            isUserSetPriority = isUserSet;
        }

        public void EnablePriorityButton(bool isEnable)
        {
            cbPriority.IsEnabled = isEnable;
        }

        /// <summary>
        /// Setting it blocks or frees the process in the driver.
        /// </summary>
        public bool IsBWLock
        {
            get { return isBWLock; }
            set
            {
                isBWLock = value;
                API_SetRuleBlock(psrRule, isBWLock);
            }
        }

        /// <summary>
        /// On: the process is in the user-defined list. Off: back to the group it has apart from
        /// that list.
        /// </summary>
        public void SetUsrDefModeType(bool isUsrDef)
        {
            if (isUsrDef)
            {
                if (modeType != ModeType.USERDEF_TYPE)
                {
                    userDefType = modeType;
                }
                modeType = ModeType.USERDEF_TYPE;
            }
            else if (modeType == ModeType.USERDEF_TYPE)
            {
                modeType = userDefType;
            }
        }

        /// <summary>
        /// Drops what the user changed on this row: the priority, the lock and the group.
        /// </summary>
        public void Reset2Default()
        {
            isUserSetPriority = false;
            IsUserChanged = false;
            IsBWLock = false;
            modeType = defaultModeType;
            userDefType = defaultModeType;
            UsrGroupStatus = UsrGameGroupStatus.NOCHANGE;
        }

        /// <summary>
        /// The maxima that the traffic bars scale to.
        /// </summary>
        public void CheckMaxBW(uint _nMaxDN, uint _nMaxUP)
        {
            pbDownload.Maximum = _nMaxDN;
            pbUpload.Maximum = _nMaxUP;
        }

        /// <summary>
        /// Shows the priority that the driver reports and keeps it as the row's priority.
        /// </summary>
        public void RefreshUIPriority(UInt64 nPriority)
        {
            curPriority = (Int32)nPriority;
            isRefreshingUI = true;
            cbPriority.SelectedItem = (Priority)nPriority;
            isRefreshingUI = false;
        }

        public void RefreshUIBWLock(UInt64 nBlock)
        {
            cbBWLock.IsChecked = (nBlock != 0);
        }

        public void RefreshUIBW(UInt64 nDownload, UInt64 nUpload)
        {
            pbDownload.Value = nDownload;
            pbUpload.Value = nUpload;
            txtDownload.Text = nDownload.ToString() + " kbps";
            txtUpload.Text = nUpload.ToString() + " kbps";
        }

        public void RefreshUIBWLimit(UInt64 nSendLimit, UInt64 nRecvLimit)
        {
            grTraffic.ToolTip = String.Format("Download limit: {0} kbps, upload limit: {1} kbps", nRecvLimit, nSendLimit);
        }

        /// <summary>
        /// Shows the group, or with CrossFire on the adapter the priority is bound to: adapterId is
        /// the UI index and adapterType 0 discrete, 1 integrated, 2 Wi-Fi.
        /// </summary>
        public void RefreshGroupUI(bool isShowGroup, int adapterId, int adapterType)
        {
            if (isShowGroup)
            {
                txtGroup.Text = GetGroupName(modeType);
            }
            else
            {
                string strAdapter = (adapterId == UNDEFINED) ? "-" : (adapterId + 1).ToString();
                string strType = "Discrete";
                if (adapterType == (int)SystemInfo.NICType.LAN_INTEGRATED)
                {
                    strType = "Integrated";
                }
                else if (adapterType == (int)SystemInfo.NICType.WIRELESS_LAN)
                {
                    strType = "Wi-Fi";
                }
                txtGroup.Text = "Adapter " + strAdapter + " (" + strType + ")";
            }
        }

        private static string GetGroupName(ModeType _modeType)
        {
            switch (_modeType)
            {
                case ModeType.GAME_TYPE: return "Game";
                case ModeType.USRGAME_TYPE: return "Game (user)";
                case ModeType.STREAM_TYPE: return "Stream";
                case ModeType.USRSTREAM_TYPE: return "Stream (user)";
                case ModeType.BROWSER_TYPE: return "Browser";
                case ModeType.USRBROWSER_TYPE: return "Browser (user)";
                case ModeType.COMMERCIAL_TYPE: return "Commercial";
                case ModeType.USRCOMMERCIAL_TYPE: return "Commercial (user)";
                case ModeType.BT_TYPE: return "BT";
                case ModeType.USRBT_TYPE: return "BT (user)";
                case ModeType.USERDEF_TYPE: return "User defined";
                default: return "Unknown";
            }
        }

        private static bool IsUsrGroup(ModeType _modeType)
        {
            return _modeType == ModeType.USRGAME_TYPE || _modeType == ModeType.USRSTREAM_TYPE
                || _modeType == ModeType.USRBROWSER_TYPE || _modeType == ModeType.USRCOMMERCIAL_TYPE
                || _modeType == ModeType.USRBT_TYPE;
        }

        /// <summary>
        /// The icon of the process's file, or none when the file cannot be read.
        /// </summary>
        private static ImageSource GetProcessIcon(String _processPath)
        {
            try
            {
                using (System.Drawing.Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(_processPath))
                {
                    return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A priority the user chooses stays in the current mode and is kept under it
        /// (SaveGroupProcessInfo); only a block set by hand switches the program to Advanced.
        /// </summary>
        private void cbPriority_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isRefreshingUI || cbPriority.SelectedItem == null)
            {
                return;
            }
            SetCurPriorityForce((Int32)(Priority)cbPriority.SelectedItem, false);
            isUserSetPriority = true;
        }

        private void cbBWLock_Click(object sender, RoutedEventArgs e)
        {
            IsBWLock = (cbBWLock.IsChecked == true);
            IsUserChanged = true;
        }

        /// <summary>
        /// A user-defined process keeps its place; it leaves that group through the user-defined
        /// page.
        /// </summary>
        private void txtGroup_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = (modeType == ModeType.USERDEF_TYPE);
        }

        private void miGroup_Click(object sender, RoutedEventArgs e)
        {
            modeType = (ModeType)((MenuItem)sender).Tag;
            UsrGroupStatus = UsrGameGroupStatus.ADD;
        }

        private void miGroupDefault_Click(object sender, RoutedEventArgs e)
        {
            modeType = defaultModeType;
            UsrGroupStatus = UsrGameGroupStatus.REMOVE;
        }
    }
}
