/*
 * NONE is 0 and LEFT and RIGHT are -1 and 1, so casting a value to int gives a signed step.
 */
namespace TELSALIA.Input
{
    public enum Direction_G
    {
        NONE = 0,
        LEFT = -1,
        RIGHT = 1,
    }
}
