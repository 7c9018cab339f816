/*
 * Asset with the arm tuning: all bone settings plus a shoulder angle range, each bound kept within
 * -180 to 180 degrees.
 */
using UnityEngine;

namespace Main
{
    [CreateAssetMenu(menuName = "Main/Create ArmParams", fileName = "ArmParams", order = 0)]
    public class ArmParams : BoneParams
    {
        [Header("Shoulder")]
        [Range(-180f, 180f)]
        public float m_shoulderLowAngle = -15f;

        [Range(-180f, 180f)]
        public float m_shoulderHighAngle = 115f;
    }
}
