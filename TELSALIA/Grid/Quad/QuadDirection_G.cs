/*
 * Lists quad directions: four compass sides numbered 0 to 3, then TOP and BOTTOM, with NONE at -1.
 */
namespace TELSALIA.Grid.Quad
{
    public enum QuadDirection_G
    {
        NONE = -1,
        NORTH,
        EAST,
        SOUTH,
        WEST,
        TOP,
        BOTTOM,
    }
}
