/*
 * Loading screen registered as the ILoading service; it shows a message and an animated row of
 * dots while a scene loads or unloads. ShowLoadingUI fires a show event for the LOADING canvas,
 * starts the dot loop and waits on the show animation. HideLoadingUI stops the loop, waits on the
 * hide animation, clears the message and fires the hide event. LoadScene and UnloadScene wrap a
 * scene operation between the two and keep the screen up until a minimum time has passed.
 */
using TELSALIA.Context.API;
using TELSALIA.Events;
using TELSALIA.Input;
using TELSALIA.Loading.API;
using TELSALIA.SceneManagement;
using TELSALIA.Service;
using TELSALIA.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace TELSALIA.UI
{
    public class CanvasLoading_G : CanvasController_G, ILoading, IService_G
    {
        #region Fields, Properties

        public override string CanvasName { get { return "LOADING"; } }

        [SerializeField] private TextMeshProUGUI m_loadingText;
        [SerializeField] private TextMeshProUGUI m_dotsText;
        [SerializeField, Range(0, 5)] private int m_dotNumber;
        [SerializeField, Range(0f, 2f)] private float m_durationBetweenPoints;
        [SerializeField] private Animator m_canvasAnimator;
        [SerializeField] private AnimationClip m_showCanvasAnimation;
        [SerializeField] private AnimationClip m_hideCanvasAnimation;
        /// <summary>
        /// No other services are listed as dependencies.
        /// </summary>
        List<Type> IService_G.Dependencies => new() { };

        private Coroutine_G LoadingAnimationCoroutine { get; set; }

        #endregion Fields, Properties

        void ILoading.SetDotNumber(int _value)
        {
            m_dotNumber = _value;
        }

        IEnumerator ILoading.LoadScene(string _sceneName, string _text, float _minDuration)
        {
            float startTime = Time.time;

            // The dot count is reset to 3 here, which overrides any value set earlier through
            // SetDotNumber.
            yield return ShowLoadingUI(_text, 3);

            // Loads additively, so scenes that are already open stay loaded.
            yield return SceneManager_G.Instance.LoadSceneAsync(_sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);

            // Time is counted from before the show animation. For example, with _minDuration 5 and
            // showing plus loading taking 2 s, this waits about 3 s more before hiding.
            yield return new WaitUntil(() => _minDuration < Time.time - startTime);

            yield return HideLoadingUI();
        }

        IEnumerator ILoading.UnloadScene(string _sceneName, string _text, float _minDuration)
        {
            float startTime = Time.time;

            yield return ShowLoadingUI(_text, 3);

            yield return SceneManager_G.Instance.UnloadSceneAsync(_sceneName);

            yield return new WaitUntil(() => _minDuration < Time.time - startTime);

            yield return HideLoadingUI();
        }

        // Commands (Rcv)

        #region Commands

        public IEnumerator ShowLoadingUI(string _text, int _dotNumber)
        {
            m_dotNumber = _dotNumber;
            EventSystem_G.FireEvent(new ShowCanvas_Evt(CanvasName));
            m_loadingText.text = _text;
            LoadingAnimationCoroutine.StartCoroutine();

            yield return m_canvasAnimator.WaitForAnimationEnd(m_showCanvasAnimation, () =>
            {
                m_canvasAnimator.SetBool("Show", true);
            });
        }

        public IEnumerator HideLoadingUI()
        {
            Debug.Log("HideLoadingUI");

            LoadingAnimationCoroutine.StopCoroutine();

            yield return m_canvasAnimator.WaitForAnimationEnd(m_hideCanvasAnimation, () =>
            {
                m_canvasAnimator.SetBool("Show", false);
            });

            m_loadingText.text = string.Empty;
            EventSystem_G.FireEvent(new HideCanvas_Evt(CanvasName));
        }
        #endregion Commands

        // Queries

        #region Queries

        public bool IsLoadingUIShown()
        {
            // True while the dot loop runs, which is from ShowLoadingUI until HideLoadingUI.
            return LoadingAnimationCoroutine.IsRunning;
        }

        #endregion Queries

        #region MonoBehaviour

        protected override void Awake()
        {
            // The base Awake runs first so the Canvas is cached and the listeners are registered
            // before this screen is offered as the ILoading service.
            base.Awake();

            // Components
            LoadingAnimationCoroutine = new Coroutine_G(LoadingAnimationAsync);

            // Register
            Services_G.Add<ILoading>(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Services_G.Remove<ILoading>(this);
        }

        #endregion MonoBehaviour

        #region Coroutines

        private IEnumerator LoadingAnimationAsync()
        {
            while (true)
            {
                // Adds one dot per tick until m_dotNumber dots are shown, then clears. For
                // example, with 3 the text cycles through empty, ".", "..", "..." and back to
                // empty.
                if (m_dotsText.text.Length < m_dotNumber)
                {
                    m_dotsText.text += ".";
                }
                else
                {
                    m_dotsText.text = string.Empty;
                }

                yield return new WaitForSeconds(m_durationBetweenPoints);
            }
        }

        #endregion Coroutines
    }
}
