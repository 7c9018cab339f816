using System;
using UnityEngine.Assertions;

namespace Portal
{
    /// <summary>
    /// Names one face of a portal. Compares by value, so a description rebuilt from the same name
    /// and direction finds the same dictionary entry.
    /// </summary>
    [Serializable]
    public struct PortalDescription : IEquatable<PortalDescription>
    {
        public PortalName m_portalName;
        public Direction m_direction;

        /// <summary>
        /// Both the name and the direction must be set.
        /// </summary>
        public void AssertClass()
        {
            Assert.IsTrue(m_portalName != PortalName.NONE, "PortalDescription: no portal name");
            Assert.IsTrue(m_direction != Direction.NONE, $"PortalDescription {m_portalName}: no direction");
        }

        #region Comparison
        public bool Equals(PortalDescription _other) => m_portalName == _other.m_portalName && m_direction == _other.m_direction;
        public override bool Equals(object _obj) => _obj is PortalDescription _other && Equals(_other);
        public override int GetHashCode() => ((int)m_portalName * 3) + (int)m_direction;
        public static bool operator ==(PortalDescription _left, PortalDescription _right) => _left.Equals(_right);
        public static bool operator !=(PortalDescription _left, PortalDescription _right) => !_left.Equals(_right);
        #endregion

        public override string ToString() => $"{m_portalName}_{m_direction}";
    }
}
