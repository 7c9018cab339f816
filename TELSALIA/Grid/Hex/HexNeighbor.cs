/*
 * Holds one value per hex direction in a six-slot array indexed by the direction's integer value,
 * with float helpers that sum, normalize and draw a random direction weighted by those values. The
 * helpers loop from NE to NW in enum order.
 */
using UnityEngine;

namespace TELSALIA.Grid.Hex
{
    public class HexNeighbor<ValueType>
    {
        public ValueType[] Neighbors { get; private set; } = new ValueType[HexMetrics_G.SIDE_NUMBER];

        public void SetValue(HexDirection_G _hexDirection, ValueType _value)
        {
            Neighbors[(int)_hexDirection] = _value;
        }

        public ValueType GetValue(HexDirection_G _hexDirection)
        {
            return Neighbors[(int)_hexDirection];
        }
    }

    public static class HexNeighborExtensions
    {
        public static bool HasOnlyZeroValues(this HexNeighbor<float> _reference)
        {
            for (HexDirection_G _dir = HexDirection_G.NE; _dir <= HexDirection_G.NW; _dir++)
            {
                if (_reference.GetValue(_dir) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// With removeNegativeValues true negatives count as 0, otherwise their absolute value
        /// counts; {2, -1, 3} sums to 5 or 6.
        /// </summary>
        public static float SumOfNeighbors(this HexNeighbor<float> _reference, bool removeNegativeValues = true)
        {
            float _sum = 0;
            for (HexDirection_G _dir = HexDirection_G.NE; _dir <= HexDirection_G.NW; _dir++)
            {
                // Only positive values are take in count if if removeNegativeValues is true
                if (removeNegativeValues)
                {
                    _sum += Mathf.Max(0, _reference.GetValue(_dir));
                }
                else 
                {                
                    _sum += Mathf.Abs(_reference.GetValue(_dir));
                }
            }
            return _sum;
        }

        public static HexDirection_G PickRandomWeightDirection(this HexNeighbor<float> _reference, bool removeNegativeValues = true)
        {
            // Called with no argument, this resolves to the one-parameter overload below rather
            // than to itself, so the normalized copy is drawn from directly.
            return NormalizeHexNeighbors(_reference, removeNegativeValues).PickRandomWeightDirection();
        }

        public static HexNeighbor<float> NormalizeHexNeighbors(this HexNeighbor<float> _reference, bool removeNegativeValues = true)
        {
            var _normalizedNeighbor = new HexNeighbor<float>();
            float _weightSum = _reference.SumOfNeighbors(removeNegativeValues);
            // A zero total leaves every slot at 0. When negatives are kept they stay negative
            // after division by the absolute total; {2, -1, 3} becomes 1/3, -1/6, 1/2.
            if (_weightSum != 0)
            {
                for (HexDirection_G _dir = HexDirection_G.NE; _dir <= HexDirection_G.NW; _dir++)
                {
                    float _val = _reference.GetValue(_dir);

                    // remove negatives values
                    if (removeNegativeValues && _val < 0)
                    {
                        _normalizedNeighbor.SetValue(_dir, 0);
                    }
                    else
                    {
                        _normalizedNeighbor.SetValue(_dir, _val / _weightSum);
                    }
                }
            }
            return _normalizedNeighbor;
        }

        public static HexDirection_G PickRandomWeightDirection(this HexNeighbor<float> _reference)
        {
            // Unity's float Random.Range can return its upper bound. Walking the cumulative
            // positive weights, weights 0.25 and 0.75 with a draw of 0.3 pick the second; a draw
            // equal to the total, or a total of 0, matches no direction and falls back to NW.
            var _pick = Random.Range(0, _reference.SumOfNeighbors());
            var _current = 0f;
            for (HexDirection_G _dir = HexDirection_G.NE; _dir <= HexDirection_G.NW; _dir++)
            {
                _current += Mathf.Max(0f, _reference.GetValue(_dir));
                if (_pick < _current)
                {                    
                    return _dir;
                }
            }

            return HexDirection_G.NW;
        }
    }
}
