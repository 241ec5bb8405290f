/*
 * Keeps an observable list of per-process network rows in step with a native bandwidth-control
 * rule table. It sets each row's priority from the user's selected mode, the detected process
 * category, saved per-mode choices and the foreground window. The constructor loads saved choices
 * from a comma-separated text file, walks the native table to build rows, applies the stored sort
 * and starts a 500 ms dispatcher timer. Each tick re-reads available bandwidth, checks the
 * foreground process, adds newly shown rules, refreshes every row from native counters and drops
 * rows whose rule is gone. GetActiveWindow passes foreground changes to the priority code through
 * isModeChange and CurrentProcess, and they last for one refresh pass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using Forms = System.Windows.Forms;



namespace Dragon
{
    public class ListNetworkProcess
    {
        private const Int32 MAXADAPTER = 4;
        /// <summary>
        /// Sentinel value. GetUIProcessListRow returns it when no slot fits, and RefreshGroupUI
        /// receives it as the adapter id when CrossFire is off.
        /// </summary>
        private const UInt16 UNDEFINED = 255;
        /// <summary>
        /// Capacity of the buffers handed to the native name and path lookup; 260 is the classic
        /// Windows path length limit.
        /// </summary>
        private const Int32 MAX_PATH = 260;
        /// <summary>
        /// Rows shown in the process list. The sort methods assign a new collection here instead of
        /// reordering this one, so a reference taken earlier keeps the old order and misses rows
        /// added later.
        /// </summary>
        public ObservableCollection<ProcessItem> UIListProcessList { get; set; }
        private List<UInt64> NetworkProcessList = new List<UInt64>();
        /// <summary>
        /// Both timers are DispatcherTimers, so their Tick handlers run on the dispatcher thread
        /// that created them and share that thread with UI event handlers.
        /// </summary>
        private DispatcherTimer TimerRefreshUI = new DispatcherTimer();
        /// <summary>
        /// Polls the foreground window once a second, but only after StartGetActiveWindow runs; the
        /// constructor starts only the refresh timer, whose tick also checks the foreground.
        /// </summary>
        private DispatcherTimer TimerGetActiveWindow = new DispatcherTimer();
        /// <summary>
        /// File name, with .exe, of the last foreground process. GetActiveWindow sets it, and the
        /// priority code compares it case-insensitively with row names so the foreground row gets
        /// HIGH in auto mode.
        /// </summary>
        private String CurrentProcess = "";
        /// <summary>
        /// Refreshed from the native layer at construction and on every tick; passed to new rows
        /// and to CheckMaxBW for existing ones.
        /// </summary>
        private uint nBWMaxDN;//kbps
        private uint nBWMaxUP;//kbps
        /// <summary>
        /// Category of the last foreground process, set by GetActiveWindow. UNKNOW_TYPE or ERR_TYPE
        /// here stops the auto-mode reassignment in ChangePriorityByAutoMode.
        /// </summary>
        ModeType currentMode = ModeType.GAME_TYPE;
        SystemInfo systemInfo;
        Forms.NotifyIcon notifyIcon;
        /// <summary>
        /// GetActiveWindow sets this when the foreground process changes, and RefreshEachItemData
        /// clears it after its loop, so the auto reassignment runs for exactly one pass per change.
        /// </summary>
        bool isModeChange = false;
        /// <summary>
        /// Saved priorities by process name, one list per selectable mode.
        /// ChangePriorityByUsrSelMode reads them, SaveGroupProcessInfo and OpenFile fill them, and
        /// Save2File writes all eight to disk.
        /// </summary>
        private List<ProcessInfo> AutoProcessInfoList = new List<ProcessInfo>();
        private List<ProcessInfo> GameProcessInfoList = new List<ProcessInfo>();
        private List<ProcessInfo> StreamProcessInfoList = new List<ProcessInfo>();
        private List<ProcessInfo> BrowserProcessInfoList = new List<ProcessInfo>();
        private List<ProcessInfo> CommercialProcessInfoList = new List<ProcessInfo>();
        private List<ProcessInfo> RowStormProcessInfoList = new List<ProcessInfo>();
        private List<ProcessInfo> BtProcessInfoList = new List<ProcessInfo>();
        private List<ProcessInfo> UsrDefProcessInfoList = new List<ProcessInfo>();

        #region DLL Import
        /// <summary>
        /// The two user32 calls together turn the current foreground window into a process id for
        /// GetActiveWindow.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern IntPtr GetWindowThreadProcessId(IntPtr hWnd, out uint ProcessId);

        /// <summary>
        /// The rule table is walked as table to row to first rule to next rule. Handles come back
        /// as 64-bit integers, and 0 ends a chain.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_GetRuleTableMemAddr", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U8)]
        public static extern UInt64 API_GetRuleTableMemAddr();

        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_GetTableRow", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U8)]
        public static extern UInt64 API_GetTableRow(UInt64 pqRuleTable, uint nRow);

        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_GetFirstRule", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U8)]
        public static extern UInt64 API_GetFirstRule(UInt64 pqRuleRow);

        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_GetNextRule", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U8)]
        public static extern UInt64 API_GetNextRule(UInt64 psrRule);

        /// <summary>
        /// Writes the rule's process name and path into the caller's buffers, which is why they are
        /// created with MAX_PATH capacity.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_GetProcessNameByRule", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool API_GetProcessNameByRule(UInt64 psrRule,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder ProcessName,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder ProcessPath);

        /// <summary>
        /// Reads one rule's current download and upload rates, priority, block state and send and
        /// receive limits into the six ref values.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_DrawListMem", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_DrawListMem(UInt64 psrRule, ref UInt64 nDownload, ref UInt64 nUpload,
            ref UInt64 nPriority, ref UInt64 nBlock, ref UInt64 nSendLimit, ref UInt64 nRecvLimit);

        /// <summary>
        /// This check and API_IsShown decide together whether a rule belongs on screen; rules
        /// failing either one get no row and lose any row they had on the next tick.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_IsPsrRuleConnExist", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool API_IsPsrRuleConnExist(UInt64 psrRule);

        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_IsShown", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool API_IsShown(UInt64 psrRule);

        /// <summary>
        /// Rules that are not listed are moved to the end of their native chain during the walk.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_SetRulePosition2End", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_SetRulePosition2End(UInt64 psrRule);

        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_GetAvailableBW", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_GetAvailableBW(ref uint nBWMaxDN, ref uint nBWMaxUP);

        /// <summary>
        /// Maps a priority index to the adapter bound to it, in the native adapter numbering; used
        /// only when CrossFire is enabled.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_GetCRPriorityBindAdapter", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern Int32 API_GetCRPriorityBindAdapter(Int32 nPriorityIdx);

        [DllImport("RtBWCtrlMid.dll", EntryPoint = "API_GetSpeciAdapType", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool API_GetSpeciAdapType(Int32 AdpIndex, ref Int32 adapterType);

        /// <summary>
        /// Comes from RtBWCtrl.dll rather than the middle layer. CreateProcessItem uses it to file
        /// unnamed DNS traffic as a browser.
        /// </summary>
        [DllImport("RtBWCtrl.dll", EntryPoint = "IsRtDefDNSRule", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsRtDefDNSRule(UInt64 _psrRule);
        #endregion

        /// <summary>
        /// The order of the steps matters: new rows take bandwidth limits and saved priorities from
        /// state loaded by the earlier calls.
        /// </summary>
        public ListNetworkProcess(SystemInfo _systemInfo, Forms.NotifyIcon _notifyIcon)
        {
            UIListProcessList = new ObservableCollection<ProcessItem>();
            systemInfo = _systemInfo;
            notifyIcon = _notifyIcon;

            // Read before any row exists, because the ProcessItem constructor receives nBWMaxDN
            // and nBWMaxUP.
            API_GetAvailableBW(ref nBWMaxDN, ref nBWMaxUP);

            // Saved lists must be loaded before the walk, because CreateProcessItem calls
            // ChangePriorityByUsrSelMode, which looks rows up in them. A failed load leaves the
            // lists partly or wholly empty, and construction goes on.
            OpenFile();

            GetAllNetworkProcess();
            // Native counters are read before the first sort, so priority and block sorting see
            // real values instead of defaults.
            RefreshEachItemData();
            UIListSorting();

            // Started last so the first tick finds a fully built and sorted list.
            StartUIRefresh();
        }
        #region Group Process Info File
        /// <summary>
        /// Replaces the saved list of the given mode with a snapshot of rows whose priority the
        /// user set. Modes without a list, such as silent and advanced, return without change. Only
        /// memory changes; Save2File writes the file.
        /// </summary>
        public void SaveGroupProcessInfo(ModeType _modeType)
        {
            List<ProcessInfo> groupList;
            switch (_modeType)
            {
                case ModeType.USR_SEL_AUTO:
                    groupList = AutoProcessInfoList;
                    break;
                case ModeType.USR_SEL_GAME:
                    groupList = GameProcessInfoList;
                    break;
                case ModeType.USR_SEL_STREAM:
                    groupList = StreamProcessInfoList;
                    break;
                case ModeType.USR_SEL_BROWSER:
                    groupList = BrowserProcessInfoList;
                    break;
                case ModeType.USR_SEL_COMMERCIAL:
                    groupList = CommercialProcessInfoList;
                    break;
                case ModeType.USR_SEL_DEFINED:
                    groupList = UsrDefProcessInfoList;
                    break;
                case ModeType.USR_SEL_ROWSTORM:
                    groupList = RowStormProcessInfoList;
                    break;
                case ModeType.USR_SEL_BT:
                    groupList = BtProcessInfoList;
                    break;
                default:
                    groupList = null;
                    break;
            }
            if (groupList == null)
            {
                return;
            }
            // The list is cleared rather than merged, so a saved entry for a process that no
            // longer has a row is dropped by the next snapshot.
            if (groupList.Count != 0)
            {
                groupList.Clear();
            }
            foreach (ProcessItem processItem in UIListProcessList)
            {
                if (processItem.GetUserSetPriority())
                {
                    // ProcessInfo is a value type, since its fields are assigned on an unassigned
                    // local, so Add stores a copy. psrRule is kept in memory, but Save2File writes
                    // only mode, name and priority.
                    ProcessInfo processInfo;
                    processInfo.modeType = _modeType;
                    processInfo.priority = (Priority)processItem.GetPriority();
                    processInfo.ProcessName = processItem.GetProcessName();
                    processInfo.psrRule = processItem.GetPsrRule();
                    groupList.Add(processInfo);
                }
            }
        }
        /// <summary>
        /// Reads UsrBasicInfo.bin one line per entry in the form mode,name,priority, which is the
        /// format Save2File writes. Entries are appended without clearing the lists, so loading
        /// twice duplicates them. Returns true only when every line was read.
        /// </summary>
        public bool OpenFile()
        {
            bool bRes = false;
            try
            {
                using (StreamReader streamReader = new StreamReader("UsrBasicInfo.bin"))
                {
                    String line;
                    while ((line = streamReader.ReadLine()) != null)
                    {
                        // Defaults for missing fields: a line with only two fields keeps priority
                        // LOWEST, and fields after the third are ignored.
                        ProcessInfo processInfo;
                        processInfo.modeType = ModeType.UNKNOW_TYPE;
                        processInfo.ProcessName = "";
                        processInfo.priority = Priority.LOWEST;
                        processInfo.psrRule = 0;

                        // Splits on every comma with no quoting. A name containing a comma is cut
                        // there, and its tail is parsed as the priority.
                        String[] fields = line.Split(new char[] { ',' });
                        Int32 idx = 0;
                        foreach (String field in fields)
                        {
                            if (idx == 0)
                            {
                                // Convert.ToInt32 throws FormatException on non-numeric text, and
                                // an empty line gives one empty field, which also throws. Either
                                // case jumps to the catch with earlier lines kept and later lines
                                // unread. The enum cast accepts any integer.
                                processInfo.modeType = (ModeType)Convert.ToInt32(field);
                            }
                            else if (idx == 1)
                            {
                                processInfo.ProcessName = field;
                            }
                            else if (idx == 2)
                            {
                                processInfo.priority = (Priority)Convert.ToInt32(field);
                            }
                            idx++;
                        }
                        // Lines whose mode is not one of the eight selectable modes are read but
                        // stored nowhere.
                        switch (processInfo.modeType)
                        {
                            case ModeType.USR_SEL_AUTO:
                                AutoProcessInfoList.Add(processInfo);
                                break;
                            case ModeType.USR_SEL_GAME:
                                GameProcessInfoList.Add(processInfo);
                                break;
                            case ModeType.USR_SEL_STREAM:
                                StreamProcessInfoList.Add(processInfo);
                                break;
                            case ModeType.USR_SEL_BROWSER:
                                BrowserProcessInfoList.Add(processInfo);
                                break;
                            case ModeType.USR_SEL_COMMERCIAL:
                                CommercialProcessInfoList.Add(processInfo);
                                break;
                            case ModeType.USR_SEL_ROWSTORM:
                                RowStormProcessInfoList.Add(processInfo);
                                break;
                            case ModeType.USR_SEL_BT:
                                BtProcessInfoList.Add(processInfo);
                                break;
                            case ModeType.USR_SEL_DEFINED:
                                UsrDefProcessInfoList.Add(processInfo);
                                break;
                        }
                    }
                    streamReader.Close();
                    bRes = true;
                }
            }
            catch (Exception)
            {
                // Any failure, including a missing file, ends here. It creates an empty file named
                // UsrDef.dat and returns false; entries loaded before the failure stay in the
                // lists.
                using (StreamWriter streamWriter = File.CreateText("UsrDef.dat"))
                {
                    streamWriter.Close();
                }
                bRes = false;
            }
            return bRes;
        }
        /// <summary>
        /// Overwrites UsrBasicInfo.bin with every entry of the eight lists, one line each. OpenFile
        /// routes each line by its first field, so the group order here does not affect reloading.
        /// Failures are printed to the console and return false.
        /// </summary>
        public bool Save2File()
        {
            bool bRes = false;
            String fileName = "UsrBasicInfo.bin";
            try
            {
                using (StreamWriter streamWriter = File.CreateText(fileName))
                {
                    List<ProcessInfo>[] groupLists =
                    {
                        AutoProcessInfoList,
                        GameProcessInfoList,
                        StreamProcessInfoList,
                        BrowserProcessInfoList,
                        CommercialProcessInfoList,
                        RowStormProcessInfoList,
                        BtProcessInfoList,
                        UsrDefProcessInfoList
                    };
                    foreach (List<ProcessInfo> groupList in groupLists)
                    {
                        foreach (ProcessInfo processInfo in groupList)
                        {
                            String line = String.Format("{0},{1},{2}", (Int32)processInfo.modeType, processInfo.ProcessName, (Int32)processInfo.priority);
                            streamWriter.WriteLine(line);
                        }
                    }
                    streamWriter.Close();
                    bRes = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                bRes = false;
            }
            return bRes;
        }
        #endregion
        /// <summary>
        /// Finds a row by case-insensitive name and sets or clears its user-defined mark; only the
        /// first match is changed. Returns false, leaving rows untouched, when no row has that
        /// name.
        /// </summary>
        public bool isUsrDefProcessExistNetworkList(string _FileName, bool _isSetorRemove)
        {
            bool bRes = false;
            foreach (ProcessItem processItem in UIListProcessList)
            {
                if ( String.Compare(_FileName, processItem.GetProcessName(), true) == 0)
                {
                    processItem.SetUsrDefModeType(_isSetorRemove);
                    bRes = true;
                    break;
                }
            }
            return bRes;
        }
        /// <summary>
        /// Only resets the setting and leaves the current order. A later UIListSorting sorts by
        /// name and stores Name in place of None.
        /// </summary>
        public void ClearSorting()
        {
            BasicSetting.SortingType = Sorting.None;
        }
        public void SortByGroup()
        {
            // OrderBy is stable, so rows with equal keys keep their current relative order; the
            // same holds for every sort below.
            UIListProcessList = new ObservableCollection<ProcessItem>(UIListProcessList.
                        OrderBy(i => i.GetProcessItemMode()));

            BasicSetting.SortingType = Sorting.Group;
        }
        public void SortByBlock()
        {
            // Locked rows map to -1 and unlocked rows to 0, so ascending order puts every locked
            // row first.
            UIListProcessList = new ObservableCollection<ProcessItem>(UIListProcessList.
                        OrderBy(i => -1 * Convert.ToInt16(i.IsBWLock)));

            BasicSetting.SortingType = Sorting.Block;
        }
        public void SortByPriority()
        {
            UIListProcessList = new ObservableCollection<ProcessItem>(UIListProcessList.
                        OrderBy(i => i.GetSortPriority()));

            BasicSetting.SortingType = Sorting.Priority;
        }
        public void SortByName()
        {
            UIListProcessList = new ObservableCollection<ProcessItem>(UIListProcessList.
            OrderBy(i => i.GetProcessName()));
           
            BasicSetting.SortingType = Sorting.Name;
        }
        /// <summary>
        /// Reapplies the selected mode's rules and that mode's saved entries to every row, for
        /// example after the user picks another mode.
        /// </summary>
        public void UserSelectModeChanged()
        {
            foreach (ProcessItem processItem in UIListProcessList)
            {
                ChangePriorityByUsrSelMode(processItem);
            }
        }
        /// <summary>
        /// Stops both timers first so no later tick adds or removes rows, then hands every
        /// remaining row to Add2UsrGameList.
        /// </summary>
        public void Close()
        {
            TimerGetActiveWindow.Stop();
            TimerRefreshUI.Stop();

            foreach (ProcessItem processItem in UIListProcessList)
            {
                systemInfo.Add2UsrGameList(processItem);
            }
        }
        /// <summary>
        /// Re-applies the stored sort. None and any other unlisted value fall to name order, and
        /// SortByName then stores Name.
        /// </summary>
        public void UIListSorting()
        {
            switch (BasicSetting.SortingType)
            {
                case Sorting.Group:
                    SortByGroup();
                    break;
                case Sorting.Name:
                    SortByName();
                    break;
                case Sorting.Priority:
                    SortByPriority();
                    break;
                case Sorting.Block:
                    SortByBlock();
                    break;
                default:
                    SortByName();
                    break;
            }
        }
        #region Network List Control
        /// <summary>
        /// Visits rows 0 to 31 of the native table and every rule chained in each row. The two
        /// buffers are reused for each rule the native call fills.
        /// </summary>
        private void GetAllNetworkProcess()
        {
            UInt64 pqRuleTable = API_GetRuleTableMemAddr();
            UInt64 psrRule;
            StringBuilder ProcessName = new StringBuilder(MAX_PATH);
            StringBuilder ProcessPath = new StringBuilder(MAX_PATH);
            for (uint i = 0; i < 32; i++)
            {
                for (psrRule = API_GetFirstRule(API_GetTableRow(pqRuleTable, i)); psrRule != 0; psrRule = API_GetNextRule(psrRule))
                {
                    // Repeated walks on each tick add only new rules, because CreateProcessItem
                    // skips rules that already have a row.
                    if (API_IsPsrRuleConnExist(psrRule) && API_IsShown(psrRule))
                    {
                        API_GetProcessNameByRule(psrRule, ProcessName, ProcessPath);

                        CreateProcessItem(psrRule, ProcessName.ToString(), ProcessPath.ToString());
                    }
                    else
                    {
                        API_SetRulePosition2End(psrRule);
                    }
                }
            }
        }
        /// <summary>
        /// Scans every row without stopping at a match, because each visit also pushes the current
        /// bandwidth limits into the row through CheckMaxBW. A walk calls this once per listed
        /// rule, so each tick costs rows times rules visits.
        /// </summary>
        bool IsRuleExist(UInt64 _psrRule)
        {
            bool bRes= false;
            foreach (ProcessItem processItem in UIListProcessList)
            {
                processItem.CheckMaxBW(nBWMaxDN, nBWMaxUP);
                if (_psrRule == processItem.GetPsrRule())
                {
                    bRes = true;
                }
            }
            return bRes;
        }
        public void RollBackGroupSetting()
        {

        }
        /// <summary>
        /// True when the detected category, built-in or user-added, is the one the selected mode
        /// favours; for example USRSTREAM_TYPE with USR_SEL_STREAM. Auto, silent, row-storm and
        /// advanced selections match no category, so they give false for every row.
        /// </summary>
        bool isEqual2UsrSelectMode(ModeType modeType)
        {
            bool bRes = false;
            switch (modeType)
            {
                case ModeType.GAME_TYPE:
                case ModeType.USRGAME_TYPE:
                    if (systemInfo.UsrSelModeType == ModeType.USR_SEL_GAME)
                    {
                        bRes = true;
                    }
                    break;
                case ModeType.BROWSER_TYPE:
                case ModeType.USRBROWSER_TYPE:
                    if (systemInfo.UsrSelModeType== ModeType.USR_SEL_BROWSER)
                    {
                        bRes = true;
                    }
                    break;
                case ModeType.STREAM_TYPE:
                case ModeType.USRSTREAM_TYPE:
                    if (systemInfo.UsrSelModeType == ModeType.USR_SEL_STREAM)
                    {
                        bRes = true;
                    }
                    break;
                case ModeType.COMMERCIAL_TYPE:
                case ModeType.USRCOMMERCIAL_TYPE:
                    if (systemInfo.UsrSelModeType == ModeType.USR_SEL_COMMERCIAL)
                    {
                        bRes = true;
                    }
                    break;
                case ModeType.BT_TYPE:
                case ModeType.USRBT_TYPE:
                    if (systemInfo.UsrSelModeType == ModeType.USR_SEL_BT)
                    {
                        bRes = true;
                    }
                    break;
                case ModeType.USERDEF_TYPE:
                    if (systemInfo.UsrSelModeType == ModeType.USR_SEL_DEFINED)
                    {
                        bRes = true;
                    }
                    break;
            }
            return bRes;
        }
        /// <summary>
        /// Adds a row for a rule not yet listed and returns true; returns false for a rule that
        /// already has a row.
        /// </summary>
        bool CreateProcessItem(UInt64 _psrRule, String ProcessName, String ProcessPath)
        {
            bool bRes = false;

            if (!IsRuleExist(_psrRule))
            {
                // Only user-defined names get a second lookup with true. That result is kept as
                // _userDefType; otherwise both values are the same.
                ModeType _modeType = systemInfo.CheckModeType(ProcessName, false);
                ModeType _userDefType = _modeType;
                if (_modeType == ModeType.USERDEF_TYPE)
                {
                    _userDefType = systemInfo.CheckModeType(ProcessName, true);
                }
                // An unnamed process whose rule is the native default DNS rule is grouped and
                // prioritized as browser traffic.
                if (_modeType == ModeType.UNKNOW_TYPE && IsRtDefDNSRule(_psrRule))
                {
                    _modeType = ModeType.BROWSER_TYPE;
                }
                ProcessItem processItem = new ProcessItem(_psrRule, ProcessName, ProcessPath, nBWMaxDN, nBWMaxUP, _modeType, _userDefType);
                // A row in the favoured category is forced to HIGH with its priority button
                // disabled, and it goes to the top whatever the current sort; other rows are
                // appended unsorted.
                if (isEqual2UsrSelectMode(_modeType))
                {
                    processItem.SetCurPriorityForce((Int32)Priority.HIGH, true);
                    processItem.EnablePriorityButton(false);
                    UIListProcessList.Insert(0, processItem);
                }
                else
                {
                    // Setting Priority Automatically
                    ChangePriorityByUsrSelMode(processItem);

                    // Insert this process item to screen.
                    UIListProcessList.Add(processItem);
                }
                bRes = true;
            }
            return bRes;
        }
        /// <summary>
        /// Returns the index of the first row the given row should come before under the current
        /// sort, or UNDEFINED when none fits or the sort is None. Example for Name with rows a.exe
        /// and c.exe and new b.exe: b against a is positive and b against c is negative, so the
        /// result is 1. Under Block, a locked row gives 0 and an unlocked row gives UNDEFINED.
        /// </summary>
        UInt16 GetUIProcessListRow(ProcessItem _processItem)
        {
            UInt16 newIdx = UNDEFINED;
            UInt16 idx = 0;
            foreach (ProcessItem processItem in UIListProcessList)
            {
                switch (BasicSetting.SortingType)
                {
                    case Sorting.Group:
                        if ((Int32)_processItem.modeType <= (Int32)processItem.modeType)
                        {
                            newIdx = idx;
                        }
                        break;
                    case Sorting.Name:
                        if (String.Compare(_processItem.GetProcessName(), processItem.GetProcessName(), true) <= 0)
                        {
                            newIdx = idx;
                        }
                        break;
                    case Sorting.Priority:
                        if (_processItem.GetSortPriority() <= processItem.GetSortPriority())
                        {
                            newIdx = idx;
                        }
                        break;
                    case Sorting.Block:
                        if (_processItem.IsBWLock == true)
                        {
                            newIdx = idx;
                        }
                        break;
                }
                if(newIdx != UNDEFINED)
                {
                    break;
                }
                idx++;
            }
            return newIdx;
        }
        #endregion
        #region UI Refresh
        /// <summary>
        /// Each call adds another Tick handler before starting the one-second timer.
        /// </summary>
        void StartGetActiveWindow()
        {
            TimerGetActiveWindow.Interval = TimeSpan.FromSeconds(1);
            TimerGetActiveWindow.Tick += TimerGetActiveWindowTick;
            TimerGetActiveWindow.Start();
        }
        private void TimerGetActiveWindowTick(object sender, EventArgs e)
        {
            // The handler does nothing unless automatic priority is on.
            if (systemInfo.IsAutoPriority == true)
            {
                GetActiveWindow();
            }
        }
        void StartUIRefresh()
        {
            TimerRefreshUI.Interval = TimeSpan.FromMilliseconds(500);
            TimerRefreshUI.Tick += TimerRefreshUITick;
            TimerRefreshUI.Start();
        }
        /// <summary>
        /// The order within a tick matters. GetActiveWindow must run before RefreshEachItemData so
        /// a foreground change set here is applied in the same pass, and RefreshEachItemData clears
        /// isModeChange afterwards.
        /// </summary>
        private void TimerRefreshUITick(object sender, EventArgs e)
        {
            API_GetAvailableBW(ref nBWMaxDN, ref nBWMaxUP);

            if (systemInfo.IsAutoPriority == true)
            {
                GetActiveWindow();
            }

            GetAllNetworkProcess();

            RefreshEachItemData();

            // Runs after the refresh, so rows being removed still get their native counters read
            // once more this tick.
            RemoveCurItemData();
        }
        /// <summary>
        /// Acts only while the selected mode is auto. All categories are reassigned once per
        /// foreground change; between changes only unknown rows are reset to LOW, and other rows
        /// keep whatever priority they hold.
        /// </summary>
        void ChangePriorityByAutoMode(ProcessItem _processItem)
        {
            if (systemInfo.UsrSelModeType == ModeType.USR_SEL_AUTO)
            {
                _processItem.EnablePriorityButton(true);
                if (isModeChange == true && currentMode != ModeType.UNKNOW_TYPE && currentMode != ModeType.ERR_TYPE)
                {
                    switch (_processItem.GetProcessItemMode())
                    {
                        case ModeType.GAME_TYPE:
                        case ModeType.USRGAME_TYPE:
                            _processItem.SetCurPriority((Int32)Priority.HIGH);
                            break;
                        case ModeType.STREAM_TYPE:
                        case ModeType.USRSTREAM_TYPE:
                        case ModeType.BROWSER_TYPE:
                        case ModeType.USRBROWSER_TYPE:
                        case ModeType.COMMERCIAL_TYPE:
                        case ModeType.USRCOMMERCIAL_TYPE:
                            // The stream, browser or commercial row that owns the foreground gets
                            // HIGH, and other rows of those categories get MID.
                            if (String.Compare(_processItem.GetProcessName(), CurrentProcess, true) == 0) {
                                _processItem.SetCurPriority((Int32)Priority.HIGH);
                            }
                            else 
                            {
                                _processItem.SetCurPriority((Int32)Priority.MID);
                            }
                            break;
                        case ModeType.BT_TYPE:
                        case ModeType.USRBT_TYPE:
                            // BT rows get NOBLOCK whether or not they are in the foreground.
                            _processItem.SetCurPriority((Int32)Priority.NOBLOCK);
                            break;
                        default:
                            // Uncategorized rows get HIGH in the foreground and LOW otherwise.
                            if (String.Compare(_processItem.GetProcessName(), CurrentProcess, true) == 0)
                            {
                                _processItem.SetCurPriority((Int32)Priority.HIGH);
                            }
                            else
                            {
                                _processItem.SetCurPriority((Int32)Priority.LOW);
                            }
                            break;
                    }
                }
                else if(_processItem.GetProcessItemMode() == ModeType.UNKNOW_TYPE)
                {
                    _processItem.SetCurPriority((Int32)Priority.LOW);
                }
            }
            
        }
        /// <summary>
        /// Applies the selected mode to one row. Rows in the favoured category are usually forced
        /// to HIGH and locked, saved entries for that mode come next, and otherwise a default
        /// priority is chosen per mode.
        /// </summary>
        void ChangePriorityByUsrSelMode(ProcessItem _processItem)
        {
            switch(systemInfo.UsrSelModeType)
            {
                case ModeType.USR_SEL_AUTO: // Auto Mode
                    {
                        _processItem.EnablePriorityButton(true);

                        bool bRes = false;
                        foreach (ProcessInfo processInfo in AutoProcessInfoList)
                        {
                            // Saved entries are matched case-sensitively, unlike the foreground
                            // check. The loop does not stop, so when names repeat the last entry
                            // wins, and a matched row is marked user-set so SaveGroupProcessInfo
                            // keeps it.
                            if (String.Compare(_processItem.GetProcessName(), processInfo.ProcessName, false) == 0)
                            {
                                _processItem.SetCurPriorityForce((Int32)processInfo.priority, false);
                                _processItem.SetUserSetPriority(true);
                                bRes = true;
                            }
                        }
                        if (!bRes)
                        {
                            // Rows without a saved entry use the same category table as
                            // ChangePriorityByAutoMode, with the foreground row raised to HIGH.
                            ModeType itemMode = _processItem.GetProcessItemMode();
                            _processItem.SetUserSetPriority(false);
                            switch (itemMode)
                            {
                                case ModeType.GAME_TYPE:
                                case ModeType.USRGAME_TYPE:
                                    _processItem.SetCurPriority((Int32)Priority.HIGH);
                                    break;
                                case ModeType.STREAM_TYPE:
                                case ModeType.USRSTREAM_TYPE:
                                case ModeType.BROWSER_TYPE:
                                case ModeType.USRBROWSER_TYPE:
                                case ModeType.COMMERCIAL_TYPE:
                                case ModeType.USRCOMMERCIAL_TYPE:
                                    if (String.Compare(_processItem.GetProcessName(), CurrentProcess, true) == 0)
                                    {
                                        _processItem.SetCurPriority((Int32)Priority.HIGH);
                                    }
                                    else
                                    {
                                        _processItem.SetCurPriority((Int32)Priority.MID);
                                    }
                                    break;
                                case ModeType.BT_TYPE:
                                case ModeType.USRBT_TYPE:
                                    _processItem.SetCurPriority((Int32)Priority.NOBLOCK);
                                    break;
                                default:
                                    if (String.Compare(_processItem.GetProcessName(), CurrentProcess, true) == 0)
                                    {
                                        _processItem.SetCurPriority((Int32)Priority.HIGH);
                                    }
                                    else
                                    {
                                        _processItem.SetCurPriority((Int32)Priority.LOW);
                                    }
                                    break;
                            }
                        }
                    }
                    break;
                case ModeType.USR_SEL_GAME: // Game Mode
                    {                        
                        if (_processItem.GetProcessItemMode() == ModeType.GAME_TYPE ||
                            _processItem.GetProcessItemMode() == ModeType.USRGAME_TYPE)
                        {
                            // Rows in the favoured category are forced to HIGH, and their priority
                            // button is disabled so the user cannot lower them.
                            _processItem.SetCurPriorityForce((Int32)Priority.HIGH, false);
                            _processItem.EnablePriorityButton(false);
                        }
                        else
                        {
                            bool bRes = false;
                            foreach (ProcessInfo processInfo in GameProcessInfoList)
                            {
                                if (String.Compare(_processItem.GetProcessName(), processInfo.ProcessName, false) == 0)
                                {
                                    _processItem.SetCurPriorityForce((Int32)processInfo.priority, false);
                                    _processItem.SetUserSetPriority(true);
                                    bRes = true;
                                }
                            }
                            if (!bRes)
                            {
                                _processItem.SetUserSetPriority(false);
                                ModeType type = _processItem.GetProcessItemMode();
                                // Without a saved entry, unknown and error rows drop to RT_LOWEST
                                // and other categories to LOW.
                                if (type == ModeType.UNKNOW_TYPE || type == ModeType.ERR_TYPE)
                                {
                                    _processItem.SetCurPriority((Int32)Priority.RT_LOWEST);
                                }
                                else
                                {
                                    _processItem.SetCurPriority((Int32)Priority.LOW);
                                }
                            }
                            // Re-enabled here, so a row locked by a previous mode becomes editable
                            // again after a switch.
                            _processItem.EnablePriorityButton(true);
                        }
                    }
                    break;
                // Same scheme as game mode, keyed on the browser categories and the browser saved
                // list.
                case ModeType.USR_SEL_BROWSER: // Browser Mode
                    {
                        if (_processItem.GetProcessItemMode() == ModeType.BROWSER_TYPE ||
                            _processItem.GetProcessItemMode() == ModeType.USRBROWSER_TYPE)
                        {
                            _processItem.SetCurPriorityForce((Int32)Priority.HIGH, false);
                            _processItem.EnablePriorityButton(false);
                        }
                        else
                        {
                            bool bRes = false;
                            foreach (ProcessInfo processInfo in BrowserProcessInfoList)
                            {
                                if (String.Compare(_processItem.GetProcessName(), processInfo.ProcessName, false) == 0)
                                {
                                    _processItem.SetCurPriorityForce((Int32)processInfo.priority, false);
                                    _processItem.SetUserSetPriority(true);
                                    bRes = true;
                                } 
                            }
                            if (!bRes)
                            {
                                _processItem.SetUserSetPriority(false);
                                ModeType type = _processItem.GetProcessItemMode();
                                if (type == ModeType.UNKNOW_TYPE || type == ModeType.ERR_TYPE)
                                {
                                    _processItem.SetCurPriority((Int32)Priority.RT_LOWEST);
                                }
                                else
                                {
                                    _processItem.SetCurPriority((Int32)Priority.LOW);
                                }
                            }
                            _processItem.EnablePriorityButton(true);
                        }
                    }
                    break;
                // Same scheme as game mode, keyed on the stream categories and the stream saved
                // list.
                case ModeType.USR_SEL_STREAM: // Stream Mode
                    {
                        if (_processItem.GetProcessItemMode() == ModeType.STREAM_TYPE ||
                            _processItem.GetProcessItemMode() == ModeType.USRSTREAM_TYPE)
                        {
                            _processItem.SetCurPriorityForce((Int32)Priority.HIGH, false);
                            _processItem.EnablePriorityButton(false);
                        }
                        else
                        {
                            bool bRes = false;
                            foreach (ProcessInfo processInfo in StreamProcessInfoList)
                            {
                                if (String.Compare(_processItem.GetProcessName(), processInfo.ProcessName, false) == 0)
                                {
                                    _processItem.SetCurPriorityForce((Int32)processInfo.priority, false);
                                    _processItem.SetUserSetPriority(true);
                                    bRes = true;
                                }
                            }
                            if (!bRes)
                            {
                                _processItem.SetUserSetPriority(false);
                                ModeType type = _processItem.GetProcessItemMode();
                                if (type == ModeType.UNKNOW_TYPE || type == ModeType.ERR_TYPE)
                                {
                                    _processItem.SetCurPriority((Int32)Priority.RT_LOWEST);
                                }
                                else
                                {
                                    _processItem.SetCurPriority((Int32)Priority.LOW);
                                }
                            }
                            _processItem.EnablePriorityButton(true);
                        }
                    }
                    break;
                // Same scheme as game mode, keyed on the commercial categories and the commercial
                // saved list.
                case ModeType.USR_SEL_COMMERCIAL: // Commercial Mode
                    {
                        if (_processItem.GetProcessItemMode() == ModeType.COMMERCIAL_TYPE ||
                            _processItem.GetProcessItemMode() == ModeType.USRCOMMERCIAL_TYPE)
                        {
                            _processItem.SetCurPriorityForce((Int32)Priority.HIGH, false);
                            _processItem.EnablePriorityButton(false);
                        }
                        else
                        {
                            bool bRes = false;
                            foreach (ProcessInfo processInfo in CommercialProcessInfoList)
                            {
                                if (String.Compare(_processItem.GetProcessName(), processInfo.ProcessName, false) == 0)
                                {
                                    _processItem.SetCurPriorityForce((Int32)processInfo.priority, false);
                                    _processItem.SetUserSetPriority(true);
                                    bRes = true;
                                }
                            }
                            if (!bRes)
                            {
                                _processItem.SetUserSetPriority(false);
                                ModeType type = _processItem.GetProcessItemMode();
                                if (type == ModeType.UNKNOW_TYPE || type == ModeType.ERR_TYPE)
                                {
                                    _processItem.SetCurPriority((Int32)Priority.RT_LOWEST);
                                }
                                else
                                {
                                    _processItem.SetCurPriority((Int32)Priority.LOW);
                                }
                            }
                            _processItem.EnablePriorityButton(true);
                        }                        
                    }
                    break;
                case ModeType.USR_SEL_BT: // Bt Mode
                    {
                        if (_processItem.GetProcessItemMode() == ModeType.BT_TYPE ||
                            _processItem.GetProcessItemMode() == ModeType.USRBT_TYPE)
                        {
                            _processItem.SetCurPriorityForce((Int32)Priority.HIGH, false);
                            _processItem.EnablePriorityButton(false);
                        }
                        else
                        {
                            bool bRes = false;
                            foreach (ProcessInfo processInfo in BtProcessInfoList)
                            {
                                if (String.Compare(_processItem.GetProcessName(), processInfo.ProcessName, false) == 0)
                                {
                                    _processItem.SetCurPriorityForce((Int32)processInfo.priority, false);
                                    _processItem.SetUserSetPriority(true);
                                    bRes = true;
                                }
                            }
                            if (!bRes)
                            {
                                // Unlike the other category modes, unsaved non-BT rows default to
                                // NOBLOCK rather than LOW or RT_LOWEST.
                                _processItem.SetCurPriorityForce((Int32)Priority.NOBLOCK, false);
                                _processItem.SetUserSetPriority(false);
                            }
                            _processItem.EnablePriorityButton(true);
                        }                        
                    }
                    break;

                // No category is favoured here; every row takes its saved priority or NOBLOCK.
                case ModeType.USR_SEL_ROWSTORM: // RowStorm Mode
                    {
                        bool bRes = false;
                        foreach (ProcessInfo processInfo in RowStormProcessInfoList)
                        {
                            if (String.Compare(_processItem.GetProcessName(), processInfo.ProcessName, false) == 0)
                            {
                                _processItem.SetCurPriorityForce((Int32)processInfo.priority, false);
                                _processItem.SetUserSetPriority(true);
                                bRes = true;
                            }
                        }
                        if (!bRes)
                        {
                            _processItem.SetCurPriorityForce((Int32)Priority.NOBLOCK, false);
                            _processItem.SetUserSetPriority(false);
                        }
                        _processItem.EnablePriorityButton(true);
                    }
                    break;

                // Only user-defined rows keep HIGH, with their bandwidth lock cleared. Every other
                // row is locked and set to NOBLOCK, and neither saved entries nor priority buttons
                // are touched.
                case ModeType.USR_SEL_SILENT: // Silent Mode
                    {
                        if (_processItem.GetProcessItemMode() == ModeType.USERDEF_TYPE)
                        {
                            _processItem.SetCurPriorityForce((Int32)Priority.HIGH, false);
                            if(_processItem.IsBWLock == true)
                            {
                                _processItem.IsBWLock = false;
                            }                            
                        }
                        else
                        {
                            if (_processItem.IsBWLock == false)
                            {
                                _processItem.IsBWLock = true;
                            }
                            _processItem.SetCurPriorityForce((Int32)Priority.NOBLOCK, false);
                        }
                    }
                    break;
                // The favoured rows here are the user-defined ones, with the same saved-entry and
                // NOBLOCK fallback as BT mode.
                case ModeType.USR_SEL_DEFINED: // Defined Mode
                    {
                        if (_processItem.GetProcessItemMode() == ModeType.USERDEF_TYPE)
                        {
                            _processItem.SetCurPriorityForce((Int32)Priority.HIGH, false);
                            _processItem.EnablePriorityButton(false);                            
                        }
                        else
                        {
                            bool bRes = false;
                            foreach (ProcessInfo processInfo in UsrDefProcessInfoList)
                            {
                                if (String.Compare(_processItem.GetProcessName(), processInfo.ProcessName, false) == 0)
                                {
                                    _processItem.SetCurPriorityForce((Int32)processInfo.priority, false);
                                    _processItem.SetUserSetPriority(true);
                                    bRes = true;
                                }
                            }
                            if (!bRes)
                            {
                                _processItem.SetCurPriorityForce((Int32)Priority.NOBLOCK, false);
                                _processItem.SetUserSetPriority(false);
                            }
                            _processItem.EnablePriorityButton(true);
                        }
                    }
                    break;
                // Leaves every row as it is. RefreshEachItemData switches to this mode after a
                // manual edit, so later passes do not overwrite the user's choice.
                case ModeType.USR_SEL_ADVANCED:
                    break;
            }
            
        }
        /// <summary>
        /// Translates a native adapter index into the index the UI shows, through SystemInfo.
        /// </summary>
        Int32 GetCFUIAdapterIdx(Int32 _nDLLAdapterIdx)
        {
            return systemInfo.ReverseDLLAdapter2UI(_nDLLAdapterIdx);
        }
        /// <summary>
        /// The lists are cleared before rules are reapplied, so ChangePriorityByUsrSelMode finds no
        /// saved entry and every row falls to its category default. The file keeps its contents
        /// until Save2File runs.
        /// </summary>
        public void Reset2Default()
        {
            if (AutoProcessInfoList.Count != 0)
            {
                AutoProcessInfoList.Clear();
            }
            if (GameProcessInfoList.Count != 0)
            {
                GameProcessInfoList.Clear();
            }
            if (StreamProcessInfoList.Count != 0)
            {
                StreamProcessInfoList.Clear();
            }
            if (BrowserProcessInfoList.Count != 0)
            {
                BrowserProcessInfoList.Clear();
            }
            if (CommercialProcessInfoList.Count != 0)
            {
                CommercialProcessInfoList.Clear();
            }
            if (RowStormProcessInfoList.Count != 0)
            {
                RowStormProcessInfoList.Clear();
            }
            if (BtProcessInfoList.Count != 0)
            {
                BtProcessInfoList.Clear();
            }
            if (UsrDefProcessInfoList.Count != 0)
            {
                UsrDefProcessInfoList.Clear();
            }
            foreach (ProcessItem processItem in UIListProcessList)
            {
                processItem.Reset2Default();
                processItem.SetUsrDefModeType(false);
                ChangePriorityByUsrSelMode(processItem);
            }
        }
        /// <summary>
        /// Runs on every tick and once at construction. It applies auto-mode changes, copies native
        /// state into each row and refreshes display flags, then clears isModeChange.
        /// </summary>
        void RefreshEachItemData()
        {
            foreach (ProcessItem processItem in UIListProcessList)
            {
                // A manual edit on any row switches the selected mode to advanced before
                // ChangePriorityByAutoMode runs, so auto reassignment is skipped for this row and
                // every later row in the pass.
                if (processItem.IsUserChanged)
                {
                    systemInfo.UsrSelModeType = ModeType.USR_SEL_ADVANCED;
                    processItem.IsUserChanged = false;
                }

                ChangePriorityByAutoMode(processItem);

                UInt64 nPriority = 0;
                UInt64 nBlock = 0;
                UInt64 nSendLimit = 0, nRecvLimit = 0;
                UInt64 nDownloadBW = 0, nUploadBW = 0;

                // Native values are read after the priority decision, so the row shows what the
                // native layer actually holds.
                API_DrawListMem(processItem.GetPsrRule(), ref nDownloadBW, ref nUploadBW,
                    ref nPriority, ref nBlock, ref nSendLimit, ref nRecvLimit);

                processItem.RefreshUIPriority(nPriority);

                processItem.RefreshUIBWLock(nBlock);

                processItem.RefreshUIBW(nDownloadBW, nUploadBW);

                processItem.RefreshUIBWLimit(nSendLimit, nRecvLimit);

                // Display settings are reapplied on every tick, so a changed setting shows within
                // one tick.
                if (!BasicSetting.IsIconDisplay)
                {
                    processItem.imgProcess.Visibility = Visibility.Hidden;
                }
                else
                {
                    processItem.imgProcess.Visibility = Visibility.Visible;
                }
                if (BasicSetting.UserSelectGroup == ModeType.REMOTE_DEPLOY_TYPE)
                {
                    processItem.isEnProcessItem.Visibility = Visibility.Visible;
                }
                else
                {
                    processItem.isEnProcessItem.Visibility = Visibility.Hidden;
                }

                if (systemInfo.IsEnableCrossFire)
                {
                    // Looks up the adapter bound to this row's priority, then converts its index
                    // into UI numbering for display.
                    Int32 nPriorityIdx = API_GetCRPriorityBindAdapter(processItem.GetPriority());
                    Int32 id = GetCFUIAdapterIdx(nPriorityIdx);

                    Int32 adapterType = 0; //adapterType -1 none, 0 DIS, 1 Integrate, 2 WIFI

                    // A failed type lookup, or any type besides integrated and wireless, is shown
                    // as a discrete adapter.
                    if (API_GetSpeciAdapType(nPriorityIdx, ref adapterType) == true)
                    {
                        if(adapterType == (Int32)SystemInfo.NICType.LAN_INTEGRATED)
                        {
                            processItem.RefreshGroupUI(false, id, (Int32)SystemInfo.NICType.LAN_INTEGRATED);
                        }
                        else if(adapterType == (Int32)SystemInfo.NICType.WIRELESS_LAN)
                        {
                            processItem.RefreshGroupUI(false, id, (Int32)SystemInfo.NICType.WIRELESS_LAN);
                        }
                        else
                        {
                            processItem.RefreshGroupUI(false, id, (Int32)SystemInfo.NICType.LAN_DISCRETE);
                        }
                    }
                    else
                    {
                        processItem.RefreshGroupUI(false, id, (Int32)SystemInfo.NICType.LAN_DISCRETE);
                    }
                }
                else
                {
                    // Without CrossFire the row gets UNDEFINED as adapter id and 0 as type.
                    processItem.RefreshGroupUI(true, UNDEFINED, 0);
                }
            }

            // Cleared only after all rows are processed, so every row sees the same foreground
            // change in one pass.
            isModeChange = false;
        }
        /// <summary>
        /// Drops rows whose rule lost its connection or is no longer shown, and passes every
        /// visited row to Add2UsrGameList.
        /// </summary>
        void RemoveCurItemData()
        {
            for (int i = 0; i < UIListProcessList.Count; i ++)
            {
                ProcessItem processItem = UIListProcessList[i];
                if (API_IsPsrRuleConnExist(processItem.GetPsrRule()) == false || 
                    API_IsShown(processItem.GetPsrRule()) == false)
                {
                    // The snapshot is taken before RemoveAt, so the leaving row's user-set
                    // priority is saved under the current mode; modes without a list are ignored.
                    SaveGroupProcessInfo(systemInfo.UsrSelModeType);
                    UIListProcessList.RemoveAt(i);
                    // The next item has moved down into slot i, so i is checked again.
                    i--;
                }
                // Also runs for a row just removed, since the local still refers to it.
                systemInfo.Add2UsrGameList(processItem);
            }
        }
        #endregion
        #region Support function
        /// <summary>
        /// Updates CurrentProcess and, when the foreground process changes, currentMode and
        /// isModeChange. Any exception, such as a process that exited or a main module that cannot
        /// be read, is swallowed and the previous values stay.
        /// </summary>
        void GetActiveWindow()
        {
            uint processId;
            GetWindowThreadProcessId(GetForegroundWindow(), out processId);
            // A zero id means there is no foreground window or the lookup failed; the previous
            // foreground name is kept.
            if(processId == 0)
            {
                return;
            }
            Process process = null;
            try
            {
                process = Process.GetProcessById((Int32)processId);
                // Process.ProcessName has no extension, so .exe is added to compare with row
                // names.
                String ProcessFileName = process.ProcessName + ".exe";

                var app = AppDomain.CurrentDomain;
                // When this application's own window is in front, CurrentProcess is updated but
                // isModeChange is not set, so no reassignment follows.
                if (String.Compare(ProcessFileName, app.FriendlyName, true) == 0)
                {
                    CurrentProcess = ProcessFileName;
                    return;
                }

                // Case-sensitive check for the host process of packaged app windows. When the
                // window title names the browser, the host is replaced by the content-process name
                // the code uses for that browser.
                if (String.Compare(ProcessFileName, "ApplicationFrameHost.exe") == 0)
                {
                    var processName = process.MainModule.FileName;

                    if (process.MainWindowTitle.Contains("Microsoft Edge"))
                    {
                        ProcessFileName = "MicrosoftEdgeCP.exe";
                    } 
                }

                // The category is looked up only when the name changes, so staying in the same
                // application does not trigger another reassignment.
                if (String.Compare(ProcessFileName, CurrentProcess, true) != 0)
                {
                    CurrentProcess = ProcessFileName;
                    currentMode = systemInfo.CheckModeType(ProcessFileName, false);
                    isModeChange = true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Disposes the Process handle whether the lookup succeeded, returned early or
                // threw.
                process?.Dispose();
            }
        }
        #endregion
    }
}
