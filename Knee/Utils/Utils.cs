namespace Knee.Utils
{
    public static class Utils
    {
        /// <summary>
        /// The KNEE project's game manager, set while it lives.
        /// </summary>
        public static GameManager_K GameManager { get; set; }
    }
}
