using UnityEngine;

namespace TELSALIA
{
    /// <summary>
    /// Collision callbacks for interactibles, called with the other collider. Enter, stay and exit
    /// are separate so an implementer can tell a first contact from an ongoing one and from its
    /// end.
    /// </summary>
    public interface ICollision_G
    {
        //////////
        // Core //
        //////////
        
        /// <summary>
        /// Method to call when an object collides with an interactible.
        /// </summary>
        /// <param name="_other">The other collider involved in the collision.</param>
        void OnCollisionEnterInteractible(Collider _other);
        
        /// <summary>
        /// Method to call when an object remains colliding with an interactible.
        /// </summary>
        /// <param name="_other">The other collider involved in the collision.</param>
        void OnCollisionStayInteractible(Collider _other);
        
        /// <summary>
        /// Method to call when an object stops colliding with an interactible.
        /// </summary>
        /// <param name="_other">The other collider involved in the collision.</param>
        void OnCollisionExitInteractible(Collider _other);
    }
}
