/*
 * Member-less marker interface implemented by HexCoordinates_G and QuadCoordinates3D_G.
 */
namespace TELSALIA.Grid
{    
    public interface IGridCoordinates_G
    {
    }
}
