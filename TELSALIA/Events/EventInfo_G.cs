/*
 * Base for event payloads: an optional description plus an optional string-keyed bag of boxed
 * values, read back by key with a typed cast. The ID subclass always starts with a null bag, so
 * its lookups find nothing.
 */
using TELSALIA.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA.Events
{
    public abstract class EventInfo_G
    {
        public string EventDescription;
        public Dictionary<string, object> Datas { get; private set; }

        protected EventInfo_G(Dictionary<string, object> _data = null)
        {
            Datas = _data;
        }        

        public T GetData<T>(string _ID)
        {
            if (TryGetData(_ID, out T _value))
            {
                return _value;
            }
            else
            {
                Debug.LogError("Data " + _ID + " not found");
                return default;
            }
        }

        public bool TryGetData<T>(string _ID, out T _value)
        {
            object _dataValue;
            if (Datas != null && Datas.TryGetValue(_ID, out _dataValue))
            {
                // The cast only unboxes or converts by reference, so asking for another type than
                // was stored, such as long for a boxed int, throws InvalidCastException instead of
                // returning false.
                _value = (T)_dataValue;
                return true;
            }

            _value = default;
            return false;
        }        
    }

    public abstract class EventInfoID_G : EventInfo_G
    {
        public int ID { get; private set; }

        protected EventInfoID_G(int _ID) : base(null)
        {
            ID = _ID;
        }
    }
}
