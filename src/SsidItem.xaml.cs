/*
 * List item for one wireless access point. It stores the scan values given to the constructor,
 * exposes them through properties and shows the SSID. It asks the native RtBWCtrl.dll once whether
 * the access point is connected. A click starts a native connect attempt and a one-second timer
 * that blinks the status text.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Text;

namespace Dragon
{
	/// <summary>
	/// Interaction logic for SsidItem.xaml
	/// </summary>
	public partial class SsidItem : UserControl
	{
		/// <summary>
		/// Native calls use cdecl, return a one-byte bool and receive strings as UTF-16 pointers.
		/// </summary>
		[DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAsAttribute(UnmanagedType.I1)]
		public static extern bool DisconnectWlan([MarshalAs(UnmanagedType.LPWStr)] StringBuilder wlanGuid);

		[DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAsAttribute(UnmanagedType.I1)]
		public static extern bool ConnectWlan([MarshalAs(UnmanagedType.LPWStr)] StringBuilder wlanGuid, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder profileName, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder macAddress);

		[DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAsAttribute(UnmanagedType.I1)]
		public static extern bool IsAccessPointConnected(ulong pAccessPoint);

		ulong pAccessPoint;
		string strSsid;
		string strMacAddress;
		int nScore;
		ulong nLinkQuality;
		ulong nChCenterFrequency;
		bool bIsConnected;
		bool bPrivacy = true;
		int nBlinkCount;
		/// <summary>
		/// Ticks allowed before blinking stops; at 1000 ms per tick, 20 means the timer stops on
		/// the 21st tick, when the count first exceeds 20.
		/// </summary>
		int nBlinkTimeout = 20;
		DispatcherTimer timerConnecting = new DispatcherTimer();


		public SsidItem(ulong _pAccessPoint, string _Ssid, string _MacAddress, int _nScore, ulong _nLinkQuality, ulong _nChCenterFrequency, bool _bPrivacy)
		{
			this.InitializeComponent();
			pAccessPoint = _pAccessPoint;
			strSsid = _Ssid;
			strMacAddress = _MacAddress;
			nScore = _nScore;
			nLinkQuality = _nLinkQuality;
			nChCenterFrequency = _nChCenterFrequency;
			bPrivacy = _bPrivacy;
			// Read once here; IsConnected returns this cached value and is not re-queried.
			bIsConnected = IsAccessPointConnected(_pAccessPoint);

			txtSsid.Text = strSsid;
			timerConnecting.Interval = TimeSpan.FromMilliseconds(1000);
			timerConnecting.Tick += new EventHandler(TimerConnectingTick);
		}

		public ulong GetpAccessPoint()
		{
			return pAccessPoint;
		}
		public string Ssid
		{
			get { return strSsid; }
			set { strSsid = value; }
		}

		public string MacAddress
		{
			get { return strMacAddress; }
			set { strMacAddress = value; }
		}

		public int Score
		{
			get { return nScore; }
			set { nScore = value; }
		}

		public ulong LinkQuality
		{
			get { return nLinkQuality; }
			set { nLinkQuality = value; }
		}

		public ulong ChCenterFrequency
		{
			get { return nChCenterFrequency; }
			set { nChCenterFrequency = value; }
		}

		public bool IsPrivacy
		{
			get { return bPrivacy; }
			set { bPrivacy = value; }
		}

		public bool IsConnected
		{
			get { return bIsConnected; }
			set { bIsConnected = value; }
		}

		private void btnSsidConnect_Click(object sender, MouseButtonEventArgs e)
		{
			// Starts only when the status text is empty and automatic switching is off, so clicks
			// during "Connecting" are ignored. The first argument is an empty string, and the
			// call's result is not used.
			if (txtConnectStatus.Text.Equals("") && BasicSetting.IsAutoApSwitch == false)
			{
				txtConnectStatus.Text = "Connecting";
				timerConnecting.Start();
				ConnectWlan(new StringBuilder(""), new StringBuilder(strSsid), new StringBuilder(strMacAddress));
			}
		}

		private void TimerConnectingTick(object sender, EventArgs e)
		{
			BrushConverter bc = new BrushConverter();
			// Even counts use the first colour and odd counts the second, so the text alternates
			// each second.
			if (nBlinkCount % 2 == 0)
				txtConnectStatus.Foreground = (Brush)bc.ConvertFrom("#525b5b");
			else
				txtConnectStatus.Foreground = (Brush)bc.ConvertFrom("#009999");
			nBlinkCount++;
			// Blinking ends when the text is no longer "Connecting" or the limit passes; the count
			// resets for the next attempt and the text is left in the second colour.
			if (txtConnectStatus.Text.Equals("Connecting") == false || nBlinkCount > nBlinkTimeout) {
				nBlinkCount = 0;
				timerConnecting.Stop();
				txtConnectStatus.Foreground = (Brush)bc.ConvertFrom("#009999");
			}
		}
	}
}
