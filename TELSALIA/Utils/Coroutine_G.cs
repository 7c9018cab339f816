/*
 * Wraps a coroutine factory so that code which is not a MonoBehaviour can start and stop it,
 * running it on the IInstanceGO service. StartCoroutine first stops any running instance and then
 * calls Async again, so every start gets a fresh enumerator. Dispose stops it.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace TELSALIA.Utils
{
    public class Coroutine_G : System.IDisposable
    {
        private Coroutine Coroutine { get; set; }
        private System.Func<System.Collections.IEnumerator> Async { get; set; }

        public Coroutine_G(System.Func<System.Collections.IEnumerator> _async)
        {
            Async = _async;
        }

        public void Dispose()
        {
            StopCoroutine();
        }

        /// <summary>
        /// Reflects only whether a handle is held. It stays true after the coroutine finishes by
        /// itself, until StopCoroutine is called.
        /// </summary>
        public bool IsRunning => Coroutine != null;

        public void StartCoroutine()
        {
            StopCoroutine();

            Coroutine = Service.Services_G.Get<InstanceGO.API.IInstanceGO>().StartDeportedCoroutine(Async());
        }

        public void StopCoroutine()
        {
            if (Coroutine == null)
            {
                return;
            }

            // The null-conditional call tolerates a missing service. The handle is still cleared
            // either way.
            Service.Services_G.Get<InstanceGO.API.IInstanceGO>()?.StopDeportedCoroutine(Coroutine);

            Coroutine = null;
        }
    }
}
