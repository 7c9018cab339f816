/*
 * Declares string lookups by integer ID and the reverse, plus an add-if-missing variant.
 */
namespace TELSALIA.Database
{
    public interface IDatabaseManager_G
    {
        string GetStringValue(int _ID);
        int GetStringIDByValue(string _value);
        int GetOrAddStringIDByValue(string _value);
    }
}
