namespace TELSALIA.Grid
{
    /// <summary>
    /// Shared marker for the cells a grid chunk triangulates; declares no members.
    /// </summary>
    public interface IGridCell_G
    {
    }
}
