namespace TELSALIA
{
    /// <summary>
    /// Receives a click made on an interactible object.
    /// </summary>
    public interface IClickable_G
    {
        //////////
        // Core //
        //////////
        
        /// <summary>
        /// Method to call when the user click on an interactible.
        /// </summary>
        void OnClickInteractible();
    }
}
