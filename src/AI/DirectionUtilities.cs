/*
 * Maps the eight-value Direction enum to opposites and to world vectors built from a transform's
 * facing. AIUtilities.GetPositionAroundObject consumes the vector and normalizes it, so the
 * lengths returned here do not matter there.
 */
using UnityEngine;

namespace AI
{
    public static class DirectionUtilities
    {

        /// <summary>
        /// Each direction maps to its point-mirrored counterpart, so diagonals flip both
        /// components. Any value not listed falls back to Backward.
        /// </summary>
        public static Direction GetOppositeRelativeDirection(Direction direction)
        {
            switch (direction)
            {
                case Direction.Left:
                    return Direction.Right;
                case Direction.Right:
                    return Direction.Left;
                case Direction.Forward:
                    return Direction.Backward;
                case Direction.Backward:
                    return Direction.Forward;
                case Direction.LeftForward:
                    return Direction.RightBackward;
                case Direction.RightForward:
                    return Direction.LeftBackward;
                case Direction.LeftBackward:
                    return Direction.RightForward;
                case Direction.RightBackward:
                    return Direction.LeftForward;
                default:
                    return Direction.Backward;
            }
        }

        /// <summary>
        /// Straight directions come out at unit length when obj.forward is horizontal, and
        /// diagonals at about √2. A value not covered by a case returns Vector3.zero.
        /// </summary>
        public static Vector3 GetRelativeDirectionVectorToOtherObject(Direction direction, Transform obj)
        {
            Vector3 objForward = obj.forward;
            Vector3 destination = Vector3.zero;

            // With up=(0,1,0) and forward=(0,0,1), Cross(up, forward) is (1,0,0), which is the
            // right side; negating it gives the left. Both are horizontal, and they shrink when
            // forward tilts toward vertical.
            Vector3 objLeft = -Vector3.Cross(Vector3.up, objForward);
            Vector3 objRight = Vector3.Cross(Vector3.up, objForward);

            switch (direction)
            {
                case Direction.Left:
                    destination = objLeft;
                    break;
                case Direction.Right:
                    destination = objRight;
                    break;
                case Direction.Forward:
                    destination = objForward;
                    break;
                case Direction.Backward:
                    destination = -objForward;
                    break;
                case Direction.LeftForward:
                    destination = objLeft + objForward;
                    break;
                case Direction.RightForward:
                    destination = objRight + objForward;
                    break;
                case Direction.LeftBackward:
                    destination = objLeft - objForward;
                    break;
                case Direction.RightBackward:
                    destination = objRight - objForward;
                    break;
            }

            return destination;
        }
    }
}
