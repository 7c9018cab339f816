/*
 * Hands out increasing decimal string IDs, starting at "0".
 */
namespace TELSALIA.Network
{
    public static class GeneratorID
    {
        static int HighestID { get; set; } = -1;
        public static string GenerateNewID() => (++HighestID).ToString();
    }
}
