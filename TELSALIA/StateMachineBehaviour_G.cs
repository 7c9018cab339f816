/*
 * Animator state behaviour that times one serialized AnimationClip. Entering the state starts a
 * coroutine on a shared host that fires a start event, waits the clip length and then fires an end
 * event. If the state is left before then, the coroutine is stopped and the end event fires at
 * exit instead. The running coroutine is tracked so that re-entry or exit can cancel it.
 */
using TELSALIA.Events;
using System.Collections;
using UnityEngine;
using TELSALIA.InstanceGO.API;

namespace TELSALIA
{
    public class StateMachineBehaviour_G : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            StartStateCoroutine(animator);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Null means the timed run already fired its end event, so exit adds nothing.
            if (StateCoroutine == null)
            {
                return;
            }

            StopStateCoroutine();
            EventSystem_G.FireEvent(new AnimationEnd_Evt(animator, m_animationClip.name), true);
        }

        void StartStateCoroutine(Animator _animator)
        {
            // Cancels any earlier run, so only one coroutine is tracked per behaviour instance.
            StopStateCoroutine();
            StateCoroutine = API_InstanceGO.Instance.StartDeportedCoroutine(StateCoroutineInternal(_animator));
        }

        void StopStateCoroutine()
        {
            if (StateCoroutine == null)
            {
                return;
            }

            // The null-conditional skips the stop when no host instance exists, and the field is
            // cleared either way.
            API_InstanceGO.Instance?.StopDeportedCoroutine(StateCoroutine);
            StateCoroutine = null;
        }

        private IEnumerator StateCoroutineInternal(Animator _animator)
        {
            EventSystem_G.FireEvent(new AnimationStart_Evt(m_animationClip.name));

            // Waits in scaled time, so Time.timeScale changes the wait; the Animator speed is not
            // taken into account.
            yield return new WaitForSeconds(m_animationClip.length);

            EventSystem_G.FireEvent(new AnimationEnd_Evt(_animator, m_animationClip.name));

            // Clearing the field marks completion, so OnStateExit does not fire a second end
            // event.
            StateCoroutine = null;
        }

        [SerializeField]
        private AnimationClip m_animationClip;

        Coroutine StateCoroutine;
    }
}
