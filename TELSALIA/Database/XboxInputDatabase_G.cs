/*
 * Named database of Xbox input entries that also keeps a lookup from each XboxInput_G to its
 * entry. The lookup is filled only in MapDatas, after the base builds the ID map, so entries added
 * later through AddData are found by ID but not by input.
 */
using TELSALIA.Input;
using System.Collections.Generic;

namespace TELSALIA.Database
{
    public class XboxInputDatabase_G : AbstractNamedDatabase_G<XboxInputData_G>
    {
        private Dictionary<XboxInput_G, XboxInputData_G> XboxInputMapping { get; set; } = new Dictionary<XboxInput_G, XboxInputData_G>();

        public override void MapDatas()
        {
            base.MapDatas();

            foreach (XboxInputData_G data in GetDatas())
            {
                // Dictionary.Add throws if two entries name the same input.
                XboxInputMapping.Add(data.XboxInput, data);
            }
        }

        public XboxInputData_G GetInputMapping(XboxInput_G _xboxInput)
        {
            if(XboxInputMapping.TryGetValue(_xboxInput, out XboxInputData_G _data))
            {
                return _data;
            }

            throw new MissingDataException(_xboxInput.ToString());
        }
    }
}
