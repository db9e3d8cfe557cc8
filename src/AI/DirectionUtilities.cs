using UnityEngine;

namespace AI
{
    /// <summary>
    /// Directions are relative to a transform's facing, not to world axes.
    /// </summary>
    public static class DirectionUtilities
    {

        /// <summary>
        /// Each direction maps to its mirror through the centre. Any value not listed falls back to
        /// Backward.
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
        /// The left and right vectors are built from the forward vector and world up, so they stay
        /// level even if obj is pitched. Diagonals add two unit vectors, which gives a length of
        /// about 1.41, so callers normalize the result. A direction not listed returns
        /// Vector3.zero.
        /// </summary>
        public static Vector3 GetRelativeDirectionVectorToOtherObject(Direction direction, Transform obj)
        {
            Vector3 deltaPos = obj.forward;
            Vector3 destination = Vector3.zero;

            Vector3 objLeftPosition = -Vector3.Cross(Vector3.up, deltaPos);
            Vector3 objRightPosition = Vector3.Cross(Vector3.up, deltaPos);

            switch (direction)
            {
                case Direction.Left:
                    destination = objLeftPosition;
                    break;
                case Direction.Right:
                    destination = objRightPosition;
                    break;
                case Direction.Forward:
                    destination = deltaPos;
                    break;
                case Direction.Backward:
                    destination = -deltaPos;
                    break;
                case Direction.LeftForward:
                    destination = objLeftPosition + deltaPos;
                    break;
                case Direction.RightForward:
                    destination = objRightPosition + deltaPos;
                    break;
                case Direction.LeftBackward:
                    destination = objLeftPosition - deltaPos;
                    break;
                case Direction.RightBackward:
                    destination = objRightPosition - deltaPos;
                    break;
            }

            return destination;
        }
    }
}
