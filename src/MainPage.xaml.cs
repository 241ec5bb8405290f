using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Dragon
{
    /// <summary>
    /// The main tab: the processes that use the network, how they are sorted, and the mode.
    /// </summary>
    public partial class MainPage : UserControl
    {
        private ListNetworkProcess listNetworkProcess;
        private SystemInfo systemInfo;
        /// <summary>
        /// ListNetworkProcess switches the mode to USR_SEL_ADVANCED by itself once the user blocks
        /// or frees a row, so the mode choice is brought up to date every 500 ms.
        /// </summary>
        private DispatcherTimer timerRefreshMode = new DispatcherTimer();

        public MainPage(ListNetworkProcess _listNetworkProcess, SystemInfo _systemInfo)
        {
            InitializeComponent();
            listNetworkProcess = _listNetworkProcess;
            systemInfo = _systemInfo;

            BindProcessList();
            RefreshModeUI();

            timerRefreshMode.Interval = TimeSpan.FromMilliseconds(500);
            timerRefreshMode.Tick += new EventHandler(TimerRefreshModeTick);
            timerRefreshMode.Start();
        }

        /// <summary>
        /// Each sort replaces UIListProcessList with a new collection, so the list binds again
        /// after it.
        /// </summary>
        private void BindProcessList()
        {
            lvProcessList.ItemsSource = listNetworkProcess.UIListProcessList;
        }

        private void TimerRefreshModeTick(object sender, EventArgs e)
        {
            RefreshModeUI();
        }

        /// <summary>
        /// Checks the current mode's choice. Under Advanced no choice is checked and the word
        /// shows instead; under remote deploy no choice can be made.
        /// </summary>
        private void RefreshModeUI()
        {
            ModeType curMode = systemInfo.UsrSelModeType;
            foreach (RadioButton rbMode in spMode.Children.OfType<RadioButton>())
            {
                rbMode.IsChecked = ((ModeType)rbMode.Tag == curMode);
            }
            txtAdvanced.Visibility = (curMode == ModeType.USR_SEL_ADVANCED) ? Visibility.Visible : Visibility.Collapsed;
            spMode.IsEnabled = (BasicSetting.UserSelectGroup != ModeType.REMOTE_DEPLOY_TYPE);
        }

        /// <summary>
        /// The user's choices are saved under the mode the user had chosen, which under Advanced
        /// is the mode they were made in, before the new mode applies to every row.
        /// </summary>
        private void rbMode_Click(object sender, RoutedEventArgs e)
        {
            ModeType newMode = (ModeType)((RadioButton)sender).Tag;
            if (newMode != systemInfo.UsrSelModeType)
            {
                listNetworkProcess.SaveGroupProcessInfo(BasicSetting.UserSelectGroup);
                systemInfo.UsrSelModeType = newMode;
                BasicSetting.UserSelectGroup = newMode;
                listNetworkProcess.UserSelectModeChanged();
            }
            RefreshModeUI();
        }

        private void bnSortName_Click(object sender, RoutedEventArgs e)
        {
            listNetworkProcess.SortByName();
            BindProcessList();
        }

        private void bnSortGroup_Click(object sender, RoutedEventArgs e)
        {
            listNetworkProcess.SortByGroup();
            BindProcessList();
        }

        private void bnSortPriority_Click(object sender, RoutedEventArgs e)
        {
            listNetworkProcess.SortByPriority();
            BindProcessList();
        }

        private void bnSortBlock_Click(object sender, RoutedEventArgs e)
        {
            listNetworkProcess.SortByBlock();
            BindProcessList();
        }
    }
}
