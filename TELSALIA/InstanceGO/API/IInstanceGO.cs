/*
 * Declares a service that starts and stops coroutines for callers and returns Unity Coroutine
 * handles for stopping them.
 */
using System.Collections;
using TELSALIA.Service;
using UnityEngine;

namespace TELSALIA.InstanceGO.API
{
    public interface IInstanceGO : IService_G
    {
        //////////
        // Core //
        //////////
        
        Coroutine StartDeportedCoroutine(IEnumerator _enumerator);
        void StopDeportedCoroutine(Coroutine _coroutine);
    }
}
