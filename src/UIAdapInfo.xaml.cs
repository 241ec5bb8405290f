/*
 * Displays one network adapter's color, name, addresses, speed and status. Each property setter
 * stores the value in its backing field and pushes it into the matching named element. The getters
 * therefore return the last value assigned rather than the element's current content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dragon
{
    /// <summary>
    /// Interaction logic for UIAdapInfo.xaml
    /// </summary>
    public partial class UIAdapInfo : UserControl
    {
        /// <summary>
        /// The constructor sets none of these, so each stays null until its setter runs.
        /// </summary>
        private Brush _recAdpColor;
        private string _adapterName;
        private string _ipAddr;
        private string _macAddr;
        private string _speed;
        private string _connectStatus;

        public UIAdapInfo()
        {
            InitializeComponent();
        }

        public Brush RecAdpColor
        {
            get
            {
                return _recAdpColor;
            }
            set
            {
                _recAdpColor = value;
                // The brush goes straight to the recAdpColor element's Fill.
                recAdpColor.Fill = _recAdpColor;
            }
        }
        public string AdapterName
        {
            get
            {
                return _adapterName;
            }
            set
            {
                _adapterName = value;
                txtAdpName.Text = _adapterName;
                // A null name throws here. Names over 40 characters drop to font size 10; a
                // shorter name gets the inherited size back.
                if (_adapterName.Length > 40)
                    txtAdpName.FontSize = 10;
                else
                    txtAdpName.ClearValue(TextBlock.FontSizeProperty);
            }
        }
        /// <summary>
        /// The IP, MAC, speed and status setters take any string unchanged, with no format check or
        /// font adjustment.
        /// </summary>
        public string IPAddr
        {
            get
            {
                return _ipAddr;
            }
            set
            {
                _ipAddr = value;
                txtIPAddr.Text = _ipAddr;
            }
        }
        public string MacAddr
        {
            get
            {
                return _macAddr;
            }
            set
            {
                _macAddr = value;
                txtMACAddr.Text = _macAddr;
            }
        }
        public string Speed
        {
            get
            {
                return _speed;
            }
            set
            {
                _speed = value;
                txtSpeed.Text = _speed;
            }
        }
        public string ConnectStatus
        {
            get
            {
                return _connectStatus;
            }
            set
            {
                _connectStatus = value;
                txtStatus.Text = _connectStatus;
            }
        }
    }

}
