namespace AI
{
    public enum Lane
    {
        Bot,
        Middle,
        Top
    }
}
