namespace PowerUp
{
    public enum PowerUpType
    {
        Empty,
        Speed,
        Strength,
        Bomb
    }
}
