namespace AI
{
    public enum Direction
    {
        Left,
        Right,
        Forward,
        Backward,
        LeftForward,
        RightForward,
        LeftBackward,
        RightBackward
    }
}
