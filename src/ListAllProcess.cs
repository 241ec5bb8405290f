using System;
using System.Collections.Generic;
using System.IO;

namespace Dragon
{
    /// <summary>
    /// Puts a process file name, such as "game.exe", into its group. The lists are files in the
    /// current directory, read once at construction, one name a line, compared ignoring case.
    /// MainWindow makes that directory the user's data folder and copies the default lists there
    /// first. A missing file is an empty list.
    /// </summary>
    public class ListAllProcess
    {
        private List<String> GameList;
        private List<String> BrowserList;
        private List<String> StreamList;
        private List<String> CommercialList;
        private List<String> BtList;
        private List<String> ExceptList;
        /// <summary>
        /// The user-defined processes, kept in the order they were added.
        /// </summary>
        private List<String> UsrDefList;
        /// <summary>
        /// The user's own group choices: process name to a USR*_TYPE.
        /// </summary>
        private Dictionary<String, ModeType> UsrSelList = new Dictionary<String, ModeType>(StringComparer.OrdinalIgnoreCase);

        public ListAllProcess()
        {
            GameList = ReadList(Constants.GameDat);
            BrowserList = ReadList(Constants.BrowserDat);
            StreamList = ReadList(Constants.StreamDat);
            CommercialList = ReadList(Constants.CommercialDat);
            BtList = ReadList(Constants.BtDat);
            ExceptList = ReadList(Constants.ExceptFileName);
            UsrDefList = ReadList(Constants.UserDefineFileName);

            // Lines of the form "mode,name", the mode a decimal ModeType. A line that does not
            // start with a number is skipped.
            foreach (String line in ReadList(Constants.UserSelectFileName))
            {
                String[] fields = line.Split(new char[] { ',' }, 2);
                Int32 mode;
                if (fields.Length == 2 && Int32.TryParse(fields[0], out mode))
                {
                    UsrSelList[fields[1].Trim()] = (ModeType)mode;
                }
            }
        }

        /// <summary>
        /// The order decides: an empty name is ERR_TYPE; then the user-defined list, skipped when
        /// _isRecheck asks for the group the process has apart from it; then the user's own group
        /// choices; then except.dat, whose names are never classified; then the built-in groups.
        /// Anything else is UNKNOW_TYPE.
        /// </summary>
        public ModeType CheckModeType(String _processName, bool _isRecheck)
        {
            ModeType modeType = ModeType.UNKNOW_TYPE;

            if (String.IsNullOrEmpty(_processName))
            {
                modeType = ModeType.ERR_TYPE;
            }
            else if (!_isRecheck && IsInList(UsrDefList, _processName))
            {
                modeType = ModeType.USERDEF_TYPE;
            }
            else if (UsrSelList.ContainsKey(_processName))
            {
                modeType = UsrSelList[_processName];
            }
            else if (IsInList(ExceptList, _processName))
            {
                modeType = ModeType.UNKNOW_TYPE;
            }
            else if (IsInList(GameList, _processName))
            {
                modeType = ModeType.GAME_TYPE;
            }
            else if (IsInList(BrowserList, _processName))
            {
                modeType = ModeType.BROWSER_TYPE;
            }
            else if (IsInList(StreamList, _processName))
            {
                modeType = ModeType.STREAM_TYPE;
            }
            else if (IsInList(CommercialList, _processName))
            {
                modeType = ModeType.COMMERCIAL_TYPE;
            }
            else if (IsInList(BtList, _processName))
            {
                modeType = ModeType.BT_TYPE;
            }
            return modeType;
        }

        /// <summary>
        /// Takes the group change the user made on a row: ADD records the row's USR*_TYPE under
        /// its name, REMOVE drops the name. The row's status is NOCHANGE afterwards, so a change
        /// is taken once.
        /// </summary>
        public void Add2UsrGameList(ProcessItem processItem)
        {
            switch (processItem.UsrGroupStatus)
            {
                case UsrGameGroupStatus.ADD:
                    UsrSelList[processItem.GetProcessName()] = processItem.GetProcessItemMode();
                    break;
                case UsrGameGroupStatus.REMOVE:
                    UsrSelList.Remove(processItem.GetProcessName());
                    break;
            }
            processItem.UsrGroupStatus = UsrGameGroupStatus.NOCHANGE;
        }

        public int GetUsrDefListCount()
        {
            return UsrDefList.Count;
        }

        public List<String> GetUsrDefList()
        {
            return UsrDefList;
        }

        /// <summary>
        /// Returns false, and changes nothing, when the name is listed already.
        /// </summary>
        public bool AddUsrDefProcess(String _processName)
        {
            bool bRes = false;
            if (!IsInList(UsrDefList, _processName))
            {
                UsrDefList.Add(_processName);
                bRes = true;
            }
            return bRes;
        }

        public void RemoveUsrDefProcess(String _processName)
        {
            UsrDefList.RemoveAll(name => String.Compare(name, _processName, true) == 0);
        }

        /// <summary>
        /// Empties both user lists; the files change at the next save.
        /// </summary>
        public void Reset2Default()
        {
            UsrDefList.Clear();
            UsrSelList.Clear();
        }

        public void Save2UsrDefDataBase()
        {
            WriteList(Constants.UserDefineFileName, UsrDefList);
        }

        public void Save2UsrGameFile()
        {
            List<String> lines = new List<String>();
            foreach (KeyValuePair<String, ModeType> usrSel in UsrSelList)
            {
                lines.Add(String.Format("{0},{1}", (Int32)usrSel.Value, usrSel.Key));
            }
            WriteList(Constants.UserSelectFileName, lines);
        }

        private static bool IsInList(List<String> list, String _processName)
        {
            return list.Exists(name => String.Compare(name, _processName, true) == 0);
        }

        /// <summary>
        /// One name a line, blank lines skipped. A file that cannot be read gives an empty list.
        /// </summary>
        private static List<String> ReadList(String fileName)
        {
            List<String> list = new List<String>();
            try
            {
                foreach (String line in File.ReadAllLines(fileName))
                {
                    if (line.Trim().Length > 0)
                    {
                        list.Add(line.Trim());
                    }
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// Overwrites the file; a failure is only logged, as Save2File does.
        /// </summary>
        private static void WriteList(String fileName, List<String> lines)
        {
            try
            {
                File.WriteAllLines(fileName, lines);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }
    }
}
