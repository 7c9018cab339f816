/*
 * Declares the database service: save, load and unload steps, two-way lookups between strings and
 * integer IDs, and an Xbox input mapping lookup.
 */
using TELSALIA.Service;

namespace TELSALIA.Database.API
{
    public interface IDatabases : IService_G
    {
        void SaveDatabases();
        void LoadDatabases();
            
        void UnloadDatabases();

        string GetString(int _ID);
        int GetStringID(string _value);
    }

    public interface IDatabases_G : IDatabases, IService_G
    {
        string GetXboxInputMapping(Input.XboxInput_G _xboxInput);
    }
}
