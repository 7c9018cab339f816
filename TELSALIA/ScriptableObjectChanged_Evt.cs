/*
 * Event carrying the ScriptableObject that changed, so listeners can tell which asset it concerns.
 * It passes null to the base.
 */
using TELSALIA.Events;
using UnityEngine;

namespace TELSALIA
{
    public class ScriptableObjectChanged_Evt : EventInfo_G
    {
        public ScriptableObject ScriptableObject { get; }

        public ScriptableObjectChanged_Evt(ScriptableObject _scriptableObject) : base(null)
        {
            ScriptableObject = _scriptableObject;
        }
    }
}
