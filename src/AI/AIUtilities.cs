/*
 * Geometry helpers that turn a reference transform, a Range, and a Direction, Lane or Side into a
 * world-space point, plus helpers to clamp a point to a Bounds or pick one at random inside it.
 * The tactic classes chain them: first build a raw point around an object, then clamp it to the
 * field bounds.
 */
using UnityEngine;

namespace AI
{
    public static class AIUtilities
    {

        /// <summary>
        /// Clamps each axis on its own, so a point outside a corner lands on the nearest corner of
        /// the box rather than being projected along a line.
        /// </summary>
        public static Vector3 ClampPointWithinBounds(Vector3 point, Bounds bounds)
        {
            return new Vector3(
                Mathf.Clamp(point.x, bounds.min.x, bounds.max.x),
                Mathf.Clamp(point.y, bounds.min.y, bounds.max.y),
                Mathf.Clamp(point.z, bounds.min.z, bounds.max.z)
            );
        }

        /// <summary>
        /// Each axis is drawn independently with Unity's float Random.Range between that axis's min
        /// and max.
        /// </summary>
        public static Vector3 GetRandomPointWithinBounds(Bounds bounds)
        {
            return new Vector3(
                Random.Range(bounds.min.x, bounds.max.x),
                Random.Range(bounds.min.y, bounds.max.y),
                Random.Range(bounds.min.z, bounds.max.z)
            );
        }

        /// <summary>
        /// Linear scan keeping the strictly smaller distance, so on a tie the earlier element wins.
        /// An empty array returns null.
        /// </summary>
        public static Transform GetClosestTransform(Transform reference, Transform[] others)
        {
            Transform closestTransform = null;
            float closestDistance = Mathf.Infinity;

            foreach (Transform other in others)
            {
                float currentDistance = Vector3.Distance(reference.position, other.position);
                if (currentDistance < closestDistance)
                {
                    closestDistance = currentDistance;
                    closestTransform = other;
                }
            }

            return closestTransform;
        }

        /// <summary>
        /// The direction vector is normalized before scaling, so diagonals end up at the same
        /// distance as straight directions. For example, Range.Mid with Direction.LeftForward gives
        /// a point 6 units from obj, not 6·√2.
        /// </summary>
        public static Vector3 GetPositionAroundObject(Transform obj, Range range, Direction direction)
        {
            Vector3 baseDirection = DirectionUtilities.GetRelativeDirectionVectorToOtherObject(direction, obj);

            baseDirection = baseDirection.normalized;
            baseDirection *= RangeUtilities.GetRangeMultiplicator(range);

            return obj.position + baseDirection;
        }

        /// <summary>
        /// The lane fixes world x, and the range is added to world +z regardless of obj's facing; y
        /// is copied from obj. For example, obj at z=2 with Range.Short (3) gives z=5.
        /// </summary>
        public static Vector3 GetPositionAroundObjectInFieldLane(Transform obj, Range range, Lane lane, Bounds fieldBounds)
        {
            float z_obj = obj.transform.position.z;

            float x_lane = LaneUtilities.GetXOfLane(lane, fieldBounds);
            float z_range = z_obj + RangeUtilities.GetRangeMultiplicator(range);

            return new Vector3(x_lane, obj.transform.position.y, z_range);
        }

        /// <summary>
        /// Mirror of the lane variant: the range is added to world +x, the side fixes world z, and
        /// y is kept.
        /// </summary>
        public static Vector3 GetPositionAroundObjectOnFieldSide(Transform obj, Range range, Side side, Bounds fieldBounds)
        {
            float x_obj = obj.transform.position.x;

            float x_range = x_obj + RangeUtilities.GetRangeMultiplicator(range);
            float z_side = SideUtilities.GetZOfSide(side, fieldBounds);

            return new Vector3(x_range, obj.transform.position.y, z_side);
        }
    }
}
