/*
 * Declares a GameObject pool service. Objects are added and registered by object, and looked up,
 * checked and unregistered by object name.
 */
using TELSALIA.Service;
using UnityEngine;

namespace TELSALIA.Pool.API
{
    public interface IGameObjectPools_G : IService_G
    {
        void AddGameObject(GameObject _gameObject);

        GameObject GetGameObject(string _gameObjectName);

        bool HasGameObject(string _gameObjectName);

        void RegisterGameObject(GameObject _gameObject, bool _addToPool = false);
        void UnregisterGameObject(string _gameObjectName);
    }
}
