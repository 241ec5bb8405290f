using System;

namespace Dragon
{
    /// <summary>
    /// A priority the user chose for a process in one mode.
    /// </summary>
    public struct ProcessInfo
    {
        public ModeType modeType;
        public String ProcessName;
        public Priority priority;
        public UInt64 psrRule;
    }
}
