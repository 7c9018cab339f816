/*
 * XML-serializable record pairing the inherited ID with a string value, stored as the Value
 * attribute under a StringData root; ToString returns the value.
 */
using System.Xml;
using System.Xml.Serialization;

namespace TELSALIA
{
	[XmlRoot("StringData")]
	public class StringData_G : AbstractData_G
    {
        #region Accessors and Mutators

        /// <summary>
        /// Starts as an empty string rather than null unless a value is assigned.
        /// </summary>
        [XmlAttribute("Value")]
        public string Value { get; set; } = string.Empty;

        #endregion

        #region Constructors

        protected StringData_G() { }
        public StringData_G(int _ID, string _value) : base(_ID) 
        {
            Value = _value;
        }

		public override string ToString()
		{
            return Value;
        }
		#endregion

	}
}
