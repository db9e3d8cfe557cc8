/*
 * Winger positioning. When attacking it spreads to the lane opposite the striker; when defending
 * it guards the barrel nearest the ball at mid distance.
 */
using System.Linq;

using UnityEngine;

namespace AI.Player.Tactic
{
    public class PlayerTacticWinger : PlayerTactic
    {

        /// <summary>
        /// Requires team.Striker to be assigned. For example, a striker in Bot sends the winger to
        /// Top's x at the striker's z plus 6; a Middle striker keeps the winger in Middle.
        /// </summary>
        public override Vector3 ComputeBestAttackPosition(PlayerAI player)
        {
            Transform striker = player.team.Striker.transform;
            Bounds fieldBounds = GameManager.Instance.Field.bounds;

            Vector3 destination = AIUtilities.GetPositionAroundObjectInFieldLane(striker,
                Range.Mid, LaneUtilities.GetOppositeLane(LaneUtilities.GetClosestLane(striker, fieldBounds)), fieldBounds);

            return AIUtilities.ClampPointWithinBounds(destination, fieldBounds);
        }

        /// <summary>
        /// Like the fielder's fallback, but 6 units out and not clamped.
        /// </summary>
        public override Vector3 ComputeBestDefensePosition(PlayerAI player)
        {
            Ball ball = GameManager.Instance.Ball;

            return AIUtilities.GetPositionAroundObject(
                AIUtilities.GetClosestTransform(ball.transform, player.team.barrels.Select(bar => bar.transform).ToArray()),
                Range.Mid, Direction.Forward
            );
        }
    }
}
