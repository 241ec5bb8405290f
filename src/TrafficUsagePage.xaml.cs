/*
 * Hosts a transition control that swaps child pages in place, starting with the bandwidth usage
 * page. Each button click builds a fresh page rather than reusing one.
 */
using RtUICtrlLib;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dragon
{
    /// <summary>
    /// Interaction logic for TrafficUsagePage.xaml
    /// </summary>
    public partial class TrafficUsagePage : UserControl
    {
        /// <summary>
        /// Shows a new BwUsagePage at once so the page opens with content.
        /// </summary>
        public TrafficUsagePage()
        {
            InitializeComponent();

            pageTransitionCtrl.TransitionType = PageTransitionType.SlideAndFade;
            BwUsagePage bwPage = new BwUsagePage();
            pageTransitionCtrl.ShowPage(bwPage);
        }
        private void bnTrafficUpload_Click(object sender, RoutedEventArgs e)
        {
            // UpTop5Page queries the library in its constructor, so each click runs a new top-five
            // upload query.
            UpTop5Page upTop5Page = new UpTop5Page();
            pageTransitionCtrl.ShowPage(upTop5Page);
        }

        private void bnTrafficDownload_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Sets the transition type again and shows a new BwUsagePage, just as the constructor
        /// does.
        /// </summary>
        private void bnImmediate_Click(object sender, RoutedEventArgs e)
        {
            pageTransitionCtrl.TransitionType = PageTransitionType.SlideAndFade;
            BwUsagePage bwPage = new BwUsagePage();
            pageTransitionCtrl.ShowPage(bwPage);
        }
    }
}
