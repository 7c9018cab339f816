namespace TELSALIA
{
    /// <summary>
    /// Data that has an integer ID and can be mapped into and out of a ScriptableObject. Map and
    /// Unmap are expected to be called as a pair.
    /// </summary>
    public interface IData_G
    {
        ///////////
        // Props //
        ///////////
        
        /// <summary>
        /// ID of this data.
        /// </summary>
        int ID { get; } // Get
  
        ////////////
        // Method //
        ////////////
        
        /// <summary>
        /// Map data inside ScriptableObject.
        /// </summary>
        void Map();
        
        /// <summary>
        /// Unmap data inside ScriptableObject.
        /// </summary>
        void Unmap();
    }
}
