/*
 * Exercises power-ups through the pads: WalkOver puts a power-up's prefab ahead of the left team's
 * selected player and runs that player over it, Run measures the player's way while the stick
 * pushes toward -z, and each test then presses "Use Item" and checks the effect and its timing.
 * Every test first calls StartMatch, so the scene is in play before anything is placed.
 */
using System.Linq;
using PowerUp;
using UnityEngine;
using Xunit;

public class PowerUpTests : GameFixture
{
    private static Player Selected => LeftTeam.SelectedPlayer;

    /// <summary>
    /// A taken power-up shows as an icon parented to its player, so only unparented ones count as
    /// on the field.
    /// </summary>
    private static PowerupBehavior[] OnField =>
        UnityEngine.Object.FindObjectsOfType<PowerupBehavior>().Where(p => p.transform.parent == null).ToArray();

    /// <summary>
    /// Puts a power-up of that type 1.5 ahead (+z) of the selected player, who runs over it.
    /// </summary>
    private static GameObject WalkOver(PowerUpType type)
    {
        // The prefab list is indexed by the type's value minus one; the power-up sits 0.5 up and
        // 1.5 along +z, and a stick x of -1 runs the player toward +z over it for 0.3 s.
        GameObject powerUp = UnityEngine.Object.Instantiate(GameManager.Instance.PowerUps[(int) type - 1],
            Selected.transform.position + new Vector3(0, 0.5f, 1.5f), Quaternion.identity);
        Do("1 stick -1 0");
        Wait(0.3);
        Do("1 stick 0 0");
        // If the player took it, the object is destroyed by now and Unity's overloaded == reports
        // it as null.
        return powerUp;
    }

    /// <summary>
    /// The selected player's way over that time with the stick pushed toward -z.
    /// </summary>
    private static Vector3 Run(double seconds)
    {
        Vector3 start = Selected.transform.position;
        // A stick x of 1 runs toward -z, the way Vector3.back points.
        Do("1 stick 1 0");
        Wait(seconds);
        Do("1 stick 0 0");
        return Selected.transform.position - start;
    }

    [Fact]
    public void AnEmptySlotTakesThePowerUpWalkedOver()
    {
        StartMatch();
        GameManager.Instance.SpawnPowerUp();
        PowerupBehavior spawned = Assert.Single(OnField);
        Vector3 spot = spawned.transform.position;
        // Spawn spots lie at x ±8, height 0.5 and z ±10, four in all.
        Assert.Equal((8f, 0.5f, 10f), (Mathf.Abs(spot.x), spot.y, Mathf.Abs(spot.z)));

        Selected.transform.position = spot + new Vector3(0, -0.5f, -1.5f);
        Do("1 stick -1 0");
        Wait(0.3);
        Do("1 stick 0 0");
        PowerUpType type = spawned.type;
        // Unity's == is true for a destroyed object, so this checks the pickup left the field.
        Assert.True(spawned == null);
        Assert.Equal(type, Selected.CurrentPowerUp);
        PowerupBehavior icon = Assert.Single(UnityEngine.Object.FindObjectsOfType<PowerupBehavior>(), p => p.transform.parent == Selected.transform);
        Assert.Equal(type, icon.type);
        Assert.Equal(2.5f, icon.transform.position.y - Selected.transform.position.y, 0.01f);

        // A full slot takes nothing: the other power-up stays on the field.
        GameObject other = WalkOver(type == PowerUpType.Speed ? PowerUpType.Bomb : PowerUpType.Speed);
        Assert.True(other != null);
        Assert.Equal(type, Selected.CurrentPowerUp);

        // The spot is free again: the three unused and it take the next four spawns, then none.
        for (int i = 0; i < 5; i++)
            GameManager.Instance.SpawnPowerUp();
        // The other power-up is still out, so five spawns leave 1 + 4 = 5 on the field: the fifth
        // finds no free spot.
        Assert.Equal(5, OnField.Length);
        // Vector3 == compares within a small tolerance, so the respawn need not match spot
        // exactly.
        Assert.Contains(OnField, p => p.transform.position == spot);
    }

    [Fact]
    public void SpeedDoublesSpeedForTwoSecondsThenMakesDrunk()
    {
        StartMatch();
        WalkOver(PowerUpType.Speed);
        Assert.Equal(PowerUpType.Speed, Selected.CurrentPowerUp);
        float sober = Run(0.5).magnitude;

        Do("1 Use Item");
        Wait(0.3);
        Assert.InRange(Run(0.5).magnitude / sober, 1.85f, 2.15f);
        Assert.False(Selected.DrunkBehaviour.IsDrunk);

        // About 2.3 s have passed since Use Item (0.3 + 0.5 + 1.5 plus the frames each Do runs),
        // past the two-second boost.
        Wait(1.5);
        Assert.Equal(PowerUpType.Empty, Selected.CurrentPowerUp);
        Assert.True(Selected.DrunkBehaviour.IsDrunk);
        Assert.True(Selected.DrunkBehaviour.DrunkennessAmount > 0);
    }

    [Fact]
    public void StrengthSetsTheBallOnFireForAOneHitShot()
    {
        StartMatch();
        WalkOver(PowerUpType.Strength);
        // Without the ball, the item stays held.
        Do("1 Use Item");
        Assert.False(Ball.isOnFire);
        Assert.Equal(PowerUpType.Strength, Selected.CurrentPowerUp);

        // Beside the right team's barrel at x 8, facing it (+x), past its guard in front of the barrel at x 0.
        Selected.transform.position = new Vector3(3, 0, 28);
        Do("1 stick 0 1");
        Do("1 stick 0 0");
        GiveBall(Selected);
        Do("1 Use Item");
        // 3.8 s after use the fire still holds and the player is not yet drunk; drunkenness comes
        // after the shot, as checked below.
        Wait(3.8);
        Assert.True(Ball.isOnFire);
        Assert.False(Selected.DrunkBehaviour.IsDrunk);

        Do("1 hold Shoot 0.1");
        // Frames are stepped singly so the speed is read just as the ball leaves the player,
        // before it hits anything.
        while (Ball.player != null)
            Program.Frame();
        Assert.InRange(Ball.GetComponent<Rigidbody>().velocity.magnitude, 57f, 60f);
        Wait(0.7);
        Barrel barrel = UnityEngine.Object.FindObjectsOfType<Barrel>().Single(b => b.name == "Right Barrel 2");
        // A disabled box collider means the barrel exploded from this one shot, where plain shots
        // in MatchTests needed several.
        Assert.False(barrel.GetComponent<BoxCollider>().enabled);
        Assert.False(Ball.isOnFire);
        Assert.Equal(PowerUpType.Empty, Selected.CurrentPowerUp);
        Assert.True(Selected.DrunkBehaviour.IsDrunk);

        // A second Strength whose fire runs out unshot still empties the slot.
        WalkOver(PowerUpType.Strength);
        GiveBall(Selected);
        Do("1 Use Item");
        // Unshot, the fire is out by 4.6 s after use, having lasted past 3.8 s above.
        Wait(4.6);
        Assert.False(Ball.isOnFire);
        Assert.Equal(PowerUpType.Empty, Selected.CurrentPowerUp);
    }

    [Fact]
    public void BombBlastGrowsAndStunsThePlayersItReaches()
    {
        StartMatch();
        WalkOver(PowerUpType.Bomb);
        Player dropper = Selected, other = RightTeam.SelectedPlayer;
        other.transform.position = dropper.transform.position + new Vector3(2.5f, 0, 0);
        Do("1 Use Item");
        // The bomb makes its dropper drunk and empties the slot at once, where Speed does so only
        // after its boost.
        Assert.True(dropper.DrunkBehaviour.IsDrunk);
        Assert.Equal(PowerUpType.Empty, dropper.CurrentPowerUp);

        Wait(1.8);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BombExplosionBehavior>());
        Wait(0.35);
        SphereCollider blast = UnityEngine.Object.FindObjectOfType<BombExplosionBehavior>().GetComponent<SphereCollider>();
        float radius = blast.radius;
        // The blast first reaches the dropper but not the player 2.5 away, then grows by more than
        // 1 over 1.2 s and reaches it.
        Assert.True(dropper.isStunned);
        Assert.False(other.isStunned);

        Wait(1.2);
        Assert.True(blast.radius > radius + 1);
        Assert.True(other.isStunned);
    }

    [Fact]
    public void DrunkennessSlowsAndBendsTheWayThenWearsOff()
    {
        StartMatch();
        Vector3 sober = Run(0.5);
        Assert.True(Vector3.Angle(sober, Vector3.back) < 1);

        WalkOver(PowerUpType.Bomb);
        Do("1 Use Item");
        DrunkBehaviour drunk = Selected.DrunkBehaviour;
        float amount = drunk.DrunkennessAmount;
        Vector3 way = Run(0.5);
        // Speed falls to (100 - amount) percent, within 5 points: with amount 30 the ratio must
        // lie between 0.65 and 0.75.
        Assert.InRange(way.magnitude / sober.magnitude, (95 - amount) / 100, (105 - amount) / 100);
        // The heading is the sober one, Vector3.back, turned about y by DrunkennessRand times the
        // amount, in degrees.
        Assert.True(Vector3.Angle(way, Quaternion.Euler(0, drunk.DrunkennessRand * amount, 0) * Vector3.back) < 1);

        Wait(1);
        // After 1 s drunkenness has dropped by at least 1 but is still at least 1.
        Assert.InRange(drunk.DrunkennessAmount, 1, amount - 1);
    }
}
