/*
 * Process-wide ID counter shared by every database: after ClearID the first GenerateNewID returns
 * 0, and UpdateHighestID only raises the counter, never lowers it.
 */
namespace TELSALIA.Database
{
    public static class DatabaseUtils_G
    {
        private static int HighestID { get; set; } = -1;

        public static void ClearID()
        {
            HighestID = -1;
        }

        public static int GenerateNewID()
        {
            int newID = HighestID + 1;
            HighestID = newID;
            return newID;
        }

        public static void UpdateHighestID(int _ID)
        {
            HighestID = System.Math.Max(HighestID, _ID);
        }
    }
}
