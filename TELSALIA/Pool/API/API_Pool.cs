/*
 * Resolves the pool service from Services_G anew on every access, without caching.
 */
using TELSALIA.Pool.Module;
using UnityEngine;

namespace TELSALIA.Pool.API
{
    public static class API_Pool
    {
        public static IGameObjectPools_G GameObjectPools { get => TELSALIA.Service.Services_G.Get<IGameObjectPools_G>(); }
    }
}
