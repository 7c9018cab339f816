using TELSALIA.Input;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TELSALIA
{
    /// <summary>
    /// Opens a confirmation panel on the Start button; yes reloads scene 0, no resumes.
    /// </summary>
    public class Manager_G : MonoBehaviour
    {
        public bool m_allowConfirmPanel = false;
        public GameObject m_confirmPanel = null;

        private bool m_hasAnswer = false;
        private bool m_isPositiveAnswer = false;
        private CombinaisonsController_G InputStateController { get; } = new CombinaisonsController_G("Manager_G");
        public float m_customTimeScale = 1;

        protected virtual void Awake()
        {
            InputStateController.RegisterOnStart(XboxInput_G.XBOX_BUTTON_START, OnButtonStartDown);
            InputStateController.StartListening();
        }

        private void OnDestroy()
        {
            InputStateController.StopListening();
            InputStateController.UnregisterOnStart(XboxInput_G.XBOX_BUTTON_START, OnButtonStartDown);
        }

        private void OnButtonStartDown(CombinationData_G _data)
        {
            // Each press starts a new coroutine; one started while the panel is open ends at once.
            StartCoroutine(ConfirmationPanel(m_confirmPanel, PositiveAnswer, NegativeAnswer, true));
        }

        private IEnumerator ConfirmationPanel(GameObject panelGameobject, System.Action PositiveEvent, System.Action NegativeEvent, bool pauseGame = false)
        {
            // With the panel disabled nothing is paused or shown.
            if (!m_allowConfirmPanel)
            {
                yield break;
            }

            // An open panel already has its wait on the answer flags.
            if (panelGameobject.activeSelf)
            {
                yield break;
            }

            // Cleared first so an answer left over from an earlier panel does not close this one
            // at once.
            m_hasAnswer = false;

            if (pauseGame)
            {
                PauseGame();
            }

            panelGameobject.SetActive(true);

            // Delegates
            yield return new WaitUntil(() =>
            {
                return m_hasAnswer;
            });

            panelGameobject.SetActive(false);

            // On yes the pause is never lifted here; the reload to scene 0 replaces this scene.
            if (m_isPositiveAnswer)
            {
                EndGame();
            }
            else if (pauseGame)
            {
                ResumeGame();
            }
        }

        public void PositiveAnswer()
        {
            m_hasAnswer = true;
            m_isPositiveAnswer = true;
        }

        public void NegativeAnswer()
        {
            m_hasAnswer = true;
            m_isPositiveAnswer = false;
        }



        /// <summary>
        /// Fonction qui va changer la scène menu , a pour but d'etre afficher sur UI
        /// </summary>
        public void EndGame()
        {
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Fonction pauser le jeu
        /// </summary>
        public void PauseGame()
        {
            // Only this field changes; Time.timeScale is untouched, so only code reading
            // m_customTimeScale is paused.
            m_customTimeScale = 0;
        }

        /// <summary>
        /// Fonction reprendre le jeu
        /// </summary>
        public void ResumeGame()
        {
            m_customTimeScale = 1;
        }
    }
}
