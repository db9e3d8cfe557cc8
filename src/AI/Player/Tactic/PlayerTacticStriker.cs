/*
 * Striker positioning, placed relative to the ball and its facing in both phases, with results
 * clamped to the field.
 */
using UnityEngine;

namespace AI.Player.Tactic
{
    public class PlayerTacticStriker : PlayerTactic
    {
        /// <summary>
        /// Goes 6 units toward the ball's front-left diagonal; normalization keeps the diagonal at
        /// 6 units.
        /// </summary>
        public override Vector3 ComputeBestAttackPosition(PlayerAI player)
        {
            Bounds fieldBounds = GameManager.Instance.Field.bounds;

            Vector3 destination = AIUtilities.GetPositionAroundObject(GameManager.Instance.Ball.transform,
                Range.Mid, Direction.LeftForward);

            return AIUtilities.ClampPointWithinBounds(destination, fieldBounds);
        }

        /// <summary>
        /// Stands 3 units (Range.Short) in front of the ball relative to the ball's facing.
        /// </summary>
        public override Vector3 ComputeBestDefensePosition(PlayerAI player)
        {
            Bounds fieldBounds = GameManager.Instance.Field.bounds;

            Vector3 destination = AIUtilities.GetPositionAroundObject(GameManager.Instance.Ball.transform,
                Range.Short, Direction.Forward);

            return AIUtilities.ClampPointWithinBounds(destination, fieldBounds);
        }
    }
}
