/*
 * Data record that adds a NameID to the inherited ID and gives the class value equality on that
 * pair. The ==, != and Equals members and GetHashCode all compare ID and NameID instead of
 * references, and the operators route through Equals.
 */
using TELSALIA;
using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace TELSALIA
{
    public abstract class AbstractNamedData_G : AbstractData_G, IName_G
    {
        #region Accessors and Mutators

        [XmlAttribute("NameID")]
        public int NameID { get; set; } = -1;

        #endregion

        #region Constructors

        protected AbstractNamedData_G() { }
        protected AbstractNamedData_G(int _ID, int _nameID) : base(_ID) 
        {
            NameID = _nameID;
        }

        #endregion

        #region Unity API

        /// <summary>
        /// A null left side equals only a null right side. Otherwise the comparison goes to Equals,
        /// which handles a null right side.
        /// </summary>
        public static bool operator ==(AbstractNamedData_G _a1, AbstractNamedData_G _a2)
        {
            if (_a1 is null)
            {
                return _a2 is null;
            }
            return _a1.Equals(_a2);
        }

        public static bool operator !=(AbstractNamedData_G _a1, AbstractNamedData_G _a2)
        {
            return !(_a1 == _a2);
        }

        #endregion

        #region Public API

        /// <summary>
        /// Any object that is not an AbstractNamedData_G becomes null through the as cast and so
        /// compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as AbstractNamedData_G);

        public bool Equals(AbstractNamedData_G other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other is null)
            {
                return false;
            }

            // The runtime type is not compared, so instances of two different subclasses with the
            // same ID and NameID are equal.
            return ID == other.ID && NameID == other.NameID;
        }

        /// <summary>
        /// XOR of the two int hashes, which are the values themselves; ID 3 with NameID 5 gives 6.
        /// ID 1 with NameID 2 and ID 2 with NameID 1 both hash to 3.
        /// </summary>
        public override int GetHashCode() => ID.GetHashCode() ^ NameID.GetHashCode();

        #endregion
    }
}
