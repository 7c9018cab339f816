/*
 * Each frame places the head target one unit ahead of the head joint, along the camera's forward
 * direction, so the target follows where the camera looks.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;

internal sealed class HeadConstraintObserver : MonoBehaviour
{
    [SerializeField] private Transform m_headJoint;
    [SerializeField] private Transform m_headTarget;
    [SerializeField] private Transform m_camera;

    #region MONO BEHAVIOUR

    private void Awake()
    {
    }

    private void Update()
    {
        m_headTarget.position = m_headJoint.position + m_camera.transform.forward;
    }


    #endregion
}
