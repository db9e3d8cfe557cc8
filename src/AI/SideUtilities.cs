/*
 * Splits the field along world z into three sides, mirroring LaneUtilities on the other axis:
 * target z per side, classification of a transform's z, and flipping.
 */
using UnityEngine;

namespace AI
{
    public static class SideUtilities
    {

        /// <summary>
        /// Uses sixths of the depth. For example, z from 0 to 30 gives a step of 5, so Left is 5,
        /// Right is 25 and Center is 15.
        /// </summary>
        public static float GetZOfSide(Side side, Bounds fieldBounds)
        {
            float sideDistance = (fieldBounds.max.z - fieldBounds.min.z) / 6;

            switch (side)
            {
                case Side.Left:
                    return fieldBounds.min.z + sideDistance;
                case Side.Right:
                    return fieldBounds.max.z - sideDistance;
                case Side.Center:
                default:
                    return fieldBounds.min.z + 3 * sideDistance;
            }
        }

        /// <summary>
        /// Boundaries at thirds. With z from 0 to 30 the limits are 10 and 20, and values equal to
        /// a limit count as Center.
        /// </summary>
        public static Side GetClosestSide(Transform transform, Bounds fieldBounds)
        {
            // The field is split into 3 sides
            float sideDistance = (fieldBounds.max.z - fieldBounds.min.z) / 3;
            float limitLeft = fieldBounds.min.z + sideDistance;
            float limitRight = fieldBounds.max.z - sideDistance;

            float transformZ = transform.position.z;

            if (transformZ < limitLeft)
            {
                return Side.Left;
            }

            if (transformZ > limitRight)
            {
                return Side.Right;
            }

            return Side.Center;
        }

        /// <summary>
        /// Center and unlisted values map to Center.
        /// </summary>
        public static Side GetOppositeSide(Side side)
        {
            switch (side)
            {
                case Side.Left:
                    return Side.Right;
                case Side.Right:
                    return Side.Left;
                case Side.Center:
                default:
                    return Side.Center;
            }
        }
    }
}
