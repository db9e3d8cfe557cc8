namespace AI.Player
{
    public enum PlayerRole
    {
        Fielder,
        Striker,
        Winger
    }
}
