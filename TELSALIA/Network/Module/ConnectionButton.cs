/*
 * Serializable holder for the Animator of a connection button's logo.
 */
using UnityEngine;

namespace TELSALIA.Network.Module
{
    [System.Serializable]
    public struct ConnectionButton
    {
        public Animator m_logoAnimator;
    }
}
