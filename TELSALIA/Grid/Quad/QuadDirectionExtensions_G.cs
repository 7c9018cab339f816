/*
 * Classifies quad directions as horizontal or vertical and maps them to their opposite, a
 * clockwise turn, or a rotation relative to a chosen north. Opposite and NextHorizontal throw
 * ShouldNotHappenedException for any value they do not list.
 */
using System;
using System.Collections.Generic;
using TELSALIA.Utils;

namespace TELSALIA.Grid.Quad
{
    public static class QuadDirectionExtensions_G
    {
        /// <summary>
        /// These sets back IsHorizontalDirection, IsVerticalDirection and the adjacency search in
        /// QuadCoordinates3D_G.
        /// </summary>
        public static HashSet<QuadDirection_G> HorizontalDirections { get; } = new HashSet<QuadDirection_G>() { QuadDirection_G.NORTH, QuadDirection_G.EAST, QuadDirection_G.SOUTH, QuadDirection_G.WEST };
        public static HashSet<QuadDirection_G> VerticalDirections { get; } = new HashSet<QuadDirection_G>() { QuadDirection_G.TOP, QuadDirection_G.BOTTOM };
        public static HashSet<QuadDirection_G> AllDirections { get; } = new HashSet<QuadDirection_G>() { QuadDirection_G.NORTH, QuadDirection_G.EAST, QuadDirection_G.SOUTH, QuadDirection_G.WEST, QuadDirection_G.TOP, QuadDirection_G.BOTTOM };

        public static QuadDirection_G Opposite(this QuadDirection_G _direction)
        {
            switch (_direction)
            {
                case QuadDirection_G.NORTH:
                    return QuadDirection_G.SOUTH;
                case QuadDirection_G.EAST:
                    return QuadDirection_G.WEST;
                case QuadDirection_G.SOUTH:
                    return QuadDirection_G.NORTH;
                case QuadDirection_G.WEST:
                    return QuadDirection_G.EAST;
                case QuadDirection_G.TOP:
                    return QuadDirection_G.BOTTOM;
                case QuadDirection_G.BOTTOM:
                    return QuadDirection_G.TOP;
            }
            throw new ShouldNotHappenedException(_direction + " is not handled");
        }

        /// <summary>
        /// A quarter turn clockwise: NORTH to EAST to SOUTH to WEST to NORTH; TOP, BOTTOM or any
        /// other value throws.
        /// </summary>
        public static QuadDirection_G NextHorizontal(this QuadDirection_G _direction)
        {
            switch (_direction)
            {
                case QuadDirection_G.NORTH:
                    return QuadDirection_G.EAST;
                case QuadDirection_G.EAST:
                    return QuadDirection_G.SOUTH;
                case QuadDirection_G.SOUTH:
                    return QuadDirection_G.WEST;
                case QuadDirection_G.WEST:
                    return QuadDirection_G.NORTH;
                default:
                    throw new ShouldNotHappenedException();
            }
        }

        public static int HorizontalNumber(this QuadDirection_G _direction)
        {
            return (int)_direction;
        }

        public static QuadDirection_G GetDirectionFromRelativeNorth(this QuadDirection_G _relativeNorth, QuadDirection_G _cardinalDirection)
        {
            // Subtracts the relative north's number from the cardinal's and wraps by four. If
            // NORTH to WEST have values 0 to 3, relative north EAST with cardinal SOUTH gives 2 -
            // 1 = 1, EAST.
            return (QuadDirection_G)Utils_G.PositiveModulo(_cardinalDirection.HorizontalNumber() - _relativeNorth.HorizontalNumber(), QuadMetrics_G.SIDE_NUMBER);
        }

        public static bool IsHorizontalDirection(this QuadDirection_G _gridDirection)
        {
            return HorizontalDirections.Contains(_gridDirection);
        }

        public static bool IsVerticalDirection(this QuadDirection_G _gridDirection)
        {
            return VerticalDirections.Contains(_gridDirection);
        }

        public static bool HaveSameOrientation(QuadDirection_G _left, QuadDirection_G _right)
        {
            // && binds tighter than ||, so this is true when both are horizontal or both are
            // vertical; a direction in neither set, such as NONE, makes it false.
            return (_left.IsHorizontalDirection() && _right.IsHorizontalDirection() || _left.IsVerticalDirection() && _right.IsVerticalDirection());
        }
    }
}
