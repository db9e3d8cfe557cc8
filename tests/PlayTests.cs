using AI.Player;
using UnityEngine;
using Xunit;

public class PlayTests : GameFixture
{
    private static void Near(Vector3 expected, Vector3 actual, float tolerance)
    {
        Assert.InRange(Vector3.Distance(expected, actual), 0f, tolerance);
    }

    private static float Speed => Ball.GetComponent<Rigidbody>().velocity.magnitude;

    [Fact]
    public void StickMovesSelectedPlayerWithCircleUnderIt()
    {
        StartMatch();
        Player player = LeftTeam.SelectedPlayer;
        Vector3 start = player.transform.position;
        float time = Time.time;

        // Stick x goes to -z, y to +x.
        Do("1 stick -1 0.5");
        Wait(0.5);
        Vector3 expected = start + new Vector3(0.5f, 0, 1).normalized * 6 * (Time.time - time);
        Do("1 stick 0 0");

        Near(expected, player.transform.position, 0.1f);
        LineRenderer circle = LeftTeam.GetComponentInChildren<LineRenderer>();
        Assert.Equal("Circle Indicator", circle.name);
        Assert.Same(player.transform, circle.transform.parent);
        Near(player.transform.position, circle.transform.position, 0.1f);
    }

    [Fact]
    public void PlayerTouchingLooseBallHoldsItAndIsSelected()
    {
        StartMatch();
        Player fielder = LeftTeam.TeamMembers[0];
        Assert.False(fielder.IsSelected);

        GiveBall(fielder);

        Assert.True(Ball.onPlayer);
        Assert.True(fielder.HasTheBall);
        Assert.Same(fielder, LeftTeam.SelectedPlayer);
    }

    [Fact]
    public void HeldShootTintsBallRedAndSetsItsSpeed()
    {
        StartMatch();
        Player player = LeftTeam.SelectedPlayer;
        GiveBall(player);
        Do("1 stick -1 0");
        Do("1 stick 0 0");

        // Started without Do, which would run through the whole hold, so the ball is seen while held.
        Program.Execute("1 hold Shoot 1");
        Wait(0.8);
        Color color = Ball.GetComponent<MeshRenderer>().material.color;
        Assert.Equal(1f, color.r);
        Assert.InRange(color.g, 0f, 0.4f);

        // 30 x 1 s held, along the player's facing (+z).
        Wait(0.35);
        Assert.InRange(Speed, 27f, 31f);
        Assert.InRange(Ball.GetComponent<Rigidbody>().velocity.normalized.z, 0.99f, 1f);

        // A tap is clamped up to 15.
        Wait(0.1);
        GiveBall(player);
        Do("1 Shoot");
        Wait(0.1);
        Assert.InRange(Speed, 14f, 15.01f);
    }

    [Fact]
    public void PassGoesToTeammateInFacingAndPasserFacesIt()
    {
        StartMatch();
        Player passer = LeftTeam.SelectedPlayer;
        passer.transform.position = new Vector3(8, 0, -8);
        GiveBall(passer);
        Do("1 stick 0 -1");
        Do("1 stick 0 0");

        // Facing -x; the winger is straight ahead, so not along the passer's offset from the origin.
        Player winger = LeftTeam.TeamMembers[2];
        winger.transform.position = passer.transform.position + new Vector3(-6, 0, 0);
        Do("1 Pass");

        Assert.True(winger.IsSelected);
        Vector3 toWinger = winger.transform.position - passer.transform.position;
        Assert.InRange(Vector3.Angle(toWinger, passer.transform.forward), 0f, 3f);
        Assert.Equal(0f, passer.transform.forward.y, 3);
        Wait(0.1);
        Assert.InRange(Speed, 19f, 20.01f);
        Wait(0.4);
        Assert.Same(winger.gameObject, Ball.player);
    }

    [Fact]
    public void SlideTackleTakesBallAndStunsCarrierAfterCooldown()
    {
        StartMatch();
        Player carrier = LeftTeam.SelectedPlayer;
        Player tackler = RightTeam.SelectedPlayer;
        GiveBall(carrier);

        // A nag tackle out of reach starts the shared cooldown: a slide right away does nothing.
        Do("2 Nag Tackle");
        tackler.transform.position = carrier.transform.position + new Vector3(2, 0, 0);
        Do("2 Slide Tackle");
        Assert.False(tackler.isTackling);
        Assert.Same(carrier.gameObject, Ball.player);

        Wait(1.1);
        tackler.transform.position = carrier.transform.position + new Vector3(2, 0, 0);
        Do("2 Slide Tackle");
        Wait(0.3);
        Assert.Same(tackler.gameObject, Ball.player);
        Assert.True(tackler.HasTheBall);
        Assert.False(carrier.HasTheBall);
        Assert.True(carrier.isStunned);

        Wait(2.3);
        Assert.True(carrier.isStunned);
        Wait(0.8);
        Assert.False(carrier.isStunned);
    }

    [Fact]
    public void NagTackleKnocksBallLooseAndPushesCarrier()
    {
        StartMatch();
        Player carrier = LeftTeam.SelectedPlayer;
        Player tackler = RightTeam.SelectedPlayer;
        GiveBall(carrier);
        Vector3 start = carrier.transform.position;

        // The tackler comes from -x, facing +x, and stops short of the ball in front of the carrier.
        tackler.transform.position = start + new Vector3(-4.4f, 0, 0);
        Do("2 stick 0 1");
        Do("2 stick 0 0", "2 Nag Tackle");
        Wait(1.8);

        Assert.Null(Ball.player);
        Assert.False(Ball.onPlayer);
        Assert.False(carrier.HasTheBall);
        Assert.True(carrier.isStunned);
        // Pushed along the nag direction at the tackler's speed 6 for 0.7 s.
        Near(start + new Vector3(4.2f, 0, 0), carrier.transform.position, 0.4f);
    }

    [Fact]
    public void ChangePlayerSelectsTeammateNearestBall()
    {
        StartMatch();
        Ball.transform.position = new Vector3(-10, 0.25f, -16);

        Do("1 Change Player");

        Assert.Same(LeftTeam.TeamMembers[2], LeftTeam.SelectedPlayer);
    }

    [Fact]
    public void TeamAIRunsToAttackOrDefencePositions()
    {
        StartMatch();
        GiveBall(LeftTeam.SelectedPlayer);
        Wait(2.2);

        PlayerAI attacker = LeftTeam.TeamMembers[0].GetComponent<PlayerAI>();
        PlayerAI defender = RightTeam.TeamMembers[2].GetComponent<PlayerAI>();
        Near(attacker.AttackDestination, attacker.transform.position, 0.3f);
        Near(defender.DefenseDestination, defender.transform.position, 0.3f);
        Assert.InRange(Vector3.Distance(attacker.AttackDestination, attacker.DefenseDestination), 3f, 100f);

        // A fielder farther than Mid from the ball defends 1 along x from it, on its barrels' side.
        PlayerAI fielder = RightTeam.TeamMembers[0].GetComponent<PlayerAI>();
        fielder.transform.position = Ball.transform.position + new Vector3(0, 0, 20);
        Near(new Vector3(Ball.transform.position.x + 1, 0, 20), fielder.DefenseDestination, 0.01f);
    }
}
