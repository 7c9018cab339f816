/*
 * Lists the six hex directions clockwise from north-east, numbered 0 to 5.
 */
namespace TELSALIA.Grid.Hex
{
    public enum HexDirection_G
    {
        NE,
        E,
        SE,
        SW,
        W,
        NW,
    }
}
