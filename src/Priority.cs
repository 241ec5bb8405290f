namespace Dragon
{
    /// <summary>
    /// The driver's six priority indexes, as CFPriSetting.ENUMPRIORITY numbers them: 1 is the
    /// highest and 0 the lowest.
    /// </summary>
    public enum Priority
    {
        LOWEST = 0,
        HIGH = 1,
        MID = 2,
        LOW = 3,
        RT_LOWEST = 4,
        NOBLOCK = 5
    }
}
