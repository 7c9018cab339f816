/*
 * Base for XML-serialized data records that carry an integer ID, written as the ID attribute, with
 * overridable Map and Unmap hooks that do nothing by default.
 */
using System.Xml.Serialization;

namespace TELSALIA
{
    public abstract class AbstractData_G : IData_G
    {
        #region Accessors and Mutators

        /// <summary>
        /// Stays -1 unless the constructor taking an ID or the setter assigns a value.
        /// </summary>
        [XmlAttribute("ID")]
        public int ID { get; set; } = -1;

        #endregion

        #region Constructors

        protected AbstractData_G() { }
        protected AbstractData_G(int _ID)
        {
            ID = _ID;
        }

        #endregion

        #region Public API

        public virtual void Map() { }
        public virtual void Unmap() { }

        #endregion
    }
}
