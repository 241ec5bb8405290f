namespace Dragon
{
    /// <summary>
    /// The adapter change status the driver reports.
    /// </summary>
    public enum eAdapterChangeEnum
    {
        Norn_Change = 0,
        Change_Device = 1
    }
}
