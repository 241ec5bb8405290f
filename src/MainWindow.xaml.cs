/*
 * Runs the main window of a tray application that monitors network traffic. The constructor
 * refuses to start a second instance and checks the Authenticode signatures of three native DLLs
 * through WinVerifyTrust. It then moves the working directory to a per-user folder, seeds data
 * files from the install folder and starts the native runtime, before building the tray icon and
 * the tab pages. A dispatcher timer ticks once a second and swaps between the normal tabs and a
 * blank disabled page, depending on whether SystemInfo reports any adapters. Closing the window
 * only hides it to the tray unless blClose is set, and OnExit is the path that saves rules,
 * process data and settings before really closing.
 */
using Dragon.Properties;
using Microsoft.Win32;
using RtUICtrlLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
 

using Forms = System.Windows.Forms;


namespace Dragon
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// GUID of the generic Authenticode verification action, passed to WinVerifyTrust in
        /// IsLegalDLLSignature.
        /// </summary>
        private readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("00AAC56B-CD44-11D0-8CC2-00C04FC295EE");

        /// <summary>
        /// Returns 0 when the file's signature verifies, and otherwise an HRESULT-style code such
        /// as the TRUST_E_ values below. The data structure is passed by ref so that it is
        /// marshalled as a pointer.
        /// </summary>
        [DllImport("wintrust.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint WinVerifyTrust(IntPtr hWnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, ref WINTRUST_DATA pWVTData);
        /// <summary>
        /// WINTRUST_DATA settings used by IsLegalDLLSignature: no UI is shown, revocation is not
        /// checked, and the union member holds a pointer to a WINTRUST_FILE_INFO.
        /// </summary>
        private static uint WTD_UI_NONE = 2;
        private static uint WTD_REVOKE_NONE = 0;
        private static uint WTD_CHOICE_FILE = 1;

        /// <summary>
        /// Trust result codes. IsLegalDLLSignature tests only TRUST_E_NOSIGNATURE and
        /// TRUST_E_SUBJECT_NOT_TRUSTED by name; every other nonzero result goes to the generic
        /// message branch.
        /// </summary>
        private static uint TRUST_E_NOSIGNATURE = 0x800B0100;
        private static uint TRUST_E_EXPLICIT_DISTRUST = 0x800B0111;
        private static uint TRUST_E_SUBJECT_NOT_TRUSTED = 0x800B0004;
        private static uint TRUST_E_PROVIDER_UNKNOWN = 0x800B0001;

        private static uint CERT_E_EXPIRED = 0x800B0101;
        private static uint CERT_E_UNTRUSTEDROOT = 0x800B0109;

        /// <summary>
        /// Started by the constructor with a 1000 ms interval, it drives AppMainTimerElapsed on the
        /// UI thread.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer AppMainTimer = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Status returned by API_InitRuntimeEnv; InitEnvironment treats three specific values as
        /// failures.
        /// </summary>
        private uint hres = 0;
        /// <summary>
        /// Read by DataWindow_Closing: while false, a close request only minimises the window to
        /// the tray. OnExit, each startup failure path and the matching close message in WndProc
        /// set it to true.
        /// </summary>
        private bool blClose = false;

        /// <summary>
        /// These stay null until InitUIEnvironment runs, which happens only once an adapter exists,
        /// so OnExit checks them before use.
        /// </summary>
        private ListNetworkProcess listNetworkProcess = null;
        private ListAccessPointSsid listAccessPointSsid = null;

        /// <summary>
        /// Created in the constructor only after InitEnvironment succeeds.
        /// </summary>
        private SystemInfo systemInfo = null;

        /// <summary>
        /// Built once by InitUIEnvironment and then reused. blankPage is the exception: it is
        /// recreated each time the DISABLE state is entered.
        /// </summary>
        private SysInfoPage infoPage = null;
        private SettingPage settingPage = null;
        private MainPage mainPage = null;
        private BlankPage blankPage = null;

        /// <summary>
        /// WinForms tray objects built by InitNotifyIcon; the components container owns notifyIcon.
        /// </summary>
        private Forms.NotifyIcon notifyIcon;
        private Forms.ContextMenu contextMenu;
        private Forms.MenuItem menuItemExit;
        private Forms.MenuItem menuItemShow;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// MAIN, INFO and SETTING name pages and mark which button is selected. ENABLE and DISABLE
        /// toggle all three buttons together. ERR_TYPE is the starting value of curPage, so the
        /// first real page selection always performs a transition.
        /// </summary>
        private enum UITAB
        {
            MAIN = 1,
            INFO = 2,
            SETTING = 3,

            ENABLE = 4,
            DISABLE = 5,

            ERR_TYPE = 0xFF,
        }

        /// <summary>
        /// The page last shown. UserSelectTAB compares against it to skip redundant transitions,
        /// and the timer reads it to detect the disabled state. ENABLE is never stored here.
        /// </summary>
        private UITAB curPage = UITAB.ERR_TYPE;

        /// <summary>
        /// Keeps the user's own group while remote deploy mode overrides
        /// BasicSetting.UserSelectGroup. OnExit writes it back before storing settings.
        /// </summary>
        private ModeType modeBackup = ModeType.UNKNOW_TYPE;


        /// <summary>
        /// Native runtime entry points: InitEnvironment calls API_InitRuntimeEnv once, and OnExit
        /// calls API_SaveRules.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 API_InitRuntimeEnv();

        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_SaveRules();

        /// <summary>
        /// Checked both at startup and at exit, so the mode override in InitEnvironment and its
        /// restore in OnExit pair up. I1 marshals the result as a one-byte bool.
        /// </summary>
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsRemoteDeployEnabled();

        /// <summary>
        /// Shuts down in a fixed order: minimise, save native rules, remove the tray icon, then
        /// save and close the process list. It then closes the SSID list, restores the mode, stores
        /// settings and closes SystemInfo. Finally it sets blClose so that the Close call is let
        /// through by DataWindow_Closing.
        /// </summary>
        private void OnExit()
        {
            this.WindowState = System.Windows.WindowState.Minimized;

            API_SaveRules();

            // Hiding the icon before dropping the reference removes it from the tray.
            notifyIcon.Visible = false;
            notifyIcon = null;

            // Close
            if (listNetworkProcess != null)
            {
                // The group selection is saved before Save2File so that the written file includes
                // the current selection.
                listNetworkProcess.SaveGroupProcessInfo(systemInfo.UsrSelModeType);
                listNetworkProcess.Save2File();

                listNetworkProcess.Close();
            }

            if (listAccessPointSsid != null)
            {
                listAccessPointSsid.Close();
            }


            // Restores the group that InitEnvironment replaced with REMOTE_DEPLOY_TYPE, so that
            // value is not what BasicSettingStore writes.
            if (IsRemoteDeployEnabled())
            {
                BasicSetting.UserSelectGroup = modeBackup;
            }

            BasicSetting.BasicSettingStore();
            systemInfo.DragonClose();

            // Must be set before Close; otherwise DataWindow_Closing would cancel the close and
            // only minimise.
            blClose = true;
            this.Close();
        }

        private void menuItemExit_Click(Object Sender, EventArgs e)
        {
            OnExit();
        }

        /// <summary>
        /// The HwndSource exists only once the native window handle has been created, so the
        /// message hook is added here.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            HwndSource source = HwndSource.FromVisual(this) as HwndSource;
            source.AddHook(WndProc);
        }

        /// <summary>
        /// Observes messages without marking them handled, so WPF still processes each one.
        /// WM_CLOSE (0x10) carrying this exact lParam value allows the close to go through.
        /// WM_QUERYENDSESSION (0x11), sent at logoff or shutdown, runs the full OnExit.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == 0x10 && (int)lParam == 0x9AbC)
            {
                blClose = true;
            }

            if (msg == 0x11)
            {
                OnExit();
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// When blClose is set, the close proceeds and FadeOut starts a zero-length opacity
        /// animation whose completion calls Close. Otherwise the close is cancelled and the window
        /// is minimised, which OnStateChanged turns into hiding in the tray.
        /// </summary>
        private void DataWindow_Closing(object sender, CancelEventArgs e)
        {
            if (blClose == true)
            {
                e.Cancel = false;
                FadeOut(this, delegate (object sender2, EventArgs e2)
                {
                    this.Close();
                });
            }
            else
            {
                this.WindowState = WindowState.Minimized;
                e.Cancel = true;
            }
        }


        /// <summary>
        /// Builds a two-item tray menu with Show at index 0 and Exit at index 1, where Show reuses
        /// the double-click handler. It also sets an icon taken from the packaged .ico via
        /// BitmapImage2Bitmap and shows a balloon tip for 2000 ms. It always returns true.
        /// </summary>
        private bool InitNotifyIcon()
        {
            // Initialize WinForms components.
            components = new System.ComponentModel.Container();
            contextMenu = new Forms.ContextMenu();
            menuItemExit = new Forms.MenuItem();
            menuItemShow = new Forms.MenuItem();
            notifyIcon = new Forms.NotifyIcon(components);
            // Initialize contextMenu1
            // Create menu item.

            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.menuItemShow });
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.menuItemExit });
            this.menuItemExit.Index = 1;
            this.menuItemExit.Text = "Exit";
            this.menuItemExit.Click += new EventHandler(this.menuItemExit_Click);

            this.menuItemShow.Index = 0;
            this.menuItemShow.Text = "Show";
            this.menuItemShow.Click += new EventHandler(this.notifyIcon_DoubleClick);


            // Set up the ToolTip text for the Notify Icon.
            notifyIcon.BalloonTipText = Properties.Resources.str_AppName + " is working well";
            // WinForms rejects NotifyIcon text longer than its tooltip limit, so a long app name
            // resource would make this setter throw.
            notifyIcon.Text = Properties.Resources.str_AppName + " is monitoring your network traffic now!";

            BitmapImage logo = new BitmapImage(new Uri("pack://application:,,,/image/ico_game-mode.ico"));
            Bitmap bitmap = BitmapImage2Bitmap(logo);
            // With no argument, MakeTransparent treats the colour of the bitmap's lower-left pixel
            // as transparent.
            bitmap.MakeTransparent();

            // Handle the DoubleClick event to activate the form.
            notifyIcon.ContextMenu = contextMenu;
            // GetHicon creates an unmanaged icon handle from the converted bitmap.
            notifyIcon.Icon = System.Drawing.Icon.FromHandle(bitmap.GetHicon());
            notifyIcon.Visible = true;
            notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);

            notifyIcon.ShowBalloonTip(2000, Properties.Resources.str_AppName, Properties.Resources.str_AppName + " is monitoring your network traffic now", Forms.ToolTipIcon.Info);

            return true;
        }

        /// <summary>
        /// If the main tab is selected before switching, its process-group selection is saved first
        /// so those edits are kept. For MAIN, INFO and SETTING, exactly one button is marked and
        /// the page is shown only if it is not already current. DISABLE greys out the buttons and
        /// shows a fresh blank page. ENABLE only re-enables the buttons and leaves curPage alone,
        /// so callers follow it with a page selection.
        /// </summary>
        private void UserSelectTAB(UITAB _uiTab)
        {
            if (this.bnMain.IsSelected)
            {
                listNetworkProcess.SaveGroupProcessInfo(systemInfo.UsrSelModeType);
            }

            switch (_uiTab)
            {
                case UITAB.MAIN:
                    {
                        this.bnMain.IsSelected = true;
                        this.bnInfo.IsSelected = false;
                        this.bnSetting.IsSelected = false;

                        if (curPage != UITAB.MAIN)
                        {
                            pageTransitionControl.ShowPage(mainPage);
                        }

                        curPage = UITAB.MAIN;
                        break;
                    }

                case UITAB.INFO:
                    {
                        this.bnMain.IsSelected = false;
                        this.bnInfo.IsSelected = true;
                        this.bnSetting.IsSelected = false;

                        if (curPage != UITAB.INFO)
                        {
                            pageTransitionControl.ShowPage(infoPage);
                        }

                        curPage = UITAB.INFO;
                        break;
                    }

                case UITAB.SETTING:
                    {
                        this.bnMain.IsSelected = false;
                        this.bnInfo.IsSelected = false;
                        this.bnSetting.IsSelected = true;

                        if (curPage != UITAB.SETTING)
                        {
                            pageTransitionControl.ShowPage(settingPage);
                        }

                        curPage = UITAB.SETTING;
                        break;
                    }

                case UITAB.DISABLE:
                    {
                        this.bnMain.IsEnabled = false;
                        this.bnInfo.IsEnabled = false;
                        this.bnSetting.IsEnabled = false;

                        if (curPage != UITAB.DISABLE)
                        {
                            blankPage = new BlankPage();
                            pageTransitionControl.ShowPage(blankPage);
                        }

                        curPage = UITAB.DISABLE;
                        break;
                    }

                case UITAB.ENABLE:
                    {
                        this.bnMain.IsEnabled = true;
                        this.bnInfo.IsEnabled = true;
                        this.bnSetting.IsEnabled = true;

                        break;
                    }

                // ERR_TYPE and any other value only mark the main button; no page is shown and
                // curPage is unchanged.
                default:
                    {
                        this.bnMain.IsSelected = true;
                        this.bnInfo.IsSelected = false;
                        this.bnSetting.IsSelected = false;

                        break;
                    }

            }
        }

        /// <summary>
        /// Makes the Dragon folder under LocalApplicationData the working directory, creating it if
        /// it is missing. InitEnvironment's relative file names such as "info.dat" resolve against
        /// this folder, so this must run first.
        /// </summary>
        private void SetCurrentDirectory()
        {
            string directory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            directory += "\\Dragon";

            if (Directory.Exists(directory) == false)
            {
                Directory.CreateDirectory(directory);
            }

            Directory.SetCurrentDirectory(directory);
        }

        /// <summary>
        /// Looks up processes with the same name as this one; more than one match means another
        /// instance is running. The match is by name only, so any process sharing the executable
        /// name counts.
        /// </summary>
        private bool IsDragonExecute()
        {
            bool blExe = false;

            Process[] processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
            if (processes.Length > 1)
            {
                blExe = true;
            }

            return blExe;
        }

        /// <summary>
        /// Copies each missing data file from beside the executable into the working directory, and
        /// never overwrites a file already there. Only a failed info.dat copy skips
        /// BasicSettingParsing; other copy failures just show a message. Only IOException is
        /// caught. It then starts the native runtime and returns false for three status codes and
        /// true for any other value.
        /// </summary>
        private bool InitEnvironment()
        {
            bool blSucc = false;

            bool blOper = true;
            // Init config file
            if (File.Exists("info.dat") == false)
            {
                // The source is the executing assembly's folder, and the destination is the
                // working directory set by SetCurrentDirectory.
                string strInfoDatSource = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + "info.dat";
                string strInfoDatDest = Directory.GetCurrentDirectory() + @"\" + "info.dat";

                try
                {
                    File.Copy(strInfoDatSource, strInfoDatDest, true);
                }
                catch (System.IO.IOException e)
                {
                    blOper = false;
                    MessageBox.Show(e.Message);
                }

            }

            if (blOper == true)
            {
                BasicSetting.BasicSettingParsing();
            }


            // Init WRecData.dat
            if (File.Exists("WRecData.dat") == false)
            {
                string strWRecDataDatSource = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + "WRecData.dat";
                string strWRecDataDatDest = Directory.GetCurrentDirectory() + @"\" + "WRecData.dat";

                try
                {
                    File.Copy(strWRecDataDatSource, strWRecDataDatDest, true);
                }
                catch (System.IO.IOException e)
                {
                    MessageBox.Show(e.Message);
                }
            }


            // Init Dragon.dat
            if (File.Exists("Dragon.dat") == false)
            {
                string strDragonDatSource = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + "Dragon.dat";
                string strDragonDatDest = Directory.GetCurrentDirectory() + @"\" + "Dragon.dat";

                try
                {
                    File.Copy(strDragonDatSource, strDragonDatDest, true);
                }
                catch (System.IO.IOException e)
                {
                    MessageBox.Show(e.Message);
                }
            }

            // Init internet.dat
            if (File.Exists("Internet.dat") == false)
            {
                string strInternetDatSource = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + "Internet.dat";
                string strInternetDatDest = Directory.GetCurrentDirectory() + @"\" + "Internet.dat";

                try
                {
                    File.Copy(strInternetDatSource, strInternetDatDest, true);
                }
                catch (System.IO.IOException e)
                {
                    MessageBox.Show(e.Message);
                }
            }


            // Init Entertainment.dat
            if (File.Exists("Entertainment.dat") == false)
            {
                string strEntertainmentDatSource = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + "Entertainment.dat";
                string strEntertainmentDatDest = Directory.GetCurrentDirectory() + @"\" + "Entertainment.dat";

                try
                {
                    File.Copy(strEntertainmentDatSource, strEntertainmentDatDest, true);
                }
                catch (System.IO.IOException e)
                {
                    MessageBox.Show(e.Message);
                }
            }

            // Init Commercial.dat
            if (File.Exists("Commercial.dat") == false)
            {
                string strCommercialDatSource = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + "Commercial.dat";
                string strCommercialDatDest = Directory.GetCurrentDirectory() + @"\" + "Commercial.dat";

                try
                {
                    File.Copy(strCommercialDatSource, strCommercialDatDest, true);
                }
                catch (System.IO.IOException e)
                {
                    MessageBox.Show(e.Message);
                }
            }

            // Init except.dat
            if (File.Exists("except.dat") == false)
            {
                string strExceptDatSource = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + "except.dat";
                string strExceptDatDest = Directory.GetCurrentDirectory() + @"\" + "except.dat";

                try
                {
                    File.Copy(strExceptDatSource, strExceptDatDest, true);
                }
                catch (System.IO.IOException e)
                {
                    MessageBox.Show(e.Message);
                }
            }

            // Init BtPerf.dat
            if (File.Exists("BtPerf.dat") == false)
            {
                string strBtPerfIniSource = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + "BtPerf.dat";
                string strBtPerfIniDest = Directory.GetCurrentDirectory() + @"\" + "BtPerf.dat";

                try
                {
                    File.Copy(strBtPerfIniSource, strBtPerfIniDest, true);
                }
                catch (System.IO.IOException e)
                {
                    MessageBox.Show(e.Message);
                }
            }

            // The remote deploy override below is applied before the status is checked, so it
            // takes effect even when initialisation fails.
            hres = API_InitRuntimeEnv();

            if (IsRemoteDeployEnabled())
            {
                modeBackup = BasicSetting.UserSelectGroup;
                BasicSetting.UserSelectGroup = ModeType.REMOTE_DEPLOY_TYPE;
            }

            // Each listed code shows a message and leaves blSucc false, which makes the
            // constructor close the window. Every other status, including 0, counts as success.
            switch (hres)
            {
                case 0xE0000001:
                    {
                        MessageBox.Show(Dragon.Properties.Resources.strDriverErr);
                        break;
                    }

                case 0xE0000002:
                    {
                        MessageBox.Show(Dragon.Properties.Resources.strAdapterErr);
                        break;
                    }

                case 0xE000E0FF:
                    {
                        MessageBox.Show("Digital Signature was not correct!!!");
                        break;
                    }

                default:
                    {
                        blSucc = true;
                        break;
                    }
            }

            return blSucc;
        }

        /// <summary>
        /// Creates each object only if it is still null, so the timer can call this repeatedly
        /// without rebuilding. The order matters: ListNetworkProcess takes notifyIcon, so
        /// InitNotifyIcon must already have run, and the pages take the lists and systemInfo
        /// created before them.
        /// </summary>
        private void InitUIEnvironment()
        {
            if (listAccessPointSsid == null)
            {
                listAccessPointSsid = new ListAccessPointSsid();
            }

            if (listNetworkProcess == null)
            {
                // SPECIAL WAY TO DO AFTER ProcessCPUCounter & ProcessMemoryCounter ARE CALLED
                listNetworkProcess = new ListNetworkProcess(systemInfo, notifyIcon);
            }

            if (mainPage == null)
            {
                mainPage = new MainPage(listNetworkProcess, systemInfo);
            }

            if (infoPage == null)
            {
                infoPage = new SysInfoPage(systemInfo);
            }

            if (settingPage == null)
            {
                settingPage = new SettingPage(systemInfo, listNetworkProcess, listAccessPointSsid);
            }
        }


        /// <summary>
        /// Checks the file's Authenticode signature with no UI and no revocation check. It returns
        /// true only when WinVerifyTrust returns 0, and false for a missing file or any error code.
        /// The path string and the file-info block are unmanaged allocations freed right after the
        /// call.
        /// </summary>
        private bool IsLegalDLLSignature(string filePath)
        {
            bool blVal = false;

            WINTRUST_FILE_INFO fileInfo;

            if (File.Exists(filePath))
            {
                fileInfo = new WINTRUST_FILE_INFO();
                fileInfo.cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));
                fileInfo.pcwszFilePath = Marshal.StringToCoTaskMemUni(filePath);
                fileInfo.hFile = IntPtr.Zero;
                fileInfo.pgKnownSubject = IntPtr.Zero;

                WINTRUST_DATA data = new WINTRUST_DATA();
                data.cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA));
                data.pPolicyCallbackData = IntPtr.Zero;
                data.pSIPClientData = IntPtr.Zero;
                data.dwUIChoice = WTD_UI_NONE;
                data.fdwRevocationChecks = WTD_REVOKE_NONE;
                data.dwUnionChoice = WTD_CHOICE_FILE;
                // Unmanaged block sized for WINTRUST_FILE_INFO; WINTRUST_DATA refers to the file
                // info only through this pointer, and StructureToPtr fills it below.
                data.pFile = Marshal.AllocHGlobal(Marshal.SizeOf(fileInfo));
                data.dwStateAction = 0;
                data.hWVTStateData = IntPtr.Zero;
                data.pwszURLReference = IntPtr.Zero;
                data.dwProvFlags = 0;		// Can set flags
                data.dwUIContext = 0;
                data.pSignatureSettings = IntPtr.Zero;

                // fDeleteOld is false because the block is freshly allocated and holds no earlier
                // structure.
                Marshal.StructureToPtr(fileInfo, data.pFile, false);

                uint result = WinVerifyTrust(IntPtr.Zero, WINTRUST_ACTION_GENERIC_VERIFY_V2, ref data);

                Marshal.FreeHGlobal(data.pFile);

                Marshal.FreeCoTaskMem(fileInfo.pcwszFilePath);

                // The result messages go only to console output; the caller receives just the
                // boolean.
                if (result == 0)
                {
                    Console.WriteLine("The file is digitally signed and the signature is valid.");
                    blVal = true;
                }
                else if (result == TRUST_E_NOSIGNATURE)
                {
                    Console.WriteLine("The file is not signed");
                }
                else if (result == TRUST_E_SUBJECT_NOT_TRUSTED)
                {
                    Console.WriteLine("The signature is invalid.");
                }
                else
                {
                    // handle other errors
                    Console.WriteLine(String.Format("WinVerifyTrust result: {0}", result));
                }
            }

            return blVal;
        }

        /// <summary>
        /// Startup runs in this order: single-instance check, DLL signature check, working
        /// directory, data files and native runtime, then SystemInfo, tray icon, key hook, first
        /// page and timer. Each early failure sets blClose so that Close is not turned into a
        /// minimise, then returns before the later fields are created.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            if (IsDragonExecute() == true)
            {
                MessageBox.Show(Dragon.Properties.Resources.strIsRunning);
                blClose = true;
                this.Close();

                return;
            }

            // Folder of the entry assembly, where the three native DLLs are expected.
            string filePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            // The || short-circuits, so checking stops at the first DLL that fails.
            if (IsLegalDLLSignature(filePath + "\\RtBWCtrl.dll") == false
                || IsLegalDLLSignature(filePath + "\\RtBWCtrlMid.dll") == false
                || IsLegalDLLSignature(filePath + "\\RtFDrvIOCtrl.dll") == false)
            {
                MessageBox.Show("DLL signature was invalid");

                blClose = true;
                this.Close();

                return;
            }


            SetCurrentDirectory();
            if (InitEnvironment() == false)
            {
                blClose = true;
                this.Close();

                return;
            }

            systemInfo = new SystemInfo();

            InitNotifyIcon();

            this.PreviewKeyDown += new KeyEventHandler(MainWindow_PreviewKeyDown);

            // With no adapters, the pages are not built and the disabled blank page is shown; the
            // timer builds them later once an adapter appears.
            if (systemInfo.AdapterCount > 0)
            {
                InitUIEnvironment();
                UserSelectTAB(UITAB.MAIN);
            }
            else
            {
                UserSelectTAB(UITAB.DISABLE);
            }


            AppMainTimer.Tick += new EventHandler(AppMainTimerElapsed);
            AppMainTimer.Interval = TimeSpan.FromMilliseconds(1000);
            AppMainTimer.Start();

            // The window starts hidden in the tray when the setting asks for it; the tray icon is
            // already visible by this point.
            if (BasicSetting.IsMinimized == true)
            {
                Hide();
            }
        }

        /// <summary>
        /// Runs each second. If adapters appear while the window is disabled, it builds the UI if
        /// needed, re-enables the buttons and shows the main page. If they vanish, it switches to
        /// the disabled page. The curPage checks make repeated ticks in the same state do nothing.
        /// </summary>
        private void AppMainTimerElapsed(object sender, System.EventArgs e)
        {
            if (systemInfo.AdapterCount > 0)
            {
                if (this.curPage == UITAB.DISABLE)
                {
                    InitUIEnvironment();

                    // ENABLE does not choose a page, so MAIN follows it. Because curPage is still
                    // DISABLE at that point, MAIN performs the page transition.
                    UserSelectTAB(UITAB.ENABLE);
                    UserSelectTAB(UITAB.MAIN);
                }
            }
            else
            {
                if (this.curPage != UITAB.DISABLE)
                {
                    UserSelectTAB(UITAB.DISABLE);
                }
            }
        }


        /// <summary>
        /// Swallows Tab and arrow keys at window level, so they never reach child controls; Escape
        /// runs the full OnExit.
        /// </summary>
        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == System.Windows.Input.Key.Tab)
                || (e.Key == System.Windows.Input.Key.Up)
                || (e.Key == System.Windows.Input.Key.Down)
                || (e.Key == System.Windows.Input.Key.Left)
                || (e.Key == System.Windows.Input.Key.Right))
            {
                e.Handled = true;
            }

            if (e.Key == System.Windows.Input.Key.Escape) 
            {
                OnExit();
            }
        }

        /// <summary>
        /// Every minimise, whether from the close button, the Closing handler or OnExit, hides the
        /// window from the taskbar, leaving only the tray icon.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            if (this.WindowState == System.Windows.WindowState.Minimized)
            {
                this.Hide();
            }

            base.OnStateChanged(e);
        }


        /// <summary>
        /// A left-button press that no child handled lets the user drag the window. DragMove
        /// requires the left button to be down, which the ButtonState check ensures.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
                
            }
        }


        /// <summary>
        /// The close button only minimises the window, which hides it to the tray, and tells the
        /// settings page to close; the application keeps running.
        /// </summary>
        private void bnClose_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;

            if (settingPage != null)
            {
                settingPage.Close();
            }
        }

        /// <summary>
        /// Animates Opacity from 0.0 to 100 over zero seconds, so the animation completes at once
        /// and the supplied handler runs. It throws for a null element.
        /// </summary>
        public static void FadeOut(FrameworkElement frameworkElement, EventHandler completedEventHandler)
        {
            if (frameworkElement == null)
            {
                throw new ArgumentNullException("frameworkElement");
            }

            DoubleAnimation doubleAnimation = new DoubleAnimation()
            {
                From = 0.0,
                To = 100,
                Duration = new Duration(TimeSpan.FromSeconds(0.0)),
            };

            if (completedEventHandler != null)
            {
                doubleAnimation.Completed += completedEventHandler;
            }

            frameworkElement.BeginAnimation(Window.OpacityProperty, doubleAnimation);
        }

        /// <summary>
        /// Shared by the tray double-click and the Show menu item: it shows the window, restores
        /// its normal state and reopens the settings page.
        /// </summary>
        private void notifyIcon_DoubleClick(Object Sender, EventArgs e)
        {
            Show();
            this.WindowState = WindowState.Normal;

            if (settingPage != null)
            {
                settingPage.Open();
            }
        }

        /// <summary>
        /// Converts a WPF BitmapImage to a System.Drawing.Bitmap by encoding it as BMP into a
        /// memory stream. The outer Bitmap copy is needed because a GDI+ bitmap loaded from a
        /// stream needs that stream to stay open, and this stream is disposed when the using block
        /// ends.
        /// </summary>
        private System.Drawing.Bitmap BitmapImage2Bitmap(BitmapImage bitmapImage)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BmpBitmapEncoder encoder = new BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmapImage));
                encoder.Save(ms);

                return new System.Drawing.Bitmap(new System.Drawing.Bitmap(ms));
            }
        }

        /// <summary>
        /// Each tab handler ignores clicks on a tab that is already selected.
        /// </summary>
        private void bnInfo_Click(object sender, RoutedEventArgs e)
        {
            if (bnInfo.IsSelected == false)
            {
                UserSelectTAB(UITAB.INFO);
            }
        }

        private void bnSetting_Click(object sender, RoutedEventArgs e)
        {
            if (bnSetting.IsSelected == false)
            {
                UserSelectTAB(UITAB.SETTING);
            }
        }

        private void bnMain_Click(object sender, RoutedEventArgs e)
        {
            if (bnMain.IsSelected == false)
            {
                UserSelectTAB(UITAB.MAIN);
            }
        }
    }

    /// <summary>
    /// Button that holds an ImageSource in a Source dependency property, so styles and templates
    /// can bind to it; the class itself does not draw the image.
    /// </summary>
    public class ImageButton : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
            "Source",
            typeof(ImageSource),
            typeof(ImageButton)
        );
        public ImageSource Source
        {
            get { return this.GetValue(SourceProperty) as ImageSource; }
            set { this.SetValue(SourceProperty, value); }
        }
    }

}
