namespace TELSALIA
{
    /// <summary>
    /// Paired callbacks that an interactible gets when it is turned on and turned off.
    /// </summary>
    public interface IEnable_G
    {
        //////////
        // Core //
        //////////
        
        /// <summary>
        /// Method to call when enable an interactible.
        /// </summary>
        void OnEnableInteractible();

        /// <summary>
        /// Method to call when disable an interactible.
        /// </summary>
        void OnDisableInteractible();
    }
}
