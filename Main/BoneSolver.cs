/*
 * Moves the target of one two-bone IK constraint onto a surface found by a short raycast, and
 * returns it to its rest pose when no surface is given or hit. Initialize records the target pose
 * relative to the joint. PlaceBone is then called repeatedly, and each call is one smoothing step
 * for position, rotation and both constraint weights. The velocity fields carry SmoothDamp state
 * between calls. Subclasses change the ray direction, the up vector and how weights are read from
 * the curves.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;

namespace Main
{
    [System.Serializable]
    public class BoneSolver
    {
        public Transform m_joint     = default;
        public TwoBoneIKConstraint m_rig = default;


        private float m_weightPositionRef = default;
        private float m_weightRotationRef = default;

        public Transform m_target         = default;
        public Transform m_originRaycast  = default;

        /// <summary>
        /// Rest pose of the target in the joint's local space, so the reset point follows the joint
        /// as it moves.
        /// </summary>
        private Vector3 InitialTargetToJointPosition { get; set; } = Vector3.zero;
        private Vector3 m_positionRef = Vector3.zero;

        private Quaternion InitialTargetLocalRotation { get; set; } = Quaternion.identity;


        /// <summary>
        /// Must run before the first PlaceBone, while the target is still at rest, because
        /// ResetBone returns to the pose captured here.
        /// </summary>
        public void Initialize()
        {
            InitialTargetToJointPosition = m_joint.InverseTransformPoint(m_target.position);
            InitialTargetLocalRotation = Quaternion.Inverse(m_joint.rotation) * m_target.rotation;
        }

        /// <summary>
        /// A null position, or a ray that hits nothing within m_raycastDistance, sends the bone
        /// toward its rest pose and fades both weights toward zero.
        /// </summary>
        public void PlaceBone(BoneParams _boneParams, Vector3? _position)
        {
            if(_position == null)
            {
                ResetBone(_boneParams);
                return;
            }    

            // Leaves out the Character and Ignore Raycast layers, so the ray never stops on the
            // character's own colliders.
            int layerMask = ~LayerMask.GetMask("Character", "Ignore Raycast");

            if (Physics.Raycast(m_originRaycast.position, GetRaycastDirection(_position.Value), out RaycastHit raycastHit, _boneParams.m_raycastDistance, layerMask) == false)
            {
                ResetBone(_boneParams);
                return;
            }

            // Lifts the goal off the surface along its normal; with the default 0.01 the target
            // sits one centimetre out from the hit point.
            Vector3 targetPosition = raycastHit.point + raycastHit.normal * _boneParams.m_offsetPositionDistance;
            // Weights are read before the target moves, so the base curves get the gap between the
            // current target and the new goal point.
            float positionWeight = GetPositionWeightValue(_boneParams.m_positionAnimationCurve, targetPosition);
            float rotationWeight = GetRotationWeightValue(_boneParams.m_rotationAnimationCurve, targetPosition);

            if (Vector3.Distance(m_target.position, targetPosition) < _boneParams.m_clampTargetDistance)
            {
                m_target.position = targetPosition; // Clamp SmoothDamp behaviour that moving target from the back of the character
            }
            else
            {
                // m_positionRef is shared with ResetBone, so switching between placing and
                // resetting keeps the current velocity.
                m_target.position = Vector3.SmoothDamp(m_target.position, targetPosition, ref m_positionRef, _boneParams.m_positionSmooth);
            }

            // Forward is turned into the surface against the normal, with the ray origin's up (or
            // world up in HandSolver) as roll reference.
            Quaternion targetRotation = Quaternion.LookRotation(-raycastHit.normal, GetRaycastUp());
            m_target.rotation = Quaternion.Slerp(m_target.rotation, targetRotation, _boneParams.m_rotationLerp);

            // Each weight has its own velocity field, so position and rotation weights ease in at
            // separate rates.
            m_rig.data.targetPositionWeight = Mathf.SmoothDamp(m_rig.data.targetPositionWeight, positionWeight, ref m_weightPositionRef, _boneParams.m_positionWeightSmooth);
            m_rig.data.targetRotationWeight = Mathf.SmoothDamp(m_rig.data.targetRotationWeight, rotationWeight, ref m_weightRotationRef, _boneParams.m_rotationWeightSmooth);
        }

        /// <summary>
        /// Same steps as PlaceBone but toward the rest pose, using m_positionResetSmooth and target
        /// weights of 0, so the rig fades back to the animation.
        /// </summary>
        private void ResetBone(BoneParams _boneParams)
        {
            m_target.position = Vector3.SmoothDamp(m_target.position, m_joint.TransformPoint(InitialTargetToJointPosition), ref m_positionRef, _boneParams.m_positionResetSmooth);
            m_target.rotation = Quaternion.Slerp(m_target.rotation, m_joint.rotation * InitialTargetLocalRotation, _boneParams.m_rotationLerp);

            m_rig.data.targetPositionWeight = Mathf.SmoothDamp(m_rig.data.targetPositionWeight, 0f, ref m_weightPositionRef, _boneParams.m_positionWeightSmooth);
            m_rig.data.targetRotationWeight = Mathf.SmoothDamp(m_rig.data.targetRotationWeight, 0f, ref m_weightRotationRef, _boneParams.m_rotationWeightSmooth);
        }

        /// <summary>
        /// The base ray always points along the origin's forward axis; the requested position only
        /// decides whether a ray is cast.
        /// </summary>
        protected virtual Vector3 GetRaycastDirection(Vector3 _position)
        {
            return m_originRaycast.forward;
        }

        protected virtual Vector3 GetRaycastUp()
        {
            return m_originRaycast.up;
        }

        /// <summary>
        /// Example: a goal 0.05 away from the current target gives the curve value at 0.05.
        /// </summary>
        protected virtual float GetPositionWeightValue(AnimationCurve _curve, Vector3 _targetPosition)
        {
            return _curve.Evaluate(Vector3.Distance(_targetPosition, m_target.position));
        }

        protected virtual float GetRotationWeightValue(AnimationCurve _curve, Vector3 _targetPosition)
        {
            return _curve.Evaluate(Vector3.Distance(_targetPosition, m_target.position));
        }
    }
}
