namespace Team
{
    public enum TeamSide
    {
        Left,
        Right
    }
}
