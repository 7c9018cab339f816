/*
 * MonoBehaviour registered as the IInstanceGO service between Awake and OnDestroy, so code that is
 * not a component can start and stop coroutines on it. Those coroutines run on this object and
 * stop when it is destroyed.
 */
using TELSALIA.InstanceGO.API;
using TELSALIA.Service;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA.InstanceGO.Module
{
    public class InstanceGO_G : MonoBehaviour, IInstanceGO, IService_G
    {
        List<System.Type> IService_G.Dependencies => null;

        private void Awake()
        {
            Services_G.Add<IInstanceGO>(this);
        }

        private void OnDestroy()
        {
            Services_G.Remove<IInstanceGO>(this);
        }

        Coroutine IInstanceGO.StartDeportedCoroutine(IEnumerator _enumerator)
        {
            return StartCoroutine(_enumerator);
        }

        void IInstanceGO.StopDeportedCoroutine(Coroutine _coroutine)
        {
            StopCoroutine(_coroutine); 
        }
    }
}
