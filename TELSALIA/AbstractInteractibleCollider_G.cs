using TELSALIA.Events;
using UnityEngine;

namespace TELSALIA
{
    /// <summary>
    /// Logs in debug mode and forwards collision and trigger enter/exit to the event system; the
    /// Stay hooks are empty, so they fire no event.
    /// </summary>
    public class AbstractInteractibleCollider_G : MonoBehaviour, IInteractibleCollider_G
    {
        [SerializeField]
        protected bool m_debug;

        /// <summary>
        /// Subclasses that override these must call the base method or the event is not fired.
        /// </summary>
        protected virtual void OnCollisionEnter(Collision _collision)
        {
            if (m_debug)
            {
                Debug.Log("Collision enter: " + name);
            }

            // On fire l'vnement
            EventSystem_G.FireEvent(new OnCollisionEnter_Evt(this, _collision));
        }

        /// <summary>
        /// Appele chaque frame tant que la physique valide une collision avec ce collider
        /// </summary>
        /// <param name="_collision"></param>
        protected virtual void OnCollisionStay(Collision _collision)
        {

        }

        /// <summary>
        /// Appele quand la collision n'est plus valide
        /// </summary>
        /// <param name="_collision"></param>
        protected virtual void OnCollisionExit(Collision _collision)
        {
            if (m_debug)
            {
                Debug.Log("Collision exit: " + name);
            }

            // On fire l'vnement
            EventSystem_G.FireEvent(new OnCollisionExit_Evt(this, _collision));
        }

        /// <summary>
        /// Appele quand le collider entre dans le trigger de ce collider
        /// </summary>
        /// <param name="_collider"></param>
        protected virtual void OnTriggerEnter(Collider _collider)
        {
            if (m_debug)
            {
                Debug.Log("Trigger enter: " + name);
            }

            // On fire l'vnement
            EventSystem_G.FireEvent(new OnTriggerEnter_Evt(this, _collider));
        }

        /// <summary>
        ///  Appele chaque frame tant que la physique valide le trigger
        /// </summary>
        /// <param name="_collider"></param>
        protected virtual void OnTriggerStay(Collider _collider)
        {

        }

        /// <summary>
        /// Appele quand le collider sort du trigger de ce collider
        /// </summary>
        /// <param name="_collider"></param>
        protected virtual void OnTriggerExit(Collider _collider)
        {
            if (m_debug)
            {
                Debug.Log("Trigger exit: " + name);
            }

            // On fire l'vnement
            EventSystem_G.FireEvent(new OnTriggerExit_Evt(this, _collider));
        }
    }
}
