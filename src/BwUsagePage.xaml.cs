using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Dragon
{
    /// <summary>
    /// The Immediate view of TrafficUsagePage: the total download and upload of every rule in the
    /// driver's rule table, refreshed each second while the page is shown.
    /// </summary>
    public partial class BwUsagePage : UserControl
    {
        private DispatcherTimer timerRefreshUsage = new DispatcherTimer();

        public BwUsagePage()
        {
            InitializeComponent();
            timerRefreshUsage.Interval = TimeSpan.FromSeconds(1);
            timerRefreshUsage.Tick += new EventHandler(TimerRefreshUsageTick);
        }

        private void BwUsagePage_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshUsage();
            timerRefreshUsage.Start();
        }

        private void BwUsagePage_Unloaded(object sender, RoutedEventArgs e)
        {
            timerRefreshUsage.Stop();
        }

        private void TimerRefreshUsageTick(object sender, EventArgs e)
        {
            RefreshUsage();
        }

        /// <summary>
        /// Walks the table's 32 rows as ListNetworkProcess does and adds up every rule's traffic.
        /// </summary>
        private void RefreshUsage()
        {
            UInt64 nTotalDownload = 0, nTotalUpload = 0;
            UInt64 pqRuleTable = ListNetworkProcess.API_GetRuleTableMemAddr();
            for (uint i = 0; i < 32; i++)
            {
                for (UInt64 psrRule = ListNetworkProcess.API_GetFirstRule(ListNetworkProcess.API_GetTableRow(pqRuleTable, i)); psrRule != 0; psrRule = ListNetworkProcess.API_GetNextRule(psrRule))
                {
                    UInt64 nDownload = 0, nUpload = 0, nPriority = 0, nBlock = 0, nSendLimit = 0, nRecvLimit = 0;
                    ListNetworkProcess.API_DrawListMem(psrRule, ref nDownload, ref nUpload, ref nPriority, ref nBlock, ref nSendLimit, ref nRecvLimit);
                    nTotalDownload += nDownload;
                    nTotalUpload += nUpload;
                }
            }
            txtTotalDownload.Text = "Download: " + nTotalDownload.ToString() + " kbps";
            txtTotalUpload.Text = "Upload: " + nTotalUpload.ToString() + " kbps";
        }
    }
}
