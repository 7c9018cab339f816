/*
 * Geometry and neighbor queries for a pointy-top hex layout with outer radius 1 and inner radius
 * √3/2. Corner positions are scaled by a solid factor for a cell's flat core or a water factor for
 * water, while the matching blend factors size the strips between two cells. Neighbor queries
 * build either an unordered set of all cells within a range or a list grown ring by ring from the
 * center.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA.Grid.Hex
{
    public static class HexMetrics_G
    {
        public const int SIDE_NUMBER = 6;

        public const float INNER_TO_OUTER = 1.1547005f;
        public const float OUTER_TO_INNER = 0.86602545f;
        public const float INNER_RADIUS = 0.86602545f;
        public const float OUTER_RADIUS = 1f;

        private static float m_solidFactor = 0.8f;
        /// <summary>
        /// Blend factors are derived at type initialisation; only SolidFactor has a setter that
        /// keeps its blend factor in sync, so the water pair stays at 0.6 and 0.4.
        /// </summary>
        private static float m_solidBlendFactor = 1f - m_solidFactor;

        private static float m_waterFactor = .6f;
        private static float m_waterBlendFactor = 1f - m_waterFactor;

        public static float SolidFactor
        {
            get => m_solidFactor; 
            set
            {
                m_solidFactor = value;
                m_solidBlendFactor = 1f - value;
            }
        }

        /// <summary>
        /// Corners run clockwise from the north tip, with the first repeated at the end so
        /// GetRightCorner can read index direction + 1 for the last direction without wrapping.
        /// </summary>
        public static Vector3[] CORNERS =
        {
            new Vector3(0f, 0f, OUTER_RADIUS),
            new Vector3(INNER_RADIUS, 0f, 0.5f * OUTER_RADIUS),
            new Vector3(INNER_RADIUS, 0f, -0.5f * OUTER_RADIUS),
            new Vector3(0f, 0f, -OUTER_RADIUS),
            new Vector3(-INNER_RADIUS, 0f, -0.5f * OUTER_RADIUS),
            new Vector3(-INNER_RADIUS, 0f, 0.5f * OUTER_RADIUS),
            new Vector3(0f, 0f, OUTER_RADIUS)
        };

        // NORTH, NE, SE, SOUTH, SW, NW
        // Offset between adjacent cell when going clockwise
        public static Vector2Int[] COORDINATE_OFFSETS =
        {
            new Vector2Int(0, 1),
            new Vector2Int(1, 0),
            new Vector2Int(1, -1),
            new Vector2Int(0, -1),
            new Vector2Int(-1, 0),
            new Vector2Int(-1, 1)
        };

        #region position accessor

        public static Vector3 GetLeftCorner(HexDirection_G _direction)
        {
            return CORNERS[(int)_direction];
        }

        public static Vector3 GetRightCorner(HexDirection_G _direction)
        {
            return CORNERS[(int)_direction + 1];
        }

        public static Vector3 GetLeftSolidCorner(HexDirection_G _direction)
        {
            return GetLeftCorner(_direction) * m_solidFactor;
        }

        public static Vector3 GetRightSolidCorner(HexDirection_G _direction)
        {
            return GetRightCorner(_direction) * m_solidFactor;
        }

        public static Vector3 GetSolidBridge(HexDirection_G _direction)
        {
            // The edge midpoint is half the corner sum, and the gap between this cell's solid edge
            // and its neighbor's is 2 × (1 − solidFactor) of that midpoint, hence the corner sum
            // times the blend factor. With solidFactor 0.8, direction value 0 gives (0.17, 0,
            // 0.3).
            return (GetLeftCorner(_direction) + GetRightCorner(_direction)) * m_solidBlendFactor;
        }

        public static Vector3 GetSolidEdgeMiddle(HexDirection_G _direction)
        {
            return (GetLeftCorner(_direction) + GetRightCorner(_direction)) * (.5f * m_solidFactor);
        }

        public static Vector3 GetLeftWaterCorner(HexDirection_G _direction)
        {
            return GetLeftCorner(_direction) * m_waterFactor;
        }

        public static Vector3 GetRightWaterCorner(HexDirection_G _direction)
        {
            return GetRightCorner(_direction) * m_waterFactor;
        }

        public static Vector3 GetWaterBridge(HexDirection_G _direction)
        {
            return (GetLeftCorner(_direction) + GetRightCorner(_direction)) * m_waterBlendFactor;
        }
        #endregion

        #region Neighbor Querry

        /**
            * @param center coordinate of the central cell to be picked
            * @param range Radius of the circle shaped area to search in
            */
        public static HashSet<HexCoordinates_G> GetNeighborCoordinates(HexCoordinates_G _center, int _range)
        {
            HashSet<HexCoordinates_G> _resultCoordinates = new HashSet<HexCoordinates_G>();
            int _lowerRowIndex = 0;
            // Lower half, rows from center.z - range up to the center row: each row starts one
            // column further west than the last, beginning at the center column, and every row
            // ends at center.x + range.
            for (int _z = (_center.z - _range); _z <= (_center.z); _z++)
            {
                for (int _x = (_center.x - _lowerRowIndex); _x <= (_center.x) + _range; _x++)
                {
                    _resultCoordinates.Add(new HexCoordinates_G(_x, _z));
                }
                _lowerRowIndex++;
            }
            int _upperRowIndex = 0;
            // Upper half without the center row: rows from center.z + range down to center.z + 1
            // start at center.x - range and end one column further east each step. With range 1
            // around (0,0) the halves give 2 + 3 + 2 = 7 cells, center included.
            for (int _z = (_center.z + _range); _center.z < _z; _z--)
            {
                for (int _x = _center.x - _range; _x <= (_center.x + _upperRowIndex); _x++)
                {
                    _resultCoordinates.Add(new HexCoordinates_G(_x, _z));
                }
                _upperRowIndex++;
            }
            return _resultCoordinates;
        }

        /**
         * Clock like neighbor search algorithm
         * Ordering the hex coordinates by distance then by angle
         * @param center coordinate of the central cell to be picked
         * @param range Radius of the circle shaped area to search in
         */
        public static List<HexCoordinates_G> GetClockNeighborCoordinates(HexCoordinates_G _center, int _range)
        {
            // One pass per unit of range: each pass scans the cells added by the previous pass
            // (from _start on), collects unvisited neighbors in _currentDistance and appends them
            // after the scan, so a pass never scans its own new cells. Range 0 returns just the
            // center.
            HashSet<HexCoordinates_G> _searchedCoordinates = new HashSet<HexCoordinates_G>();
            List<HexCoordinates_G> _resultCoordinates = new List<HexCoordinates_G>() { _center };

            _searchedCoordinates.Add(_center);

            int _start = 0;
            bool _isCenter = true;

            while (_range != 0)
            {
                bool _sameDistance = true;
                List<HexCoordinates_G> _currentDistance = new List<HexCoordinates_G>();

                for (; _start < _resultCoordinates.Count; _start++)
                {
                    HexCoordinates_G _actual = _resultCoordinates[_start];
                    for (HexDirection_G _dir = HexDirection_G.NE; _dir <= HexDirection_G.NW; _dir++)
                    {
                        HexCoordinates_G _candidate = _actual + _dir;
                        if (_searchedCoordinates.Contains(_candidate) == false)
                        {
                            _currentDistance.Add(_candidate);
                            _searchedCoordinates.Add(_candidate);

                            // In the center's pass every new neighbor is collected; in later
                            // passes the first new cell found stops that one cell's direction
                            // scan, while every other cell of the pass scans all its directions.
                            if (_sameDistance && !_isCenter)
                            {
                                _sameDistance = false;
                                break;
                            }
                        }
                    }
                }
                _resultCoordinates.AddRange(_currentDistance);
                _range--;
                _isCenter = false;
            }
            return _resultCoordinates;
        }
        #endregion
    }
}
