namespace GARtTaskTransfer
{
    /// <summary>
    /// Slots of the top five list, the rest summed in OTHERS.
    /// </summary>
    public enum eTop5
    {
        FIRST = 0,
        SECOND,
        THIRD,
        FOURTH,
        FIFTH,
        OTHERS
    }
}
