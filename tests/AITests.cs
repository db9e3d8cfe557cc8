/*
 * Checks the AI's spatial helpers at fixed points: At makes a bare transform on the ground as a
 * referential, a tactic turns its range, direction and optional lane or side constraint into a
 * destination, and the range, lane and side utilities classify positions against the bounds of the
 * field the fixture's scene builds.
 */
using AI;
using AI.Player.Tactic;
using UnityEngine;
using Xunit;

public class AITests : GameFixture
{
    private static Transform At(float x, float z)
    {
        Transform transform = new GameObject("Referential").transform;
        transform.position = new Vector3(x, 0, z);
        return transform;
    }

    [Fact]
    public void TacticDestinationFollowsItsConstraintWithinTheField()
    {
        PlayerBTTactic tactic = new PlayerBTTactic { referential = At(10, 20), range = Range.Long, direction = Direction.Forward };
        // Facing +z, Forward at Long moves the referential 10 along z, from (10, 20) to (10, 30).
        Assert.Equal(new Vector3(10, 0, 30), tactic.Destination);

        // Left of a +z facing is -x.
        tactic.direction = Direction.Left;
        Assert.Equal(new Vector3(-2, 0, 20), tactic.Destination);

        tactic.positioningConstraint = PositioningConstraint.StickToLane;
        tactic.range = Range.Short;
        tactic.lane = Lane.Bot;
        // StickToLane sets x to -10, the x GetXOfLane gives Bot below, in place of the x that Left
        // gave.
        Assert.Equal(new Vector3(-10, 0, 23), tactic.Destination);

        tactic.positioningConstraint = PositioningConstraint.StickToSide;
        tactic.range = Range.Mid;
        tactic.side = Side.Left;
        // StickToSide sets z to -20, Left's z; the lane still set to Bot no longer holds, since x
        // is 15.
        Assert.Equal(new Vector3(15, 0, -20), tactic.Destination);
    }

    [Fact]
    public void RangeBetweenNamesTheLargestRangeUnderTheDistance()
    {
        Transform origin = At(0, 0);
        Assert.Equal(Range.Long, RangeUtilities.GetRangeBetween(origin, At(0, 20)));
        Assert.Equal(Range.Mid, RangeUtilities.GetRangeBetween(origin, At(0, 8)));
        Assert.Equal(Range.Short, RangeUtilities.GetRangeBetween(origin, At(4, 0)));
        Assert.Equal(Range.Close, RangeUtilities.GetRangeBetween(origin, At(0, 2)));
        Assert.Equal(Range.Contact, RangeUtilities.GetRangeBetween(origin, At(0, 0.7f)));
        // A distance under every threshold, here 0.2, gives Long rather than Contact.
        Assert.Equal(Range.Long, RangeUtilities.GetRangeBetween(origin, At(0, 0.2f)));
    }

    [Fact]
    public void LanesAndSidesSplitTheFieldInThirds()
    {
        Bounds field = GameManager.Instance.Field.bounds;
        // Lane boundaries fall at x = ±5, halfway between the lane lines -10, 0 and 10; sides
        // split z likewise at ±10.
        Assert.Equal(Lane.Bot, LaneUtilities.GetClosestLane(At(-5.1f, 0), field));
        Assert.Equal(Lane.Middle, LaneUtilities.GetClosestLane(At(-4.9f, 0), field));
        Assert.Equal(Lane.Top, LaneUtilities.GetClosestLane(At(5.1f, 0), field));
        Assert.Equal(Side.Left, SideUtilities.GetClosestSide(At(0, -10.1f), field));
        Assert.Equal(Side.Center, SideUtilities.GetClosestSide(At(0, 9.9f), field));
        Assert.Equal(Side.Right, SideUtilities.GetClosestSide(At(0, 10.1f), field));
        Assert.Equal(new[] { -10f, 0f, 10f }, new[] { LaneUtilities.GetXOfLane(Lane.Bot, field), LaneUtilities.GetXOfLane(Lane.Middle, field), LaneUtilities.GetXOfLane(Lane.Top, field) });
        Assert.Equal(new[] { -20f, 0f, 20f }, new[] { SideUtilities.GetZOfSide(Side.Left, field), SideUtilities.GetZOfSide(Side.Center, field), SideUtilities.GetZOfSide(Side.Right, field) });
    }
}
