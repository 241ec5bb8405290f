namespace Dragon
{
    /// <summary>
    /// Stored in info.dat as a decimal number.
    /// </summary>
    public enum Sorting
    {
        None,
        Name,
        Group,
        Priority,
        Block
    }
}
