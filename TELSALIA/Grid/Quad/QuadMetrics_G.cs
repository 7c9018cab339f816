/*
 * Square cell geometry: the four corners of a 1 × 1 cell centered on the origin in the XZ plane,
 * listed clockwise from north-west, and the (x, z) step to each side's neighbor.
 */
using UnityEngine;
namespace TELSALIA.Grid.Quad
{
    public static class QuadMetrics_G
    {
        public const int SIDE_NUMBER = 4;


        public static Vector3[] CORNERS =
        {
            new Vector3(-.5f, 0f, .5f),
            new Vector3(.5f, 0f, .5f),
            new Vector3(.5f, 0f, -.5f),
            new Vector3(-.5f, 0f, -.5f)
        };

        // NORTH, EAST, SOUTH, WEST
        // Offset between adjacent cell when going clockwise
        public static Vector2Int[] COORDINATE_OFFSETS =
        {
            new Vector2Int(0, 1),
            new Vector2Int(1, 0),
            new Vector2Int(0, -1),
            new Vector2Int(-1, 0),
        };
    }
}
