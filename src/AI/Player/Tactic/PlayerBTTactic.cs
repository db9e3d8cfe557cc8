/*
 * Data-driven positioning rule: a referential transform, a Range, and one of three placement modes
 * whose extra parameter comes from direction, side or lane. Every mode's result is clamped to
 * GameManager's field bounds.
 */
using UnityEngine;

namespace AI.Player.Tactic
{
    public class PlayerBTTactic
    {
        public PlayerRole role;
        public Transform referential;
        public Range range;
        public Direction direction; // Only used when there's no position constraint
        public PositioningConstraint positioningConstraint;
        public Side side; // Only used when positioningConstraint is StickToSide
        public Lane lane; // Only used when positioningConstraint is StickToLane

        /// <summary>
        /// Dispatches on positioningConstraint and ignores the fields of the other modes. Unknown
        /// values use the no-constraint path.
        /// </summary>
        public Vector3 Destination
        {
            get
            {
                switch(positioningConstraint)
                {
                    case PositioningConstraint.StickToLane:
                        return ComputeDestinationWithStickToLane();
                    case PositioningConstraint.StickToSide:
                        return ComputeDestinationWithStickToSide();
                    case PositioningConstraint.None:
                    default:
                        return ComputeDestinationWithNoConstraint();
                }
            }
        }

        /// <summary>
        /// Lane fixes x, z is referential's z plus the range, and the result is then clamped to the
        /// field.
        /// </summary>
        public Vector3 ComputeDestinationWithStickToLane()
        {
            return AIUtilities.ClampPointWithinBounds(AIUtilities.GetPositionAroundObjectInFieldLane(
                    referential, range, lane, GameManager.Instance.Field.bounds
                ), GameManager.Instance.Field.bounds);
        }

        /// <summary>
        /// Side fixes z, x is referential's x plus the range, and the result is then clamped.
        /// </summary>
        public Vector3 ComputeDestinationWithStickToSide()
        {
            return AIUtilities.ClampPointWithinBounds(AIUtilities.GetPositionAroundObjectOnFieldSide(
                referential, range, side, GameManager.Instance.Field.bounds
            ), GameManager.Instance.Field.bounds);
        }

        /// <summary>
        /// Offsets relative to referential's facing; referential must be set or the call throws.
        /// </summary>
        public Vector3 ComputeDestinationWithNoConstraint()
        {
            return AIUtilities.ClampPointWithinBounds(AIUtilities.GetPositionAroundObject(
                    referential, range, direction
                ), GameManager.Instance.Field.bounds);
        }
    }
}
