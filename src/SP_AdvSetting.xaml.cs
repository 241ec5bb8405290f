/*
 * Settings panel with on/off switches for icon display, website recognition, receive high priority
 * and DBS, plus a reset button. Each switch pairs a status text, bound to the localized enable or
 * disable string, with an on or off image. The constructor draws both from the current
 * BasicSetting flags. The three plain switches redraw for the opposite state and then invert their
 * flag. DBS instead shows a connecting animation and runs EnableDBS on a worker thread, which
 * requests the change, polls up to five seconds for the flag to follow, and reports back on the UI
 * thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Threading;
using Dragon.Properties;

namespace Dragon
{
	/// <summary>
	/// Interaction logic for SP_AdvSetting.xaml
	/// </summary>
	public partial class SP_AdvSetting : UserControl
	{
		/// <summary>
		/// Both bindings use the same "Resources" ObjectDataProvider and differ only in path, so
		/// status texts show the provider's strings instead of literal text; a text switches state
		/// by being rebound to the other binding.
		/// </summary>
		Binding bindingEnableString = new Binding();
		Binding bindingDisableString = new Binding();
		/// <summary>
		/// Both are supplied by the constructor and used only by the reset button.
		/// </summary>
		SystemInfo systemInfo;
		ListNetworkProcess listNetworkProcess;
		
		public SP_AdvSetting(SystemInfo _systemInfo, ListNetworkProcess _listNetworkProcess)
		{	
			this.InitializeComponent();
			systemInfo = _systemInfo;
			listNetworkProcess = _listNetworkProcess;
			bindingEnableString.Path = new System.Windows.PropertyPath("strEnable");
			// FindResource throws if the key is missing; the as-cast leaves Source null if the
			// resource is some other type.
			bindingEnableString.Source = System.Windows.Application.Current.FindResource("Resources") as System.Windows.Data.ObjectDataProvider;
			bindingDisableString.Path = new System.Windows.PropertyPath("strDisable");
			bindingDisableString.Source = System.Windows.Application.Current.FindResource("Resources") as System.Windows.Data.ObjectDataProvider;

			// The text binding and the image must be set as a pair; the click handlers repeat the
			// same pairs, so a changed image path or binding must be changed everywhere it
			// appears.
			if (BasicSetting.IsIconDisplay == true) {
				BindingOperations.SetBinding(txtStatusDisplayIcon, TextBlock.TextProperty, bindingEnableString);
				imgIsIconDisplaySwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_on.png", UriKind.Relative));
			} else {
				BindingOperations.SetBinding(txtStatusDisplayIcon, TextBlock.TextProperty, bindingDisableString);
				imgIsIconDisplaySwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_off.png", UriKind.Relative));
			}

			if (BasicSetting.IsWebsiteRecognized == true) {
				BindingOperations.SetBinding(txtStatusWebRecognized, TextBlock.TextProperty, bindingEnableString);
				imgWebRecognizedSwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_on.png", UriKind.Relative));
			} else {
				BindingOperations.SetBinding(txtStatusWebRecognized, TextBlock.TextProperty, bindingDisableString);
				imgWebRecognizedSwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_off.png", UriKind.Relative));
			}
			if (BasicSetting.IsRxHighPriority == true) {
				BindingOperations.SetBinding(txtStatusRxHighPriority, TextBlock.TextProperty, bindingEnableString);
				imgRxHighPrioritySwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_on.png", UriKind.Relative));
			} else {
				BindingOperations.SetBinding(txtStatusRxHighPriority, TextBlock.TextProperty, bindingDisableString);
				imgRxHighPrioritySwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_off.png", UriKind.Relative));
			}
			if (BasicSetting.IsDBSEnable == true) {
				BindingOperations.SetBinding(txtStatusDBS, TextBlock.TextProperty, bindingEnableString);
				imgDBSSwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_on.png", UriKind.Relative));
			} else {
				BindingOperations.SetBinding(txtStatusDBS, TextBlock.TextProperty, bindingDisableString);
				imgDBSSwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_off.png", UriKind.Relative));
			}
			// Collapsed removes the whole DBS row from layout, so its switch cannot be clicked
			// where DBS is unsupported.
			if (BasicSetting.IsDBSSupported == true) {
				grDBS.Visibility = Visibility.Visible;
			} else {
				grDBS.Visibility = Visibility.Collapsed;
			}
		}

		private void bnReset_Click(object sender, RoutedEventArgs e)
		{
			// Only a Yes answer resets; the process list is reset before the system info.
			if (MessageBox.Show(Dragon.Properties.Resources.strResetConfirm, "", MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
				listNetworkProcess.Reset2Default();
				systemInfo.Reset2Default();
			}
		}

		private void bnRxHighPriority_Click(object sender, RoutedEventArgs e)
		{
			// The branch tests the old flag value and draws the opposite state, then flips the
			// flag, so the UI and the flag agree afterwards; no result of the change is checked.
			if (BasicSetting.IsRxHighPriority == true) {
				BindingOperations.SetBinding(txtStatusRxHighPriority, TextBlock.TextProperty, bindingDisableString);
				imgRxHighPrioritySwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_off.png", UriKind.Relative));
			} else {
				BindingOperations.SetBinding(txtStatusRxHighPriority, TextBlock.TextProperty, bindingEnableString);
				imgRxHighPrioritySwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_on.png", UriKind.Relative));
			}
			BasicSetting.IsRxHighPriority = !BasicSetting.IsRxHighPriority;
		 }

		private void bnWebRecognized_Click(object sender, RoutedEventArgs e)
		{
			if (BasicSetting.IsWebsiteRecognized == true) {
				BindingOperations.SetBinding(txtStatusWebRecognized, TextBlock.TextProperty, bindingDisableString);
				imgWebRecognizedSwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_off.png", UriKind.Relative));
			} else {
				BindingOperations.SetBinding(txtStatusWebRecognized, TextBlock.TextProperty, bindingEnableString);
				imgWebRecognizedSwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_on.png", UriKind.Relative));
			}
			BasicSetting.IsWebsiteRecognized = !BasicSetting.IsWebsiteRecognized;
		}

		private void bnDisplayIcon_Click(object sender, RoutedEventArgs e)
		{
			if (BasicSetting.IsIconDisplay == true) {
				BindingOperations.SetBinding(txtStatusDisplayIcon, TextBlock.TextProperty, bindingDisableString);
				imgIsIconDisplaySwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_off.png", UriKind.Relative));
			} else {
				BindingOperations.SetBinding(txtStatusDisplayIcon, TextBlock.TextProperty, bindingEnableString);
				imgIsIconDisplaySwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_on.png", UriKind.Relative));
			}
			BasicSetting.IsIconDisplay = !BasicSetting.IsIconDisplay;
		}

		/// <summary>
		/// Runs on a worker thread; isDBSEnabled holds the target state, the opposite of the flag
		/// read here.
		/// </summary>
		private void EnableDBS()
		{
			bool isDBSEnabled = false;
			if (BasicSetting.IsDBSEnable == true) {
				BasicSetting.EnDBS(false);
			} else {
				isDBSEnabled = true;
				BasicSetting.EnDBS(true);
			}
			// Checks once per second, at most five sleeps, and exits early once the flag matches.
			// For example, if it matches 2.3 s in, the checks at 0, 1 and 2 s fail and the one at
			// 3 s ends the loop.
			for (int i = 0; BasicSetting.IsDBSEnable != isDBSEnabled && i < 5; i++)
				Thread.Sleep(1000);

			// UI elements may only be touched on their owning thread, so results go through
			// Invoke, which blocks this worker until done. On failure the switch keeps its old
			// look and a warning appears; either way the animation hides and the button is
			// re-enabled.
			this.Dispatcher.Invoke(new Action(() => {
				if (BasicSetting.IsDBSEnable != isDBSEnabled) {
					MessageBox.Show(Dragon.Properties.Resources.strErrDbsEnableFailed, Dragon.Properties.Resources.strMsgBoxWarning, MessageBoxButton.OK, MessageBoxImage.Exclamation);
				} else {
					if (isDBSEnabled == true) {
						BindingOperations.SetBinding(txtStatusDBS, TextBlock.TextProperty, bindingEnableString);
						imgDBSSwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_on.png", UriKind.Relative));
					} else {
						BindingOperations.SetBinding(txtStatusDBS, TextBlock.TextProperty, bindingDisableString);
						imgDBSSwitch.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("image/SP_CF_switch_off.png", UriKind.Relative));
					}
				}
				gifConnecting.Visibility = Visibility.Hidden;
				txtStatusDBS.Visibility = Visibility.Visible;
				bnDBS.IsEnabled = true;
			}));
		}

		private void bnDBS_Click(object sender, RoutedEventArgs e)
		{
			gifConnecting.Visibility = Visibility.Visible;
			// Rewinds the connecting animation to near its start each time it is shown.
			gifConnecting.Position = System.TimeSpan.FromMilliseconds(1);
			txtStatusDBS.Visibility = Visibility.Hidden;
			// The state change and its polling sleep run off the UI thread, so the window stays
			// responsive for the up-to-5-second wait. The switch is off until EnableDBS is done, so
			// only one change runs at a time.
			bnDBS.IsEnabled = false;
			// A new Thread is a foreground thread by default, so a pending DBS change keeps the
			// process alive until it finishes.
			new Thread(EnableDBS).Start();
		}

	}
}
