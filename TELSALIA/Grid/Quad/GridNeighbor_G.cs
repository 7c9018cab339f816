/*
 * Sparse per-direction store: only added directions exist in the dictionary. Adding again
 * overwrites, removing an absent direction does nothing, and GetValue returns default for a
 * missing direction, so a missing neighbor and one stored as default look the same.
 */
using System.Collections.Generic;

namespace TELSALIA.Grid.Quad
{
    public class GridNeighbor_G<ValueType>
    {
        protected Dictionary<QuadDirection_G, ValueType> Neighbors { get; private set; } = new Dictionary<QuadDirection_G, ValueType>();

        public void AddNeighbor(QuadDirection_G _gridDirection, ValueType _value)
        {
            if (!Neighbors.ContainsKey(_gridDirection))
            {
                Neighbors.Add(_gridDirection, default);
            }
            Neighbors[_gridDirection] = _value;
        }

        public void RemoveNeighbor(QuadDirection_G _gridDirection)
        {
            if (!Neighbors.ContainsKey(_gridDirection))
            {
                return;
            }
            Neighbors.Remove(_gridDirection);
        }

        public ValueType GetValue(QuadDirection_G _gridDirection)
        {
            if (Neighbors.TryGetValue(_gridDirection, out ValueType _neighbor))
            {
                return _neighbor;
            }

            return default;
        }
    }
}
