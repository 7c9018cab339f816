/*
 * Places one arm's hand and five fingers as a group. Awake records the rest pose of each solver,
 * and PlaceHand passes the same target position, or null, to all six. The hand uses the arm tuning
 * and the fingers share a single BoneParams, so a finger asset change affects all five fingers.
 */
using TELSALIA.Input;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.Serialization;

namespace Main
{
    public class PlayerArm : MonoBehaviour
    {
        [Header("Parameters")]
        public Direction_G m_side = default;
        public ArmParams m_armParams = default;
        /// <summary>
        /// Keeps values saved under the old field name when the asset is loaded.
        /// </summary>
        [FormerlySerializedAs("m_fingerParams")]
        public BoneParams m_boneParams = default;

        [Header("Solvers")]
        public HandSolver m_handSolver = default;
        public BoneSolver m_thumbSolver = default;
        public BoneSolver m_indexSolver = default;
        public BoneSolver m_middleSolver = default;
        public BoneSolver m_ringSolver = default;
        public BoneSolver m_pinkySolver = default;

        /// <summary>
        /// Runs in Awake so the rest poses are captured before any PlaceHand call moves a target.
        /// </summary>
        private void Awake()
        {
            m_handSolver.Initialize();
            m_thumbSolver.Initialize();
            m_indexSolver.Initialize();
            m_middleSolver.Initialize();
            m_ringSolver.Initialize();
            m_pinkySolver.Initialize();
        }

        /// <summary>
        /// Meant to be called repeatedly, since each solver moves only one smoothing step per call;
        /// null brings the whole hand back to rest.
        /// </summary>
        public void PlaceHand(Vector3? _position)
        {
            m_handSolver.PlaceBone(m_armParams, _position);
            m_thumbSolver.PlaceBone(m_boneParams, _position);
            m_indexSolver.PlaceBone(m_boneParams, _position);
            m_middleSolver.PlaceBone(m_boneParams, _position);
            m_ringSolver.PlaceBone(m_boneParams, _position);
            m_pinkySolver.PlaceBone(m_boneParams, _position);
        }
    }
}
