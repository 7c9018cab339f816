/*
 * Inspector-edited tuning that a BoneSolver reads on every placement call: two curves turn a
 * distance into an IK weight, and the other values set ray reach, surface offset, SmoothDamp times
 * and a Slerp fraction.
 */
using UnityEngine;

namespace Main
{
    [CreateAssetMenu(menuName = "Main/Create FingerParams", fileName = "FingerParams", order = 1)]
    public class BoneParams : ScriptableObject
    {
        [Header("Position")]
        public AnimationCurve m_positionAnimationCurve;

        [Header("Rotation")]
        public AnimationCurve m_rotationAnimationCurve;

        [Header("Target")]
        [Range(0.01f, 1f)]
        public float m_raycastDistance = 0.1f;

        /// <summary>
        /// When the target is closer than this to its goal point, the solver snaps it there instead
        /// of smoothing.
        /// </summary>
        [Range(0f, 0.05f)]
        public float m_clampTargetDistance = 0.001f;

        [Range(0.01f, 1f)]
        public float m_positionWeightSmooth = 0.2f;

        [Range(0.01f, 10f)]
        public float m_positionSmooth = 0.2f;

        [Range(0.01f, 10f)]
        public float m_positionResetSmooth = 0.2f;

        [Range(0.001f, 0.1f)]
        public float m_offsetPositionDistance = 0.01f;

        [Range(0.01f, 1f)]
        public float m_rotationWeightSmooth = 0.2f;

        /// <summary>
        /// Slerp fraction applied on every call, so 0.9 covers 90% of the remaining angle each
        /// time.
        /// </summary>
        [Range(0f, 1f)]
        public float m_rotationLerp = 0.9f;
    }
}
