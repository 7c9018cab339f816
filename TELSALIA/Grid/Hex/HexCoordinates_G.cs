/*
 * Immutable cube coordinates for a hex cell, where y is always derived as -x - z so the three axes
 * sum to zero. Values convert to and from world positions on the layout in HexMetrics_G, step by
 * direction or offset, and compare by x and z only, which is enough because y follows from them.
 */
using TELSALIA.Utils;
using System;
using System.IO;
using UnityEngine;

namespace TELSALIA.Grid.Hex
{
    [System.Serializable]
    public sealed class HexCoordinates_G : IGridCoordinates_G, IEquatable<HexCoordinates_G>
    {
        public readonly int x;
        public readonly int y;
        public readonly int z;

        public HexCoordinates_G() { }

        public HexCoordinates_G(int _x, int _z)
        {
            x = _x;
            z = _z;
            y = -x - z;
        }

        public Vector3 GetWorldPosition()
        {
            // Each x step moves two inner radii east, and each z row shifts half a cell east and
            // 1.5 outer radii north; cell (1, 2) lands at world (3.46, 0, 3).
            return new Vector3((x + z * 0.5f) * (HexMetrics_G.INNER_RADIUS * 2f), 0f, z * (HexMetrics_G.OUTER_RADIUS * 1.5f));
        }

        public static HexCoordinates_G Zero 
        {
            get 
            {
                return new HexCoordinates_G();
            }
        }

        public static HexCoordinates_G FromGridCoordinates(int _gridX, int _gridZ)
        {
            // Converts an offset column/row pair by shifting x back half a cell per row; grid (3,
            // 4) becomes cube x = 1, z = 4.
            return new HexCoordinates_G(_gridX - _gridZ / 2, _gridZ);
        }

        public static HexCoordinates_G operator +(HexCoordinates_G _hex1, HexCoordinates_G _hex2)
        {
            return new HexCoordinates_G(
                _hex1.x + _hex2.x,
                _hex1.z + _hex2.z
                );
        }

        public static HexCoordinates_G operator +(HexCoordinates_G _hex, HexDirection_G _direction)
        {
            // The direction's integer value indexes COORDINATE_OFFSETS, so the enum order must
            // match that table.
            return _hex + HexMetrics_G.COORDINATE_OFFSETS[(int)_direction];
        }

        public static HexCoordinates_G operator +(HexCoordinates_G _hex, Vector2Int _offset)
        {
            return new HexCoordinates_G(
                _hex.x + _offset.x,
                _hex.z + _offset.y
                );
        }

        public static HexCoordinates_G FromWorldPosition(Vector3 _worldPosition)
        {
            // Inverse of GetWorldPosition: x and y are first estimated as if z were 0, then a
            // third of the row offset is taken from both; world (3.46, 0, 3) gives x = 2 - 1 = 1,
            // y = -2 - 1 = -3, so z = 2.
            float _x = _worldPosition.x / (HexMetrics_G.INNER_RADIUS * 2f);
            float _y = -_x;

            float _offset = _worldPosition.z / (HexMetrics_G.OUTER_RADIUS * 3f);
            _x -= _offset;
            _y -= _offset;

            int _iX = Mathf.RoundToInt(_x);
            int _iY = Mathf.RoundToInt(_y);
            int _iZ = Mathf.RoundToInt(-_x - _y);

            // Rounding each axis alone can break the zero sum near cell borders, so the axis with
            // the largest rounding error is rebuilt from the other two; y needs no rebuild because
            // only x and z reach the constructor.
            if (_iX + _iY + _iZ != 0)
            {
                float _dX = Mathf.Abs(_x - _iX);
                float _dY = Mathf.Abs(_y - _iY);
                float _dZ = Mathf.Abs(-_x - _y - _iZ);

                if (_dX > _dY && _dX > _dZ)
                {
                    _iX = -_iY - _iZ;
                }
                else if (_dZ > _dY)
                {
                    _iZ = -_iX - _iY;
                }
            }

            return new HexCoordinates_G(_iX, _iZ);
        }

        public int DistanceTo(HexCoordinates_G _other)
        {
            // The step count is half the sum of the axis differences; from (0,0,0) to (2,-3,1) it
            // is (2+3+1)/2 = 3.
            return (Math.Abs(this.x - _other.x) + Math.Abs(this.y - _other.y) + Math.Abs(this.z - _other.z)) / 2;
        }

        public float FlyDistanceTo(HexCoordinates_G _other)
        {
            // Straight-line length in cube units, not world units; the same pair gives sqrt(4+9+1)
            // ≈ 3.74.
            return Mathf.Sqrt(Mathf.Pow(this.x - _other.x, 2) + Mathf.Pow(this.y - _other.y, 2) + Mathf.Pow(this.z - _other.z, 2));
        }

        public static HexCoordinates_G Load(BinaryReader _reader)
        {
            // Arguments evaluate left to right, so x is read before z and a writer has to store
            // them in that order.
            return new HexCoordinates_G(_reader.ReadInt32(), _reader.ReadInt32());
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

        public static bool operator ==(HexCoordinates_G _a1, HexCoordinates_G _a2)
        {            
            // Check if both are null
            if (ReferenceEquals(_a1, null))
            {
                return ReferenceEquals(_a2, null);
            }

            return _a1.Equals(_a2);
        }

        public static bool operator !=(HexCoordinates_G _a1, HexCoordinates_G _a2)
        {
            return !(_a1 == _a2);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as HexCoordinates_G);
        }

        public bool Equals(HexCoordinates_G other)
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

            return this.x == other.x && this.z == other.z;
        }

        public override int GetHashCode()
        {
            return this.x ^ this.y ^ this.z;
        }

        #endregion

    }
}
