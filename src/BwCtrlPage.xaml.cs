using RtUICtrlLib;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Dragon
{
    /// <summary>
    /// Shows and sets the download and upload maxima, over the info page that opened it.
    /// </summary>
    public partial class BwCtrlPage : UserControl
    {
        private PageTransition pageTransition;
        private SystemInfo systemInfo;
        private SysInfoPage sysInfoPage;

        /// <summary>
        /// The info page's speed button stays off while this page covers it.
        /// </summary>
        public BwCtrlPage(PageTransition _pageTransition, SystemInfo _systemInfo, SysInfoPage _sysInfoPage)
        {
            InitializeComponent();
            pageTransition = _pageTransition;
            systemInfo = _systemInfo;
            sysInfoPage = _sysInfoPage;

            tbDownload.Text = systemInfo.GetDNBandwidth().ToString();
            tbUpload.Text = systemInfo.GetUPBandwidth().ToString();
            sysInfoPage.bnSpeedTest.IsEnabled = false;
        }

        /// <summary>
        /// Only digits are taken; an empty field, a sign or any other character is refused.
        /// </summary>
        private void bnApply_Click(object sender, RoutedEventArgs e)
        {
            int nMaxDN, nMaxUP;
            if (!Int32.TryParse(tbDownload.Text, NumberStyles.None, CultureInfo.InvariantCulture, out nMaxDN)
                || !Int32.TryParse(tbUpload.Text, NumberStyles.None, CultureInfo.InvariantCulture, out nMaxUP))
            {
                MessageBox.Show("Please enter the download and upload bandwidth as whole numbers.");
                return;
            }
            systemInfo.SetBandwidth(nMaxDN, nMaxUP);
            GoBack();
        }

        private void bnBack_Click(object sender, RoutedEventArgs e)
        {
            GoBack();
        }

        private void GoBack()
        {
            sysInfoPage.bnSpeedTest.IsEnabled = true;
            pageTransition.ShowPage(null);
        }
    }
}
