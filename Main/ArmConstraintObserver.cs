/*
 * Tracks the colliders inside this object's trigger and picks a target point for each of two arms
 * every frame. Trigger enter and exit keep a shared set of colliders and skip two layers. Update
 * prunes stale entries, then runs the same selection for the left arm and then the right. For each
 * arm, the selection takes every collider's closest point to the arm's raycast origin. It hands
 * the arm the nearest point that lies inside its shoulder angle range, or null when no point does.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Main
{
    public class ArmConstraintObserver : MonoBehaviour
    {
        public PlayerParams m_playerParams;
        public PlayerArm m_playerLeftArm;
        public PlayerArm m_playerRightArm;
        /// <summary>
        /// Set of colliders now overlapping the trigger; a collider that enters twice is stored
        /// only once.
        /// </summary>
        private HashSet<Collider> CurrentObservations { get;} = new HashSet<Collider>();

        [Range(0.0f, 0.5f)]
        public float m_minClosestDistance = 0.2f;
        [SerializeField]
        private Transform m_chestJoint;
        void Awake()
        {
        }

        void OnTriggerEnter(Collider _other) 
        {
            if(_other.gameObject.layer == LayerMask.NameToLayer("Ignore Raycast"))
            {
                return;
            }
            if(_other.gameObject.layer == LayerMask.NameToLayer("Character"))
            {
                return;
            }

            CurrentObservations.Add(_other);
        }
        
        void OnTriggerExit(Collider _other) 
        {
            CurrentObservations.Remove(_other);
        }

        void Update()
        {
            // A collider destroyed or disabled inside the trigger sends no exit, so it is dropped
            // here.
            CurrentObservations.RemoveWhere(_collider => _collider == null || !_collider.enabled || !_collider.gameObject.activeInHierarchy);
            UpdateArm(m_playerLeftArm);
            UpdateArm(m_playerRightArm);
        }

        private void UpdateArm(PlayerArm _arm)
        {
            bool availableIsValid = false;
            Vector3? available = null;
            var startTransform = _arm.m_handSolver.m_originRaycast;
            foreach(var _collider in this.CurrentObservations)
            {
                Vector3 closestPoint = _collider.ClosestPoint(startTransform.position);
                Vector3 vectorDir = closestPoint - startTransform.position;
                // Signed yaw about world up from the chest's forward to the point, multiplied by
                // the arm's side value; it must lie strictly between the two shoulder bounds for
                // the point to count as valid.
                float angleHand = (float)_arm.m_side 
                                * Vector3.SignedAngle(this.m_chestJoint.forward, vectorDir, Vector3.up);
                bool currentIsValid = _arm.m_armParams.m_shoulderLowAngle < angleHand 
                                   && angleHand < _arm.m_armParams.m_shoulderHighAngle;
                Debug.DrawLine(startTransform.position, closestPoint, currentIsValid ? Color.yellow : Color.red);

                float currentDistanceToStart = Vector3.Distance(startTransform.position, closestPoint);
                if(currentDistanceToStart < this.m_minClosestDistance)
                {
                    continue;
                }
                // Worked case with a 0.2 minimum and points at 0.1, 0.4 (invalid) and 0.7 (valid):
                // 0.1 is skipped, 0.4 is kept, then 0.7 replaces it because a valid point beats an
                // invalid one; between points of equal validity the nearer one wins.
                if(available == null)
                {
                    available = closestPoint;
                    availableIsValid = currentIsValid;
                    continue;
                }
                if(availableIsValid && !currentIsValid)
                {
                    continue;
                }
                if(currentIsValid && !availableIsValid)
                {
                    available = closestPoint;
                    availableIsValid = currentIsValid;
                    continue;
                }
                if(currentDistanceToStart < Vector3.Distance(startTransform.position, available.Value))
                {
                    available = closestPoint;
                    availableIsValid = currentIsValid;
                    continue;
                }
            }
            // An invalid leftover or no candidate at all clears the hand, so only valid points are
            // ever placed.
            if(!availableIsValid)
            {
                _arm.PlaceHand(null);
                return; 
            }
            Debug.DrawLine(startTransform.position, available.Value, Color.green);
            _arm.PlaceHand(available);
        }
    }
}
