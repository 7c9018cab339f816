/*
 * Keeps one GameObjectPool_G per object name and registers itself as the IGameObjectPools_G
 * service while it exists. An object is registered once as a template, taken with GetGameObject,
 * and returned with AddGameObject. Returning parents the object under this transform without
 * moving it locally, deactivates it, and pushes it onto the pool named after it.
 */
using System;
using System.Collections.Generic;
using TELSALIA.Pool.API;
using TELSALIA.Service;
using UnityEngine;

namespace TELSALIA.Pool.Module
{
    public class GameObjectPools_G : MonoBehaviour, IGameObjectPools_G, IService_G
    {
        // FIELDS
        //================================
        Dictionary<string, GameObjectPool_G> Pools { get; } = new();
        List<Type> IService_G.Dependencies { get; }
        //----------------

        // METHODS
        //================================
        #region Unity
        void Awake() => Services_G.Add<IGameObjectPools_G>(this);
        void OnDestroy() => Services_G.Remove<IGameObjectPools_G>(this);
        #endregion

        #region IGameObjectPools_G
        void IGameObjectPools_G.AddGameObject(GameObject _gameObject)
        {
            _gameObject.transform.SetParent(transform, false);
            _gameObject.SetActive(false);
            // The pool is found by the object's name, so that name must already be registered; an
            // unknown name throws KeyNotFoundException.
            Pools[_gameObject.name].Add(_gameObject);
        }
        /// <summary>
        /// Throws KeyNotFoundException for an unregistered key; HasGameObject checks this first.
        /// </summary>
        GameObject IGameObjectPools_G.GetGameObject(string _key) => Pools[_key].Get();
        bool IGameObjectPools_G.HasGameObject(string _key) => Pools.ContainsKey(_key);
        void IGameObjectPools_G.RegisterGameObject(GameObject _gameObject, bool _addToPool)
        {
            // A duplicate name keeps the first registration and only logs a warning.
            if(Pools.ContainsKey(_gameObject.name))
            {
                Debug.LogWarning($"{_gameObject.name} has already been registered");
                return;
            }

            Debug_G.PrintSuccess($"Register {_gameObject.name}");
            Pools.Add(_gameObject.name, new(_gameObject));
            // With _addToPool, the registered object is also the first pooled item, so the first
            // Get hands out that very object instead of a clone.
            if(_addToPool) ((IGameObjectPools_G)this).AddGameObject(_gameObject);
        }
        void IGameObjectPools_G.UnregisterGameObject(string _gameObjectName)
        {
            if(!Pools.ContainsKey(_gameObjectName))
            {
                Debug.LogWarning($"{_gameObjectName} has already been unregistered");
                return;
            }

            Debug_G.PrintSuccess($"Unregister {_gameObjectName}");
            // Pooled copies are destroyed; copies currently in use are left alone.
            Pools[_gameObjectName].Clear();
            Pools.Remove(_gameObjectName);
        }
        #endregion
    }
}
