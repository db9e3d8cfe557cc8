namespace Team
{
    /// <summary>
    /// The order matters: the menu casts a faction to int to index the faction lists.
    /// </summary>
    public enum TeamFaction
    {
        Deads,
        Goblins,
        Knights,
        Vikings
    }
}
