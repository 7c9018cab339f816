/*
 * Plays the logo sequence when a ShowLogos_Evt arrives and fires ShowLogosEnded_Evt once it is
 * over. Awake registers the component as API_Logo.Logo and as the event listener, and OnDestroy
 * undoes both. The sequence fires ShowCanvas_Evt for the CANVAS_LOGOS canvas, waits through
 * Utils_G.WaitForAnimationEnd on the show animation, passing TriggerAnimatorShow, which sets the
 * animator's Show trigger, then fires HideCanvas_Evt for the same canvas.
 */
using TELSALIA.Events;
using TELSALIA.Logo.API;
using TELSALIA.Utils;
using System.Collections;
using UnityEngine;

namespace TELSALIA.Logo.Module
{
    public class LogoManager_G : MonoBehaviour, ILogo_G
    {
        private const string ANIMATOR_TRIGGER_SHOW = "Show";

        [SerializeField]
        private Animator m_logoAnimator;
        [SerializeField]
        private AnimationClip m_showAnimation;

        private void Awake()
        {
            API_Logo.Logo = this;
            EventSystem_G<ShowLogos_Evt>.Instance.RegisterListener(ShowLogos_Rcv);
        }

        private void OnDestroy()
        {
            API_Logo.Logo = null;
            EventSystem_G<ShowLogos_Evt>.Instance.UnregisterListener(ShowLogos_Rcv);
        }

        /// <summary>
        /// Plays the logo sequence on request, then tells that it has ended.
        /// </summary>
        private void ShowLogos_Rcv() => StartCoroutine(ShowLogosAsync());

        private IEnumerator ShowLogosAsync()
        {
            // The end event fires only after the hide event, so listeners run once the hide
            // request has been sent.
            yield return ((ILogo_G)this).ShowHideLogoAsync();
            EventSystem_G.FireEvent(new ShowLogosEnded_Evt());
        }

        IEnumerator ILogo_G.ShowHideLogoAsync()
        {
            EventSystem_G.FireEvent(new ShowCanvas_Evt(CanvasLogo_G.LOGO), true);
            yield return Utils_G.WaitForAnimationEnd(m_logoAnimator, m_showAnimation, TriggerAnimatorShow);
            EventSystem_G.FireEvent(new HideCanvas_Evt(CanvasLogo_G.LOGO), true);
        }

        private void TriggerAnimatorShow()
        {
            m_logoAnimator.SetTrigger(ANIMATOR_TRIGGER_SHOW);
        }
    }
}
