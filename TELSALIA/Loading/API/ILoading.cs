/*
 * Declares a loading service. Scene loads and unloads are coroutines that take a display text and
 * a minimum duration, and a loading UI is shown or hidden with a text and a dot count.
 */
using System.Collections;
using TELSALIA.Service;

namespace TELSALIA.Loading.API
{
    public interface ILoading : IService_G
    {
        //////////
        // Core //
        //////////
        
        #region Loading
        
        IEnumerator LoadScene(string _sceneName, string _text, float _minDuration);
        IEnumerator UnloadScene(string _sceneName, string _text, float _minDuration);
        
        #endregion
     
        #region UI
        void SetDotNumber(int _value);
        
        /// <summary>
        /// The text defaults to empty and the dot count to 3.
        /// </summary>
        IEnumerator ShowLoadingUI(string _text = "", int _dotNumber = 3);
        IEnumerator HideLoadingUI();

        bool IsLoadingUIShown();
        #endregion
    }
}
