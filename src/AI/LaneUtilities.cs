/*
 * Splits the field along world x into lanes. It gives each lane's target x, classifies a
 * transform's x into a lane, and flips a lane.
 */
using UnityEngine;

namespace AI
{
    public static class LaneUtilities
    {

        /// <summary>
        /// Uses sixths of the width so each target sits at the center of one third. For example, x
        /// from 0 to 60 gives a step of 10, so Bot is 10, Top is 50 and Middle is 30, the field
        /// center.
        /// </summary>
        public static float GetXOfLane(Lane lane, Bounds fieldBounds)
        {
            float laneDistance = (fieldBounds.max.x - fieldBounds.min.x) / 6;

            switch (lane)
            {
                case Lane.Bot:
                    return fieldBounds.min.x + laneDistance;
                case Lane.Top:
                    return fieldBounds.max.x - laneDistance;
                case Lane.Middle:
                default:
                    return fieldBounds.max.x - 3 * laneDistance;
            }
        }

        /// <summary>
        /// Uses thirds as boundaries. With x from 0 to 60 the limits are 20 and 40; a value exactly
        /// on a limit counts as Middle because the tests are strict.
        /// </summary>
        public static Lane GetClosestLane(Transform transform, Bounds fieldBounds)
        {
            // The field is split into 3 lanes
            float laneDistance = (fieldBounds.max.x - fieldBounds.min.x) / 3;
            float limitBot = fieldBounds.min.x + laneDistance;
            float limitTop = fieldBounds.max.x - laneDistance;

            float transformX = transform.position.x;

            if (transformX < limitBot)
            {
                return Lane.Bot;
            }

            if (transformX > limitTop)
            {
                return Lane.Top;
            }

            return Lane.Middle;
        }

        /// <summary>
        /// Middle, and any unlisted value, maps to Middle.
        /// </summary>
        public static Lane GetOppositeLane(Lane lane)
        {
            switch (lane)
            {
                case Lane.Bot:
                    return Lane.Top;
                case Lane.Top:
                    return Lane.Bot;
                case Lane.Middle:
                default:
                    return Lane.Middle;
            }
        }
    }
}
