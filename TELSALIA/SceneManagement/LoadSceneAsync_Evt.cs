/*
 * Event payload naming a scene to load, its load mode and the text to show while it loads, all
 * read-only after construction; null is passed to the base event constructor.
 */
using TELSALIA.Events;
using UnityEngine.SceneManagement;

namespace TELSALIA.SceneManagement
{
    public class LoadSceneAsync_Evt : EventInfo_G
    {
        public string Name { get; private set; }
        public LoadSceneMode LoadSceneMode { get; private set; }
        public string LoadingText { get; private set; }

        public LoadSceneAsync_Evt(string _name, LoadSceneMode _loadSceneMode, string _loadingText) : base(null)
        {
            Name = _name;
            LoadSceneMode = _loadSceneMode;
            LoadingText = _loadingText;
        }
    }
}
