namespace TELSALIA
{
    /// <summary>
    /// These method names match Unity's MonoBehaviour mouse messages. A MonoBehaviour that
    /// implements this interface can therefore also have them called by the engine on its collider.
    /// </summary>
    public interface IInteractibleMouse_G
    {
        /////////
        // 3CD //
        /////////
        
        /// <summary>
        /// Method to call when the mouse hover an interactible in scene.
        /// </summary>
        void OnMouseOver();
        
        /// <summary>
        /// Method to call when the mouse button down in scene on an interactible collider.
        /// </summary>
        void OnMouseDown();
        
        /// <summary>
        /// Method to call when the mouse button up in scene on an interactible collider.
        /// </summary>
        void OnMouseUp();
        
        /// <summary>
        /// Method to call when the mouse drag an interactible collider.
        /// </summary>
        void OnMouseDrag();
    }
}
