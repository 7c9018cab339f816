/*
 * Reaches the registered IDatabases_G service through Services_G on each access.
 */
using TELSALIA.Service;

namespace TELSALIA.Database.API
{
    public static class API_Database
    {
        public static IDatabases_G Databases => Services_G.Get<IDatabases_G>();
    }
}
