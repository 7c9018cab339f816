/*
 * Rotates a hex direction by adding a signed step to its integer value and folding the result back
 * onto the six directions with Utils_G.PositiveModulo; Opposite is a half turn of three steps.
 */
using TELSALIA.Utils;
using UnityEngine;


namespace TELSALIA.Grid.Hex
{
    // Separate file for extensions
    public static class HexDirectionExtensions
    {
        public static HexDirection_G Opposite(this HexDirection_G _direction)
        {
            return GetDirection((int)_direction + 3);
        }

        public static HexDirection_G Previous(this HexDirection_G _direction)
        {
            return GetDirection((int)_direction - 1);
        }

        public static HexDirection_G Previous2(this HexDirection_G _direction)
        {
            return GetDirection((int)_direction - 2);
        }

        public static HexDirection_G Next(this HexDirection_G _direction)
        {
            return GetDirection((int)_direction + 1);
        }

        public static HexDirection_G Next2(this HexDirection_G _direction)
        {
            return GetDirection((int)_direction + 2);
        }

        public static HexDirection_G GetDirection(int _index)
        {
            // For example, Opposite of the direction with value 4 computes 7, which folds to 1.
            return (HexDirection_G)Utils_G.PositiveModulo(_index, HexMetrics_G.SIDE_NUMBER);
        }
    }
}
