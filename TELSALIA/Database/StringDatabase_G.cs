/*
 * String table keyed by integer ID, with a reverse lookup by value. The lookup scans every entry
 * with ordinal ==, so it is case-sensitive and returns the first match; an unknown value makes
 * GetDataByValue log an error and return null.
 */
using UnityEngine;

namespace TELSALIA.Database
{
    public class StringDatabase_G : AbstractDatabase_G<StringData_G>
    {
        public bool HasDataByValue(string _value, out StringData_G _data)
        {
            foreach (int ID in Map.Keys)
            {
                StringData_G data = Map[ID];

                if (data.Value == _value)
                {
                    _data = data;
                    return true;
                }
            }

            _data = null;
            return false;
        }

        public StringData_G GetDataByValue(string _value)
        {
            if (HasDataByValue(_value, out StringData_G data))
            {
                return data;
            }

            Debug.LogError($"Name {_value} not found in StringDatabase");
            return null;
        }
    }
}
