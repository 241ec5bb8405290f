/*
 * A user control that shows one connected device's name, IP address and MAC address. Each setter
 * stores the value and copies it into its text block at once. TextColor applies one brush to all
 * three text blocks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dragon
{
    /// <summary>
    /// WifiStationDeviceItem.xaml 的互動邏輯
    /// </summary>
    public partial class WifiStationDeviceItem : UserControl
    {
        private string strDeviceName;
        private string strIPAddr;
        private string strMacAddr;
        /// <summary>
        /// This default is only stored; the text blocks keep their XAML colour until TextColor is
        /// set.
        /// </summary>
        private Brush textColor = new BrushConverter().ConvertFromString("#BEC4C1") as SolidColorBrush;

        public WifiStationDeviceItem()
        {
            InitializeComponent();
        }

        public string StrDeviceName
        {
            get {return strDeviceName;}
            // Works only after InitializeComponent has created txtDeviceName, which the
            // constructor does first.
            set
            {
                strDeviceName = value;
                txtDeviceName.Text = strDeviceName;
            }
        }

        public string StrIPAddr
        {
            get { return strIPAddr; }
            set
            {
                strIPAddr = value;
                txtIPAddr.Text = strIPAddr;
            }
        }

        public string StrMacAddr
        {
            get { return strMacAddr; }
            set
            {
                strMacAddr = value;
                txtMACaddr.Text = strMacAddr;
            }
        }

        public Brush TextColor
        {
            get { return textColor; }
            // The same brush instance is shared by all three text blocks.
            set
            {
                textColor = value;
                txtDeviceName.Foreground = textColor;
                txtIPAddr.Foreground = textColor;
                txtMACaddr.Foreground = textColor;
            }
        }
    }
}
