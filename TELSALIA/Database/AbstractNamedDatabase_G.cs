/*
 * Adds lookups by name string ID to a typed database. Each lookup scans Map's values in
 * enumeration order, so its cost grows with the number of entries, and returns the first entry
 * whose NameID matches. When nothing matches, GetDataByNameID logs an error and returns default,
 * which is null for class types.
 */
using UnityEngine;

namespace TELSALIA.Database
{
    public abstract class AbstractNamedDatabase_G<AbstractData> : AbstractDatabase_G<AbstractData> where AbstractData : AbstractNamedData_G
    {
        public bool HasDataByNameID(int _nameID)
        {
            foreach (AbstractData data in Map.Values)
            {
                if (data.NameID == _nameID)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasDataByNameID(int _nameID, out AbstractData _data)
        {
            foreach (AbstractData data in Map.Values)
            {
                if (data.NameID == _nameID)
                {
                    _data = data;
                    return true;
                }
            }

            _data = default;
            return false;
        }

        public AbstractData GetDataByNameID(int _nameID)
        {
            if (HasDataByNameID(_nameID, out AbstractData data))
            {
                return data;
            }

            Debug.LogError($"Data not found");
            return default;
        }
    }
}
