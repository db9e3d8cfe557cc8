namespace AI
{
    public enum PositioningConstraint
    {
        None,
        StickToLane,
        StickToSide
    }
}
