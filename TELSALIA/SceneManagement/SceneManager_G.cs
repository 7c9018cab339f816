using TELSALIA.Events;
using TELSALIA.InstanceGO.API;
using TELSALIA.Loading.API;
using TELSALIA.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TELSALIA.SceneManagement
{
    /**
	 * Singleton class which controles the scenes.
	 */
    public class SceneManager_G : Singleton_G<SceneManager_G>
    {
        //Private

        private Dictionary<string, object> Parameters { get; } = new();

        // Public

        /// <summary>
        /// Return parameter associated to the specific key.
        /// </summary>
        ///
        /// <param name="_key">The key of the object.</param>
        public T GetParameter<T>(string _key)
        {
            // Throws KeyNotFoundException when the key was never set, and InvalidCastException
            // when the stored object is not a T.
            return (T)Parameters[_key];
        }

        /// <summary>
        /// Set parameter associated to a specific key.
        /// </summary>
        ///
        /// <param name="_key">The key of the object.</param>
        /// <param name="_value">Object to set.</param>
        public void SetParameter(string _key, object _value)
        {
            // Overwrites any value already stored under the same key instead of throwing.
            Parameters[_key] = _value;
        }

        /// <summary>
        /// Clear all parameters.
        /// </summary>
        public void ClearParameters()
        {
            Parameters.Clear();
        }

        /// <summary>
        /// Check if a scene is loaded.
        /// </summary>
        ///
        /// <param name="_sceneName">The name of the scene which we want to check.</param>
        ///
        /// <returns>True if scene loaded, false otherwise.</returns>        
        public bool IsSceneLoaded(string _sceneName)
        {
            return SceneManager.GetSceneByName(_sceneName).isLoaded;
        }

        /// <summary>
        /// Unloads every loaded scene except the active one, one after another. Scenes reported as
        /// not loaded are logged and skipped.
        /// </summary>
        public IEnumerator UnloadAllScenes()
        {
            // Obtenir la scène active
            Scene activeScene = SceneManager.GetActiveScene();

            // Récupérer toutes les scènes chargées
            List<Scene> scenesToUnload = new();
            // Scenes are collected first and unloaded afterwards, because unloading inside this
            // loop would shift the indices and shrink sceneCount.
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (scene.isLoaded == false)
                {
                    Debug.LogError($"Scene not loaded: {scene.name}");
                    continue;
                }

                // The active scene always stays loaded.
                if (scene != activeScene)
                {
                    scenesToUnload.Add(scene);
                }
            }

            foreach (Scene sceneToUnload in scenesToUnload)
            {
                // Each unload finishes before the next one starts.
                yield return UnloadSceneAsync(sceneToUnload.name);
            }
        }

        /// <summary>
        /// Unload a scene.
        /// </summary>
        ///
        /// <param name="_sceneName">The name of the scene.</param>
        public Coroutine UnloadSceneAsync(string _sceneName)
        {
            // Returns the Coroutine so callers can yield on it until the unload has finished.
            return API_InstanceGO.Instance.StartDeportedCoroutine(UnloadSceneAsyncCoroutine(_sceneName));
        }

        /// <summary>
        /// Coroutine for unloading a scene.
        /// </summary>
        ///
        /// <param name="_sceneName">The name of the scene.</param>

        private IEnumerator UnloadSceneAsyncCoroutine(string _sceneName)
        {
            Debug.Log($"SceneManager_G > Start UnloadSceneAsyncCoroutine: {_sceneName}");

            AsyncOperation op = SceneManager.UnloadSceneAsync(_sceneName);
            while (op.isDone == false)
            {
                Debug.Log($"Percentage of unloading: {op.progress}");
                yield return null;
            }

            Debug.Log("SceneManager_G > End UnloadSceneAsyncCoroutine");
        }

        /// <summary>
        /// Load a scene asynchronously.
        /// </summary>
        ///
        /// <param name="_sceneName">The name of the scene.</param>
        public IEnumerator LoadSceneAsync(string _sceneName, LoadSceneMode _sceneMode)
        {
            // A scene that is already loaded is not loaded a second time; the call ends without
            // doing anything.
            if (IsSceneLoaded(_sceneName) == true)
            {
                Debug.Log($"SceneManager_G > LoadSceneAsyncCoroutine >> {_sceneName} is already loaded");
                yield break;
            }

            Debug.Log($"SceneManager_G > LoadSceneAsyncCoroutine >> Start: {_sceneName} | {_sceneMode}");

            AsyncOperation op = SceneManager.LoadSceneAsync(_sceneName, _sceneMode);

            while (op.isDone == false)
            {
                yield return null;
            }

            Debug.Log("SceneManager_G > LoadSceneAsyncCoroutine >> End");
        }

        /// <summary>
        /// Load a scene asynchronously with loading canvas.
        /// </summary>
        ///
        /// <param name="_sceneName">The name of the scene.</param>
        public IEnumerator LoadSceneWithLoadingCanvasAsync(string _sceneName, LoadSceneMode _sceneMode, string _loadingText, float _minimumDuration = 5)
        {
            // When the scene is already loaded, the loading screen is never shown.
            if (IsSceneLoaded(_sceneName) == true)
            {
                Debug.Log($"SceneManager_G > LoadSceneAsyncCoroutine >> {_sceneName} is already loaded");
                yield break;
            }

            Debug.Log($"SceneManager_G > LoadSceneAsyncWithLoadingCanvasAsync >> Start: {_sceneName} | {_sceneMode}");

            // The LOADING canvas is enabled before its show animation plays.
            EventSystem_G.FireEvent(new Events.ShowCanvas_Evt("LOADING"));

            yield return Loading.API.API_Loading.Loading.ShowLoadingUI(_loadingText, 3);

            // The timer starts after the show animation, so the animation's time does not count
            // toward the minimum.
            float startTime = Time.time;

            yield return LoadSceneAsync(_sceneName, _sceneMode);

            float durationForLoading = Time.time - startTime;
            // Pads the visible load up to _minimumDuration. Example: a 1.2 s load with the default
            // of 5 waits another 3.8 s, and a 6 s load waits nothing.
            if (durationForLoading < _minimumDuration)
            {
                Debug.Log("SceneManager_G > LoadSceneAsyncWithLoadingCanvasAsync >> Wait for the minimum loading time");

                yield return new WaitForSeconds(_minimumDuration - durationForLoading);
            }

            yield return Loading.API.API_Loading.Loading.HideLoadingUI();

            // The canvas is disabled only after the hide animation, so the animation stays
            // visible.
            EventSystem_G.FireEvent(new Events.HideCanvas_Evt("LOADING"));

            Debug.Log("SceneManager_G > LoadSceneAsyncWithLoadingCanvasAsync >> End");
        }
    }
}
