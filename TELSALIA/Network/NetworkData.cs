/*
 * Message envelope: source, target, subject and an ordered list of keyed values.
 */
using System.Collections.Generic;

namespace TELSALIA.Network
{
    public class NetworkData
    {
        public string SourceID { get; set; }
        public string TargetID { get; set; }
        public string Subject { get; set; }
        public List<(string Key, object Data)> Data { get; set; } = new();

        /// <summary>
        /// A missing key yields the default tuple, so a reference type comes back null and a value
        /// type throws on the cast.
        /// </summary>
        public T GetData<T>(string _key) => (T)Data.Find(x => x.Key == _key).Data;
        public override string ToString()
        {
            return $"{SourceID} -> {TargetID} : {Subject}";
        }
    }
}
