/*
 * Hosts a settings panel whose sections fold open one at a time: each section button either opens
 * its own section or, if it is already open, collapses everything, and UIDisplayChanged does that
 * switch. Three DispatcherTimers run in the background. One reads diagnostic messages from the
 * native RtBWCtrlMid library into a list. One checks every second whether the CF feature is still
 * supported, to show or hide its button. One rebuilds and sorts the access point list every five
 * seconds. The shared SystemInfo, ListNetworkProcess and ListAccessPointSsid objects come in
 * through the constructor and are handed on to the child controls created when a section opens.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using Dragon;
using Dragon.Properties;

namespace Dragon
{
    public partial class SettingPage : UserControl
    {
        /// <summary>
        /// Sections of the panel, and which one is open. ALLCOLLAPSED is 0, so a fresh curPage
        /// field already means that nothing is open. UNDEFINED has no case of its own and takes the
        /// default branch in UIDisplayChanged.
        /// </summary>
        enum UISettingPage // Page
        {
            ALLCOLLAPSED = 0,
            CFSETTINGPAGE,
            WASETTINGPAGE,
            SILENTMODEPAGE,
            ADVSETTING,
            LOGVIEWPAGE,
            UNDEFINED,
        }

        /// <summary>
        /// The entry points below are cdecl exports of the native library. Int results are
        /// marshalled as 4-byte I4 values and bool results as 1-byte I1 values.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_IsCrossFireSupported", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int API_IsCrossFireSupported();

        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_EnableCrossFire", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern void API_EnableCrossFire(bool _blEnabled);

        /// <summary>
        /// The native side writes a UTF-16 string into the caller's StringBuilder, so the caller
        /// must give it enough capacity before the call.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_GetDiagMsg", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_GetDiagMsg([MarshalAs(UnmanagedType.LPWStr)] StringBuilder strBuilder);

        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_SwitchPriority2CF", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool API_SwitchPriority2CF(bool isModifyRollBack, byte nPriority);

        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_GetDiagMsgCount", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int API_GetDiagMsgCount();

        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_EnableDiagMsg", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern void API_EnableDiagMsg(bool _blEnabled);

        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_IsCrossFireEnabled", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool API_IsCrossFireEnabled();

        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_SetWIFISpeed", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_SetWIFISpeed(UInt32 _unWifiSpeed);

        /// <summary>
        /// Log timer, set to tick every second in InitSettingPage and started or stopped only
        /// through EnableLogTimer.
        /// </summary>
        DispatcherTimer timerLog = new DispatcherTimer();
        /// <summary>
        /// Ticks every second from construction onward and keeps the CF button in step with
        /// SystemInfo.IsCFSupported.
        /// </summary>
        DispatcherTimer timerCFSupported = new DispatcherTimer();
        /// <summary>
        /// Ticks every five seconds. It is stopped by Close and started again by Open.
        /// </summary>
        DispatcherTimer timerWiFiAnalyzer = new DispatcherTimer();

        private SystemInfo systemInfo;
        private ListNetworkProcess listNetworkProcess;
        private ListAccessPointSsid listAccessPointSsid;
        /// <summary>
        /// The section that is open now. It is written only by UIDisplayChanged and is read by
        /// every toggle handler to decide between opening and collapsing.
        /// </summary>
        private UISettingPage curPage;

        /// <summary>
        /// Log timer tick: fetches one diagnostic message from the native library and appends it to
        /// lvDiag.
        /// </summary>
        void timerDiagMsg_Elapsed(object sender, EventArgs e)
        {
            API_GetDiagMsgCount();

            // A buffer of 255 characters that API_GetDiagMsg writes the next message into.
            StringBuilder strBuilder = new StringBuilder(255);
            API_GetDiagMsg(strBuilder);

            this.Dispatcher.Invoke(new Action(() =>
                {
                    // The comparison is case-sensitive, so only the exact text "EMPTY" is skipped
                    // and nothing is added on that tick.
                    if (String.Compare(strBuilder.ToString(), "EMPTY", false) != 0)
                    {
                        lvDiag.Items.Add(strBuilder);
                        // Scrolls to the last item so that the newest message stays in view as the
                        // list grows.
                        lvDiag.ScrollIntoView(lvDiag.Items[lvDiag.Items.Count-1]);
                    }
                }));
        }

        /// <summary>
        /// Polls CF support once a second. When CF is supported it shows the button. When it is
        /// not, it hides the button and first collapses the CF section if that section is open.
        /// </summary>
        void timerCFSupported_Elapsed(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (systemInfo.IsCFSupported())
                {
                    bnCFPrioritySetting.Visibility = Visibility.Visible;
                    // Only in the REMOTE_DEPLOY_TYPE group, and only when the native library
                    // reports CF as enabled, is the local flag set to true. This path never sets
                    // it back to false.
                    if (BasicSetting.UserSelectGroup == ModeType.REMOTE_DEPLOY_TYPE && true == API_IsCrossFireEnabled())
                    {
                        if (systemInfo.IsEnableCrossFire == false)
                        {
                            systemInfo.IsEnableCrossFire = true;
                        }
                    }
                }
                else
                {
                    // The open section is collapsed before its button is hidden, so the CF section
                    // never stays open without its button.
                    if (UISettingPage.CFSETTINGPAGE == curPage)
                    {
                        UIDisplayChanged(UISettingPage.ALLCOLLAPSED);
                    }
                    bnCFPrioritySetting.Visibility = Visibility.Collapsed;
                }
            }));
        }

        /// <summary>
        /// The access point list is refreshed in a fixed order: fetch, remove the current item's
        /// data, sort by score, refresh each item. The refreshed list is then bound to the ListView
        /// again.
        /// </summary>
        void timerWiFiAnalyzer_Elapsed(object sender, EventArgs e)
        {
            listAccessPointSsid.GetAllAccessPoint();
            listAccessPointSsid.RemoveCurItemData();
            listAccessPointSsid.SortByScore();
            listAccessPointSsid.RefreshEachItemData();

            lvListAccessPointSsid.ItemsSource = listAccessPointSsid.UIListSsidList;
        }

        /// <summary>
        /// Wires the three timers and sets the auto-AP-switch image from the saved setting. It runs
        /// from the constructor once the fields are assigned, because it reads systemInfo.
        /// </summary>
        void InitSettingPage()
        {
            // The Tick handler is attached only here, so EnableLogTimer can start and stop the
            // timer without attaching it again.
            timerLog.Tick += new EventHandler(timerDiagMsg_Elapsed);
            timerLog.Interval = new TimeSpan(0, 0, 1);
            // The log timer starts at once only if diagnostic view was left on. Otherwise it
            // starts when the log section opens.
            if (systemInfo.IsEnableDiagView)
            {
                EnableLogTimer(true);
            }

            if (BasicSetting.IsAutoApSwitch)
            {
                imgAutoChangeAPSwitch.Source = new BitmapImage(new Uri("image/SP_CF_switch_on.png", UriKind.Relative));
            }
            else
            {
                imgAutoChangeAPSwitch.Source = new BitmapImage(new Uri("image/SP_CF_switch_off.png", UriKind.Relative));

            }
            timerCFSupported.Tick += new EventHandler(timerCFSupported_Elapsed);
            timerCFSupported.Interval = new TimeSpan(0, 0, 1);
            timerCFSupported.Start();

            timerWiFiAnalyzer.Tick += new EventHandler(timerWiFiAnalyzer_Elapsed);
            timerWiFiAnalyzer.Interval = new TimeSpan(0, 0, 5);
            timerWiFiAnalyzer.Start();
        }

        /// <summary>
        /// Stops the WiFi analyzer timer. The access point list is closed only when auto AP
        /// switching is off.
        /// </summary>
        public void Close()
        {
            if (!BasicSetting.IsAutoApSwitch)
            {
                listAccessPointSsid.Close();
            }
            
            timerWiFiAnalyzer.Stop();
        }

        /// <summary>
        /// Opens the access point list and restarts the analyzer timer. Unlike Close, it does not
        /// check IsAutoApSwitch.
        /// </summary>
        public void Open()
        {
            listAccessPointSsid.Open();
            timerWiFiAnalyzer.Start();
        }

        public SettingPage(SystemInfo _systemInfo, ListNetworkProcess _listNetworkProcess, ListAccessPointSsid _listAccessPointSsid)
        {
            // InitializeComponent must run first so that the named controls exist before
            // InitSettingPage sets imgAutoChangeAPSwitch.Source.
            this.InitializeComponent();
            systemInfo = _systemInfo;
            listNetworkProcess = _listNetworkProcess;
            listAccessPointSsid = _listAccessPointSsid;
            InitSettingPage();
        }

        public void EnableLogTimer(bool isEnable)
        {
            if (isEnable)
            {
                timerLog.Start();
            }
            else
            {
                timerLog.Stop();
            }
        }

        /// <summary>
        /// Tells the native library and keeps IsAutoPriority as the inverse of IsEnableCrossFire.
        /// For example, passing true gives IsEnableCrossFire true and IsAutoPriority false.
        /// </summary>
        private void EnableCrossFire(bool isEnable)
        {
            API_EnableCrossFire(isEnable);
            systemInfo.IsAutoPriority = !isEnable;
            systemInfo.IsEnableCrossFire = isEnable;
        }

        private void bnWifiSpeedConfirm_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Toggle: clicking while the log section is open collapses everything. From any other
        /// state it opens the log section.
        /// </summary>
        private void bnLogMsg_Click(object sender, RoutedEventArgs e)
        {
            if (curPage == UISettingPage.LOGVIEWPAGE)
            {
                UIDisplayChanged(UISettingPage.ALLCOLLAPSED);
            }
            else
            {
                UIDisplayChanged(UISettingPage.LOGVIEWPAGE);
            }
        }

        private void bnSilentSetting_Click(object sender, RoutedEventArgs e)
        {
            if (curPage == UISettingPage.SILENTMODEPAGE)
            {
                UIDisplayChanged(UISettingPage.ALLCOLLAPSED);
            }
            else
            {
                UIDisplayChanged(UISettingPage.SILENTMODEPAGE);
            }
        }

        /// <summary>
        /// Opening the CF section depends on systemInfo.GetCFSupported returning 0. Any other code
        /// shows the resource error message and leaves curPage unchanged. Collapsing needs no
        /// check.
        /// </summary>
        private void bnCFPrioritySetting_Click(object sender, RoutedEventArgs e)
        {
            if (curPage == UISettingPage.CFSETTINGPAGE)
            {
                UIDisplayChanged(UISettingPage.ALLCOLLAPSED);
            }
            else
            {
                int nErrCode = systemInfo.GetCFSupported();
                if (0 == nErrCode)
                {
                    UIDisplayChanged(UISettingPage.CFSETTINGPAGE);
                }
                else
                {
                    MessageBox.Show(Dragon.Properties.Resources.mb_RowStorm_ErrMsg);
                }
            }
        }

        /// <summary>
        /// Turns diagnostic logging on or off in both places, the native library and SystemInfo,
        /// and starts or stops the log timer to match. lvDiag is cleared either way, so each
        /// opening of the log section starts with an empty list.
        /// </summary>
        private void EnableLogView(bool _isEnable)
        {
            if (true == _isEnable)
            {
                // Native messages are enabled before the timer starts, so the first tick already
                // reads from an active source.
                API_EnableDiagMsg(true);
                systemInfo.IsEnableDiagView = true;
                lvDiag.Items.Clear();
                EnableLogTimer(true);
            }
            else
            {
                API_EnableDiagMsg(false);
                lvDiag.Items.Clear();
                systemInfo.IsEnableDiagView = false;
                EnableLogTimer(false);
            }
        }

        /// <summary>
        /// The one place that switches sections. It sets curPage, collapses every section, resets
        /// all buttons to their folded look, and then shows and highlights only the chosen section.
        /// It finishes with UIPositionChanged.
        /// </summary>
        private void UIDisplayChanged(UISettingPage _curPage)
        {
            // Change page.
            curPage = _curPage;
            grPriSetting.Visibility = Visibility.Collapsed;
            // The hosted child controls are removed here, and the switch below builds a new
            // CFPriSetting, UsrDefPage or SP_AdvSetting each time a section opens.
            // grWiFiAnalyzerSetting is only hidden, so its content is kept.
            if (grPriSetting.Children.Count > 0)
            {
                grPriSetting.Children.Clear();
            }

            grWiFiAnalyzerSetting.Visibility = Visibility.Collapsed;

            grUsrDefinedSetting.Visibility = Visibility.Collapsed;
            if (grUsrDefinedSetting.Children.Count > 0)
            {
                grUsrDefinedSetting.Children.Clear();
            }

            grAdvSetting.Visibility = Visibility.Collapsed;
            if (grAdvSetting.Children.Count > 0)
            {
                grAdvSetting.Children.Clear();
            }

            lvDiag.Visibility = Visibility.Collapsed;

            // Update all button status.
            imgCFDropDown.Source = new BitmapImage(new Uri("image/btn_unfold.png", UriKind.Relative));
            imgWADropDown.Source = new BitmapImage(new Uri("image/btn_unfold.png", UriKind.Relative));
            imgUsrDefinedDropDown.Source = new BitmapImage(new Uri("image/btn_unfold.png", UriKind.Relative));
            imgAdvSetting.Source = new BitmapImage(new Uri("image/btn_unfold.png", UriKind.Relative));
            imgLogMsg.Source = new BitmapImage(new Uri("image/btn_unfold.png", UriKind.Relative));

            // Hide all button background images.
            imgBtnCFPrioritySetting.Visibility = Visibility.Hidden;
            imgBtnWiFiAnalyzerSetting.Visibility = Visibility.Hidden;
            imgBtnUsrDefinedSetting.Visibility = Visibility.Hidden;
            imgBtnAdvSetting.Visibility = Visibility.Hidden;
            imgBtnLogMsg.Visibility = Visibility.Hidden;

            // Change related UI setting.
            switch (_curPage)
            {
                // In REMOTE_DEPLOY_TYPE the whole CF priority control is disabled. Further down,
                // only the reset button of the advanced section is disabled.
                case UISettingPage.CFSETTINGPAGE:
                    grPriSetting.Visibility = Visibility.Visible;
                    CFPriSetting curCFPriSetting = new CFPriSetting(systemInfo);
                    grPriSetting.Children.Add(curCFPriSetting);
                    if (BasicSetting.UserSelectGroup == ModeType.REMOTE_DEPLOY_TYPE)
                    {
                        curCFPriSetting.IsEnabled = false;
                    }
                    imgCFDropDown.Source = new BitmapImage(new Uri("image/btn_fold.png", UriKind.Relative));
                    imgBtnCFPrioritySetting.Visibility = Visibility.Visible;

                    // Every section except the log section calls EnableLogView(false). For
                    // example, with the log open, clicking Advanced calls
                    // UIDisplayChanged(ADVSETTING): lvDiag is hidden, the native messages are
                    // turned off, the list is cleared and the log timer stops.
                    EnableLogView(false);
                    break;
                case UISettingPage.WASETTINGPAGE:
                    grWiFiAnalyzerSetting.Visibility = Visibility.Visible;
                    imgWADropDown.Source = new BitmapImage(new Uri("image/btn_fold.png", UriKind.Relative));
                    imgBtnWiFiAnalyzerSetting.Visibility = Visibility.Visible;
                    EnableLogView(false);
                    break;
                case UISettingPage.SILENTMODEPAGE:
                    grUsrDefinedSetting.Visibility = Visibility.Visible;
                    // The silent mode section hosts UsrDefPage and passes it both the system info
                    // and the network process list.
                    UsrDefPage curUsrDefPage = new UsrDefPage(systemInfo, listNetworkProcess);
                    grUsrDefinedSetting.Children.Add(curUsrDefPage);
                    imgUsrDefinedDropDown.Source = new BitmapImage(new Uri("image/btn_fold.png", UriKind.Relative));
                    imgBtnUsrDefinedSetting.Visibility = Visibility.Visible;

                    EnableLogView(false);
                    break;
                case UISettingPage.ADVSETTING:
                    grAdvSetting.Visibility = Visibility.Visible;
                    SP_AdvSetting curAdvSetting = new SP_AdvSetting(systemInfo, listNetworkProcess);
                    grAdvSetting.Children.Add(curAdvSetting);
                    if (BasicSetting.UserSelectGroup == ModeType.REMOTE_DEPLOY_TYPE)
                    {
                        curAdvSetting.bnReset.IsEnabled = false;
                    }
                    imgAdvSetting.Source = new BitmapImage(new Uri("image/btn_fold.png", UriKind.Relative));
                    imgBtnAdvSetting.Visibility = Visibility.Visible;

                    EnableLogView(false);
                    break;
                case UISettingPage.LOGVIEWPAGE:
                    lvDiag.Visibility = Visibility.Visible;
                    imgLogMsg.Source = new BitmapImage(new Uri("image/btn_fold.png", UriKind.Relative));
                    imgBtnLogMsg.Visibility = Visibility.Visible;

                    // This is the only case that turns diagnostic logging on.
                    EnableLogView(true);
                    break;
                case UISettingPage.ALLCOLLAPSED:
                // ALLCOLLAPSED, UNDEFINED and any other value show nothing and turn logging off.
                default:
                    EnableLogView(false);
                    break;
            }
            UIPositionChanged(_curPage);
        }

        /// <summary>
        /// Sets the margins of the CF button, the WiFi analyzer button and the four section
        /// containers for the given section. As written, every case sets all six margins to zero.
        /// </summary>
        private void UIPositionChanged(UISettingPage _curPage)
        {
            switch (_curPage)
            {
                case UISettingPage.ALLCOLLAPSED:
                    bnCFPrioritySetting.Margin = new Thickness(0, 0, 0, 0);
                    grPriSetting.Margin = new Thickness(0, 0, 0, 0);
                    bnWiFiAnalyzerSetting.Margin = new Thickness(0, 0, 0, 0);
                    grWiFiAnalyzerSetting.Margin = new Thickness(0, 0, 0, 0);
                    grUsrDefinedSetting.Margin = new Thickness(0, 0, 0, 0);
                    lvDiag.Margin = new Thickness(0, 0, 0, 0);
                    break;
                case UISettingPage.CFSETTINGPAGE:
                    bnCFPrioritySetting.Margin = new Thickness(0, 0, 0, 0);
                    grPriSetting.Margin = new Thickness(0, 0, 0, 0);
                    bnWiFiAnalyzerSetting.Margin = new Thickness(0, 0, 0, 0);
                    grWiFiAnalyzerSetting.Margin = new Thickness(0, 0, 0, 0);
                    grUsrDefinedSetting.Margin = new Thickness(0, 0, 0, 0);
                    lvDiag.Margin = new Thickness(0, 0, 0, 0);
                    break;
                case UISettingPage.WASETTINGPAGE:
                    bnCFPrioritySetting.Margin = new Thickness(0, 0, 0, 0);
                    grPriSetting.Margin = new Thickness(0, 0, 0, 0);
                    bnWiFiAnalyzerSetting.Margin = new Thickness(0, 0, 0, 0);
                    grWiFiAnalyzerSetting.Margin = new Thickness(0, 0, 0, 0);
                    grUsrDefinedSetting.Margin = new Thickness(0, 0, 0, 0);
                    lvDiag.Margin = new Thickness(0, 0, 0, 0);
                    break;
                case UISettingPage.SILENTMODEPAGE:
                    bnCFPrioritySetting.Margin = new Thickness(0, 0, 0, 0);
                    grPriSetting.Margin = new Thickness(0, 0, 0, 0);
                    bnWiFiAnalyzerSetting.Margin = new Thickness(0, 0, 0, 0);
                    grWiFiAnalyzerSetting.Margin = new Thickness(0, 0, 0, 0);
                    grUsrDefinedSetting.Margin = new Thickness(0, 0, 0, 0);
                    lvDiag.Margin = new Thickness(0, 0, 0, 0);
                    break;
                case UISettingPage.ADVSETTING:
                    bnCFPrioritySetting.Margin = new Thickness(0, 0, 0, 0);
                    grPriSetting.Margin = new Thickness(0, 0, 0, 0);
                    bnWiFiAnalyzerSetting.Margin = new Thickness(0, 0, 0, 0);
                    grWiFiAnalyzerSetting.Margin = new Thickness(0, 0, 0, 0);
                    grUsrDefinedSetting.Margin = new Thickness(0, 0, 0, 0);
                    lvDiag.Margin = new Thickness(0, 0, 0, 0);
                    break;
                case UISettingPage.LOGVIEWPAGE:
                    bnCFPrioritySetting.Margin = new Thickness(0, 0, 0, 0);
                    grPriSetting.Margin = new Thickness(0, 0, 0, 0);
                    bnWiFiAnalyzerSetting.Margin = new Thickness(0, 0, 0, 0);
                    grWiFiAnalyzerSetting.Margin = new Thickness(0, 0, 0, 0);
                    grUsrDefinedSetting.Margin = new Thickness(0, 0, 0, 0);
                    lvDiag.Margin = new Thickness(0, 0, 0, 0);
                    break;
                default:
                    bnCFPrioritySetting.Margin = new Thickness(0, 0, 0, 0);
                    grPriSetting.Margin = new Thickness(0, 0, 0, 0);
                    bnWiFiAnalyzerSetting.Margin = new Thickness(0, 0, 0, 0);
                    grWiFiAnalyzerSetting.Margin = new Thickness(0, 0, 0, 0);
                    grUsrDefinedSetting.Margin = new Thickness(0, 0, 0, 0);
                    lvDiag.Margin = new Thickness(0, 0, 0, 0);
                    break;
            }
        }

        /// <summary>
        /// Opens or collapses SILENTMODEPAGE, the same as bnSilentSetting_Click.
        /// </summary>
        private void bnUsrDefinedSetting_Click(object sender, RoutedEventArgs e)
        {
            if (curPage == UISettingPage.SILENTMODEPAGE)
            {
                UIDisplayChanged(UISettingPage.ALLCOLLAPSED);
            }
            else
            {
                UIDisplayChanged(UISettingPage.SILENTMODEPAGE);
            }
        }

        /// <summary>
        /// Runs only after the user answers Yes. The network process list is reset to defaults
        /// first, then the system info. Answering No changes nothing.
        /// </summary>
        private void bnReset_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are you sure want to reset all setting to default?","Question", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                listNetworkProcess.Reset2Default();
                systemInfo.Reset2Default();
            }
        }

        /// <summary>
        /// Toggle for the advanced section: collapses everything if the section is open, otherwise
        /// opens it.
        /// </summary>
        private void bnAdvSetting_Click(object sender, RoutedEventArgs e)
        {
            if (curPage == UISettingPage.ADVSETTING)
            {
                UIDisplayChanged(UISettingPage.ALLCOLLAPSED);
            }
            else
            {
                UIDisplayChanged(UISettingPage.ADVSETTING);
            }
        }

        /// <summary>
        /// Toggle for the WiFi analyzer section. This section only shows its existing grid and
        /// creates no child control.
        /// </summary>
        private void bnWiFiAnalyzerSetting_Click(object sender, RoutedEventArgs e)
        {
            if (curPage == UISettingPage.WASETTINGPAGE)
            {
                UIDisplayChanged(UISettingPage.ALLCOLLAPSED);
            }
            else
            {
                UIDisplayChanged(UISettingPage.WASETTINGPAGE);
            }
        }

        /// <summary>
        /// Flips BasicSetting.IsAutoApSwitch and updates every SsidItem in the list now bound to
        /// match.
        /// </summary>
        private void bnEnAutoChangeAP_Click(object sender, RoutedEventArgs e)
        {
            // The image is chosen from the value before the flip, so it shows the new state. For
            // example, if switching was on, the "off" image is set and the flag then becomes
            // false.
            if (BasicSetting.IsAutoApSwitch)
            {
                imgAutoChangeAPSwitch.Source = new BitmapImage(new Uri("image/SP_CF_switch_off.png", UriKind.Relative));
            }
            else
            {
                imgAutoChangeAPSwitch.Source = new BitmapImage(new Uri("image/SP_CF_switch_on.png", UriKind.Relative));
            }
            BasicSetting.IsAutoApSwitch = !BasicSetting.IsAutoApSwitch;

            // With auto switching on, each item shows its isEnSsidItem marker and an arrow cursor.
            // With it off, the marker is hidden and the cursor becomes a hand.
            foreach (SsidItem curSsidItem in listAccessPointSsid.UIListSsidList)
            {
                if (BasicSetting.IsAutoApSwitch)
                {
                    curSsidItem.isEnSsidItem.Visibility = Visibility.Visible;
                }
                else
                {
                    curSsidItem.isEnSsidItem.Visibility = Visibility.Hidden;
                }

                if (BasicSetting.IsAutoApSwitch)
                {
                    curSsidItem.grSsidItem.Cursor = System.Windows.Input.Cursors.Arrow;
                }
                else
                {
                    curSsidItem.grSsidItem.Cursor = System.Windows.Input.Cursors.Hand;
                }
            }
        }
    }
}
