namespace AI
{
    public enum Side
    {
        Left,
        Center,
        Right
    }
}
