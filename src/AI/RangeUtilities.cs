/*
 * Converts Range values to distances in world units and classifies a distance between two
 * transforms back into a Range.
 */
using System;

using UnityEngine;

namespace AI
{
    public static class RangeUtilities
    {

        /// <summary>
        /// Close and any unlisted value share the 1-unit default.
        /// </summary>
        public static float GetRangeMultiplicator(Range range)
        {
            switch (range)
            {
                case Range.Contact:
                    return 0.5f;
                case Range.Short:
                    return 3f;
                case Range.Mid:
                    return 6f;
                case Range.Long:
                    return 12f;
                case Range.Close:
                default:
                    return 1f;
            }
        }

        /// <summary>
        /// Enum.GetValues returns values sorted by underlying value, and the first one whose
        /// distance is below the measured distance wins, so the result depends on the enum's
        /// numbering. Long is returned when the distance exceeds no threshold, for example distance
        /// 0.
        /// </summary>
        public static Range GetRangeBetween(Transform transformA, Transform transformB)
        {
            float distance = Vector3.Distance(transformA.position, transformB.position);

            foreach (Range range in Enum.GetValues(typeof(Range)))
            {
                if (distance > GetRangeMultiplicator(range))
                {
                    return range;
                }
            }

            return Range.Long;
        }
    }
}
