/*
 * Named data entry that also records which XboxInput_G it maps; the parameterless constructor
 * serves XML deserialization and new() constraints.
 */
using TELSALIA.Input;
using System.Xml.Serialization;
using UnityEngine;

namespace TELSALIA.Database
{
    [XmlRoot("InputData")]
    public class XboxInputData_G : AbstractNamedData_G
    {
        public XboxInputData_G() : base()
        {
        }

        public XboxInputData_G(int _ID, int _nameID) : base(_ID, _nameID)
        {
        }

        public XboxInput_G XboxInput {  get; set; }
    }
}
