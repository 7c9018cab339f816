/*
 * Hand version of the solver: the ray runs from its origin toward the requested position, world up
 * sets the roll, and both weights come from the distance between the ray origin and the goal point
 * rather than from how far the target still has to travel.
 */
using UnityEngine;

namespace Main
{
    [System.Serializable]
    public class HandSolver : BoneSolver
    {
        /// <summary>
        /// The ray still reaches only m_raycastDistance, so a position farther away resets the
        /// hand.
        /// </summary>
        protected override Vector3 GetRaycastDirection(Vector3 _position)
        {
            return (_position - m_originRaycast.position);
        }


        protected override Vector3 GetRaycastUp()
        {
            return Vector3.up;
        }

        protected override float GetPositionWeightValue(AnimationCurve _curve, Vector3 _targetPosition)
        {
            return _curve.Evaluate(Vector3.Distance(m_originRaycast.position, _targetPosition));
        }

        protected override float GetRotationWeightValue(AnimationCurve _curve, Vector3 _targetPosition)
        {
            return _curve.Evaluate(Vector3.Distance(m_originRaycast.position, _targetPosition));
        }
    }
}
