/*
 * Immutable integer position of a cell in a 3D square grid, with y as the vertical axis.
 * Coordinates build from ints or Unity vectors, step one cell along a QuadDirection_G, test
 * adjacency by trying all six steps, and compare by all three components.
 */
using TELSALIA.Utils;
using System;
using UnityEngine;

namespace TELSALIA.Grid.Quad
{
    public sealed class QuadCoordinates3D_G : IGridCoordinates_G, IEquatable<QuadCoordinates3D_G>
    {
        public readonly int x;
        public readonly int y;
        public readonly int z;

        /// <summary>
        /// Warning : Unity wise, Z is longitude and X is latitude
        /// </summary>
        public Vector3Int Position
        {
            get
            {
                return new Vector3Int(x, y, z);
            }
        }

        public QuadCoordinates3D_G() { }

        public QuadCoordinates3D_G(int _x, int _y, int _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public QuadCoordinates3D_G(Vector3 _coordinates)
        {
            // Casting to int truncates toward zero, so (1.7, -0.5, 2.9) becomes (1, 0, 2).
            x = (int)_coordinates.x;
            y = (int)_coordinates.y;
            z = (int)_coordinates.z;
        }

        public QuadCoordinates3D_G(Vector3Int _coordinates)
        {
            x = _coordinates.x;
            y = _coordinates.y;
            z = _coordinates.z;
        }

        /// <summary>
        /// Same value as Position.
        /// </summary>
        public Vector3Int GetPosition()
        {
            return new Vector3Int(x, y, z);
        }

        public static QuadCoordinates3D_G Zero
        {
            get
            {
				return new QuadCoordinates3D_G();
            }
        }

        public static QuadCoordinates3D_G operator +(QuadCoordinates3D_G _a1, QuadCoordinates3D_G _a2)
        {
            return new QuadCoordinates3D_G(
                _a1.x + _a2.x,
                _a1.y + _a2.y,
                _a1.z + _a2.z
                );
        }

        public static QuadCoordinates3D_G operator +(QuadCoordinates3D_G _a1, Vector3Int _a2)
        {
            return new QuadCoordinates3D_G(
                _a1.x + _a2.x,
                _a1.y + _a2.y,
                _a1.z + _a2.z
                );
        }

        public static QuadCoordinates3D_G operator +(QuadCoordinates3D_G _a1, QuadDirection_G _gridDirection)
        {
            // NORTH and SOUTH move along z, EAST and WEST along x, TOP and BOTTOM along y; any
            // other value, such as NONE, throws.
            switch (_gridDirection)
            {
                case QuadDirection_G.NORTH:
                    return _a1 + new Vector3Int(0, 0, 1);
                case QuadDirection_G.EAST:
                    return _a1 + new Vector3Int(1, 0, 0);
                case QuadDirection_G.SOUTH:
                    return _a1 + new Vector3Int(0, 0, -1);
                case QuadDirection_G.WEST:
                    return _a1 + new Vector3Int(-1, 0, 0);
                case QuadDirection_G.TOP:
                    return _a1 + new Vector3Int(0, 1, 0);
                case QuadDirection_G.BOTTOM:
                    return _a1 + new Vector3Int(0, -1, 0);
                default:
                    throw new ShouldNotHappenedException(_gridDirection.ToString());
            }
        }

        /// <summary>
        /// Converts component by component; the Vector3 constructor gives the same cell back only
        /// for whole-number inputs.
        /// </summary>
        public static explicit operator Vector3(QuadCoordinates3D_G _coordinates)
        {
            return new Vector3(_coordinates.x, _coordinates.y, _coordinates.z);
        }

        public static (bool, QuadDirection_G) AreAdjacents(QuadCoordinates3D_G _left, QuadCoordinates3D_G _right)
        {
            // Tries each of the six steps from _left and returns the one that lands on _right;
            // identical or non-adjacent cells, diagonals included, give (false, NONE).
            foreach (var _direction in QuadDirectionExtensions_G.AllDirections)
                if (_left + _direction == _right)
                    {
                        return (true, _direction);
                    }

            return (false, QuadDirection_G.NONE);
        }

        public override string ToString()
        {
            return x + "|" + y + "|" + z;
        }

        public string ToStringVertically()
        {
            return x + "\n" + y + "\n" + z;
        }

        #region Equality

        public static bool operator ==(QuadCoordinates3D_G _a1, QuadCoordinates3D_G _a2)
        {
            // Check if both are null
            if (ReferenceEquals(_a1, null))
            {
                // A null left side equals only a null right side; otherwise Equals returns false
                // for a null right side.
                return ReferenceEquals(_a2, null);
            }

            return _a1.Equals(_a2);
        }

        public static bool operator !=(QuadCoordinates3D_G _a1, QuadCoordinates3D_G _a2)
        {
            return !(_a1 == _a2);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as QuadCoordinates3D_G);
        }

        public bool Equals(QuadCoordinates3D_G other)
        {
            // If both are the same instance, they're equal
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // If other is null, they're not equal
            if (other is null)
            {
                return false;
            }

            return this.x == other.x && this.y == other.y && this.z == other.z;
        }

        public override int GetHashCode()
        {
            // Different cells can share a hash, e.g. (1, 2, 3) and (3, 1, 2) both give 0; Equals
            // still tells them apart.
            return this.x ^ this.y ^ this.z;
        }

        #endregion

    }
}
