/*
 * Exposes an object's name as an integer ID rather than a string.
 */
namespace TELSALIA
{
    public interface IName_G
    {
        int NameID { get; }
    }
}
