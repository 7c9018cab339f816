/*
 * Wraps an optional Action delegate behind an active flag. Action invokes the delegate right away,
 * but only while active. WaitUntilIsActive is a coroutine that waits for the flag to turn true and
 * then invokes it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace TELSALIA
{
    public class Action_G
    {
        #region Accessors and Mutators

        public bool HasAction => m_action != null;

        #endregion

        #region Public API

        public void Desactivate()
        {
            m_isActive = false;
        }

        public void Activate()
        {
            m_isActive = true;
        }

        /// <summary>
        /// Does nothing while deactivated or when no delegate is set; calls made while inactive are
        /// dropped, not queued.
        /// </summary>
        public void Action()
        {
            if (m_isActive == false)
            {
                return;
            }
            if (m_action != null)
            {
                m_action();
            }
        }

        /// <summary>
        /// Must run as a coroutine. The delegate is read after the wait, so a delegate assigned in
        /// the meantime is the one called.
        /// </summary>
        public IEnumerator WaitUntilIsActive()
        {
            yield return new WaitUntil(() => m_isActive);
            if (m_action != null)
            {
                m_action();
            }
        }
        #endregion

        #region Variables

        public Action m_action;
        /// <summary>
        /// Starts true, so a new instance runs its delegate until Desactivate is called.
        /// </summary>
        public bool m_isActive = true;

        #endregion
    }
}
