namespace AI
{
    /// <summary>
    /// Declared from far to near, so RangeUtilities.GetRangeBetween names the largest range under a
    /// distance.
    /// </summary>
    public enum Range
    {
        Long,
        Mid,
        Short,
        Close,
        Contact
    }
}
