/*
 * Fixed six-slot store indexed by a QuadDirection_G's integer value; unset slots hold default, and
 * a value outside 0 to 5 throws IndexOutOfRangeException.
 */
namespace TELSALIA.Grid.Quad
{
    public class GridNeighborArray_G<ValueType>
    {
        protected ValueType[] Neighbors { get; private set; } = new ValueType[6];

        public void SetValue(QuadDirection_G _gridDirection, ValueType _value)
        {
            Neighbors[(int)_gridDirection] = _value;
        }

        public ValueType GetValue(QuadDirection_G _gridDirection)
        {
            return Neighbors[(int)_gridDirection];
        }
    }
}
