/*
 * Fielder positioning. When attacking it trails the ball. When defending it either shadows the
 * ball toward a barrel's side or guards the barrel nearest the ball.
 */
using System.Linq;

using UnityEngine;

namespace AI.Player.Tactic
{
    public class PlayerTacticFielder : PlayerTactic
    {

        /// <summary>
        /// Targets a point 6 units (Range.Mid) behind the ball relative to the ball's own facing,
        /// clamped to the field.
        /// </summary>
        public override Vector3 ComputeBestAttackPosition(PlayerAI player)
        {
            Bounds fieldBounds = GameManager.Instance.Field.bounds;

            Vector3 destination = AIUtilities.GetPositionAroundObject(GameManager.Instance.Ball.transform,
                Range.Mid, Direction.Backward);

            return AIUtilities.ClampPointWithinBounds(destination, fieldBounds);
        }

        public override Vector3 ComputeBestDefensePosition(PlayerAI player)
        {
            // Requires player.team to be set and to have at least one barrel.
            Ball ball = GameManager.Instance.Ball;
            Bounds fieldBounds = GameManager.Instance.Field.bounds;
            Barrel targetBarrel = player.team.barrels[0];

            // The comparison uses the Range enum's underlying ordering, as returned by
            // RangeUtilities.GetRangeBetween.
            if (RangeUtilities.GetRangeBetween(player.transform, ball.transform) < Range.Mid)
            {
                // x is the ball's x plus 1 (Range.Close), and z is the target of the side
                // containing barrels[0].
                Vector3 destination = AIUtilities.GetPositionAroundObjectOnFieldSide(ball.transform,
                Range.Close, SideUtilities.GetClosestSide(targetBarrel.transform, fieldBounds), fieldBounds);

                return AIUtilities.ClampPointWithinBounds(destination, fieldBounds);
            }

            // Stands 1 unit in front of whichever barrel is closest to the ball; this branch is
            // not clamped to the field.
            return AIUtilities.GetPositionAroundObject(
                AIUtilities.GetClosestTransform(ball.transform, player.team.barrels.Select(bar => bar.transform).ToArray()),
                Range.Close, Direction.Forward
            );
        }
    }
}
