/*
 * Holds the application's user settings in static fields, pushes most changes straight into the
 * native RtBWCtrl.dll, and saves and loads them as a key = value text file. The setters of
 * UserSelectGroup, IsWebsiteRecognized, IsRxHighPriority, IsAutoApSwitch and IsAutoDetect store
 * the value and then call their native export, so each assignment reaches the native side,
 * including the ones made while loading. BasicSettingStore writes the current values to
 * Constants.InfoDat and BasicSettingParsing reads them back through the same properties, so the
 * two must agree on key names and value formats. DBS state is never cached: IsDBSSupported and
 * IsDBSEnable ask the native library on each read, and EnDBS combines them.
 */
using System;
using System.Runtime.InteropServices;
using System.Deployment.Application;
using System.Reflection;
using System.IO;

namespace Dragon
{
    /// <summary>
    /// For Basic Setting struct
    /// </summary>
    public static class BasicSetting
    {
        /// <summary>
        /// Default database version string; BasicSettingParsing replaces it when the settings file
        /// holds a DBVersion line, and BasicSettingStore writes it back unchanged.
        /// </summary>
        private static string databaseVersion = "2015031000";
        private static bool isIconDisplay = false;
        private static bool isMinimized = false;
        /// <summary>
        /// These initial values are set on the fields directly, so none of the native calls made by
        /// the matching property setters happen for them; the native side only hears about a
        /// setting once its property is assigned.
        /// </summary>
        private static ModeType userSelectGroup = ModeType.USR_SEL_AUTO;
        private static Sorting sortingType = Sorting.Name;
        private static bool isWebsiteRecognized = false; // RvHO + DT_WebIP(CMAPI)
        private static bool isRxHighPriority = false; // RxHO + DT_SmallPkt(CMAPI)
        private static bool isAutoApSwitch = false; // auto ap switching on/off
        private static bool isAutoDetect = false;// auto detect Testcase make videocall failed on/off

        /// <summary>
        /// Each import is resolved on its first call, so a missing DLL or export shows up as an
        /// exception at the first property set or DBS query that uses it, not at startup.
        /// </summary>
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DllenWebRecognized(Boolean _blEnabled);

        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DllenRxHighPriority(Boolean _blEnabled);

        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void EnableAutoApSwitch(Boolean _blEnabled);

        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void EnableAutoDetect(Boolean _blEnabled);

        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetMode(UInt32 nMode);

        /// <summary>
        /// Takes no argument, so EnDBS only decides whether to call it; the requested on or off
        /// state is never passed to the native side.
        /// </summary>
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U4)]
        public static extern UInt32 RtAPI_SetDualStaConnectivity();

        /// <summary>
        /// U1 marshals the native return as a single byte, nonzero meaning true, instead of the
        /// default four-byte Win32 BOOL.
        /// </summary>
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool RtAPI_isDBSSupported();

        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool RtAPI_isDBSConnected();


        public static string ProductVersion
        {
            get
            {
                // When the process was not started through a ClickOnce deployment, the executing
                // assembly's version is reported; otherwise the deployment's version is used,
                // which can differ from it.
                if (!ApplicationDeployment.IsNetworkDeployed)
                {
                    AssemblyName appname = Assembly.GetExecutingAssembly().GetName();
                    return appname.Version.ToString();
                }
                return ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString();
            }
        }

        public static string DBVersion
        {
            get { return databaseVersion; }
            set { databaseVersion = value; }
        }

        public static bool IsIconDisplay
        {
            get { return isIconDisplay; }
            set { isIconDisplay = value; }
        }

        public static bool IsMinimized
        {
            get { return isMinimized; }
            set { isMinimized = value; }
        }

        public static ModeType UserSelectGroup
        {
            get { return userSelectGroup; }
            // Every assignment calls SetMode, even when the value is unchanged. Convert.ToUInt32
            // passes the enum's underlying number, so a negative value throws OverflowException
            // after the field has already been updated.
            set
            {
                userSelectGroup = value;
                SetMode(Convert.ToUInt32(userSelectGroup));
            }
        }

        public static Sorting SortingType
        {
            get { return sortingType; }
            set { sortingType = value; }
        }

        public static bool IsWebsiteRecognized
        {
            get { return isWebsiteRecognized; }
            // The field is updated before the native call, so if that call throws, the getter
            // still reports the new value.
            set
            {
                isWebsiteRecognized = value;
                DllenWebRecognized(isWebsiteRecognized);
            }
        }

        public static bool IsRxHighPriority
        {
            get { return isRxHighPriority; }
            set
            {
                isRxHighPriority = value;
                DllenRxHighPriority(isRxHighPriority);
            }
        }

        public static bool IsAutoApSwitch
        {
            get { return isAutoApSwitch; }
            set
            {
                isAutoApSwitch = value;
                EnableAutoApSwitch(isAutoApSwitch);
            }
        }

        public static bool IsAutoDetect
        {
            get { return isAutoDetect; }
            set
            {
                isAutoDetect = value;
                EnableAutoDetect(isAutoDetect);
            }
        }

        public static bool IsDBSEnable
        {
            // Queried from the native library on every access with nothing cached, so two reads
            // can differ if the connection changes between them.
            get { return RtAPI_isDBSConnected(); }
        }

        /// <summary>
        /// EN/DIS DBS operation function
        /// <para>Notice: Use the property "IsDBSSupported" to determine whether NIC supports DBS or not</para>
        /// </summary>
        /// <param name="isEnable">true: Enable DBS, false: Disable DBS</param>
        public static UInt32 EnDBS(bool isEnable)
        {
            // This same value is returned, with no native call, when IsDBSSupported reports that
            // DBS is not supported.
            UInt32 nRet = 0xE0000000;
            if (IsDBSSupported)
            {
                // The native call is made only when the connected state differs from isEnable, and
                // its result is returned; a request matching the current state makes no native
                // call and returns 0xE0000000.
                if (IsDBSEnable != isEnable)
                {
                    nRet = RtAPI_SetDualStaConnectivity();
                }
            }
            return nRet;
        }

        /// <summary>
        /// NIC DBS support status
        /// </summary>
        public static bool IsDBSSupported
        {
            get { return RtAPI_isDBSSupported(); }
        }

        /// <summary>
        /// Replaces the settings file completely. An existing file is deleted first; if that throws
        /// IOException the message is logged and the method returns without writing anything.
        /// Exception types other than IOException from the delete are not caught here and leave the
        /// method.
        /// </summary>
        public static void BasicSettingStore()
        {
            // Constants.InfoDat is a bare file name, so Exists, Delete, CreateText and the reader
            // in BasicSettingParsing all resolve it against the process's current directory.
            if (System.IO.File.Exists(Constants.InfoDat))
            {
                try
                {
                    System.IO.File.Delete(Constants.InfoDat);
                }
                catch (System.IO.IOException e)
                {
                    Console.WriteLine(e.Message);
                    return;
                }
            }
            try
            {
                using (System.IO.StreamWriter sw = System.IO.File.CreateText(Constants.InfoDat))
                {
                    sw.WriteLine(Constants.DatabaseVersion + " = " + DBVersion);
                    if (IsIconDisplay)
                    {
                        sw.WriteLine(Constants.IsIconDisplay + " = " + Constants.StringTRUE);
                    }
                    else
                    {
                        sw.WriteLine(Constants.IsIconDisplay + " = " + Constants.StringFALSE);
                    }
                    if (IsMinimized)
                    {
                        sw.WriteLine(Constants.IsMinimized + " = " + Constants.StringTRUE);
                    }
                    else
                    {
                        sw.WriteLine(Constants.IsMinimized + " = " + Constants.StringFALSE);
                    }
                    // Written in hexadecimal to match the base-16 parse on reading: an underlying
                    // value of 26 is written as 1A and read back by Convert.ToUInt16("1A", 16) as
                    // 26. SortingType on the next line is plain decimal and is read back without a
                    // base.
                    sw.WriteLine(Constants.UserSelectMode + " = " + Convert.ToInt16(UserSelectGroup).ToString("X"));
                    sw.WriteLine(Constants.SortingType + " = " + Convert.ToInt16(SortingType).ToString());
                    if (IsWebsiteRecognized)
                    {
                        sw.WriteLine(Constants.IsWebsiteRecognized + " = " + Constants.StringTRUE);
                    }
                    else
                    {
                        sw.WriteLine(Constants.IsWebsiteRecognized + " = " + Constants.StringFALSE);
                    }
                    if (IsRxHighPriority)
                    {
                        sw.WriteLine(Constants.IsRxHighPriority + " = " + Constants.StringTRUE);
                    }
                    else
                    {
                        sw.WriteLine(Constants.IsRxHighPriority + " = " + Constants.StringFALSE);
                    }
                    if (IsAutoApSwitch)
                    {
                        sw.WriteLine(Constants.IsAutoApSwitch + " = " + Constants.StringTRUE);
                    }
                    else
                    {
                        sw.WriteLine(Constants.IsAutoApSwitch + " = " + Constants.StringFALSE);
                    }
                    if (IsAutoDetect)
                    {
                        sw.WriteLine(Constants.IsAutoDetect + " = " + Constants.StringTRUE);
                    }
                    else
                    {
                        sw.WriteLine(Constants.IsAutoDetect + " = " + Constants.StringFALSE);
                    }
                    sw.Close();
                }
            }
            catch (Exception e)
            {
                // A failure while creating or writing is only logged; lines already written stay
                // in the file, so a later parse finds only some keys and the rest keep their
                // current values.
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Reads the settings file line by line and applies each recognised key through its
        /// property, so the native-backed settings are sent to RtBWCtrl.dll as they load. Unknown
        /// keys are ignored, a repeated key keeps its last value, and keys may be missing. Any
        /// exception ends parsing at that point, for example a missing file, a line naming a key
        /// but lacking =, or a DLL that cannot be loaded. Settings applied earlier stay, and the
        /// rest keep their current values.
        /// </summary>
        public static void BasicSettingParsing()
        {
            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(Constants.InfoDat))
                {
                    String line;

                    while ((line = sr.ReadLine()) != null)
                    {
                        // All spaces are removed before splitting, but tabs are not. A value
                        // containing another = is cut at it, because only index 1 is read.
                        line = line.Replace(" ", "");
                        String[] splitLine = line.Split('=');
                        // Keys match regardless of case, so isicondisplay=true is accepted.
                        if (String.Compare(splitLine[0], Constants.DatabaseVersion, true) == 0)
                        {
                            DBVersion = splitLine[1];
                        }
                        if (String.Compare(splitLine[0], Constants.IsIconDisplay, true) == 0)
                        {
                            // Any value other than TRUE in any letter case turns the flag off,
                            // including an empty value.
                            if (String.Compare(splitLine[1], Constants.StringTRUE, true) == 0)
                            {
                                IsIconDisplay = true;
                            }
                            else
                            {
                                IsIconDisplay = false;
                            }
                        }
                        if (String.Compare(splitLine[0], Constants.IsMinimized, true) == 0)
                        {
                            if (String.Compare(splitLine[1], Constants.StringTRUE, true) == 0)
                            {
                                IsMinimized = true;
                            }
                            else
                            {
                                IsMinimized = false;
                            }
                        }
                        if (String.Compare(splitLine[0], Constants.UserSelectMode, true) == 0)
                        {
                            // A value that is not valid hexadecimal throws FormatException, which
                            // stops parsing at this line.
                            UserSelectGroup = (ModeType)Convert.ToUInt16(splitLine[1], 16);
                        }
                        if (String.Compare(splitLine[0], Constants.SortingType, true) == 0)
                        {
                            SortingType = (Sorting)Convert.ToUInt16(splitLine[1]);
                        }
                        if (String.Compare(splitLine[0], Constants.IsWebsiteRecognized, true) == 0)
                        {
                            if (String.Compare(splitLine[1], Constants.StringTRUE, true) == 0)
                            {
                                IsWebsiteRecognized = true;
                            }
                            else
                            {
                                IsWebsiteRecognized = false;
                            }
                        }
                        if (String.Compare(splitLine[0], Constants.IsRxHighPriority, true) == 0)
                        {
                            if (String.Compare(splitLine[1], Constants.StringTRUE, true) == 0)
                            {
                                IsRxHighPriority = true;
                            }
                            else
                            {
                                IsRxHighPriority = false;
                            }
                        }
                        if (String.Compare(splitLine[0], Constants.IsAutoApSwitch, true) == 0)
                        {
                            if (String.Compare(splitLine[1], Constants.StringTRUE, true) == 0)
                            {
                                IsAutoApSwitch = true;
                            }
                            else
                            {
                                IsAutoApSwitch = false;
                            }
                        }
                        if (String.Compare(splitLine[0], Constants.IsAutoDetect, true) == 0)
                        {
                            if (String.Compare(splitLine[1], Constants.StringTRUE, true) == 0)
                            {
                                IsAutoDetect = true;
                            }
                            else
                            {
                                IsAutoDetect = false;
                            }
                        }
                    }
                    sr.Close();
                }
            }
            catch (Exception) { } // use default settings
        }
    }
}
