/*
 * Base MonoBehaviour for factories that set up per-type object pools under their own transform.
 */
using UnityEngine;

namespace TELSALIA
{
    public abstract class AbstractGameObjectFactory_G : MonoBehaviour
    {
        #region Protected API

        /// <summary>
        /// Creates an empty GameObject named after the component type's full name and parents it to
        /// this factory. It then registers that object with the prefab as the pool root for the
        /// type, which also deactivates the prefab and moves it under the new root.
        /// </summary>
        protected void CreateMonoBehaviourPool<MonoBehaviourType>(MonoBehaviourType _monoBehaviourPrefab)
            where MonoBehaviourType : MonoBehaviour
        {
            GameObject monoBehaviourRoot = new GameObject(typeof(MonoBehaviourType).FullName);
            monoBehaviourRoot.transform.SetParent(transform);
            MonoBehaviourPool_G<MonoBehaviourType>.SetPrefab(monoBehaviourRoot, _monoBehaviourPrefab.gameObject);
        }

        #endregion
    }
}
