using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace TELSALIA.Utils
{
    /// <summary>
    /// XML helpers; the readers forbid DTDs and use no resolver, so entity declarations fail and no
    /// external resource is fetched.
    /// </summary>
    public static class Serialization_G
    {
        /// <summary>
        /// Retourne la chane de caractres correspondant  la srialisation d'un objet au format XML
        /// </summary>
        /// <param name="_toSerialize">Objet  srialiser</param>
        /// <returns></returns>
        public static string SerializeObject<T>(T _toSerialize)
        {
            // Uses the runtime type, so a derived object writes its own fields; reading back with
            // typeof(T) must match that type. A null argument throws here.
            XmlSerializer serializer = new XmlSerializer(_toSerialize.GetType());

            using (StringWriter textWriter = new StringWriter())
            {
                serializer.Serialize(textWriter, _toSerialize);
                // StringWriter writes UTF-16, so the XML declaration says utf-16.
                return textWriter.ToString();
            }
        }

        /// <summary>
        /// Retourne un objet correspondant  la dsrialisation d'une chane de caractres correspondant  un objet srialis au format XML
        /// </summary>
        /// <param name="_toDeserialize">String</param>
        /// <returns></returns>
        public static T DeserializeObject<T>(string _toDeserialize)
        {
            // The reader uses typeof(T), so XML written from a derived type may not read back into
            // T.
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (StringReader textReader = new StringReader(_toDeserialize))
            using (XmlReader xmlReader = XmlReader.Create(textReader, CreateReaderSettings()))
            {
                return (T)serializer.Deserialize(xmlReader);
            }
        }

        /// <summary>
        /// Serialise un objet au format XML dans le fichier _fileInfo
        /// </summary>
        /// <param name="_toSerialize">Objet  srialiser</param>
        public static void SerializeIntoFileStream<T>(T _toSerialize, FileInfo _fileInfo, FileMode _fileMode)
        {
            // The file mode decides the outcome: Create truncates, CreateNew fails if the file
            // exists, and Append adds a second document after the first.
            XmlSerializer serializer = new XmlSerializer(_toSerialize.GetType());

            using (FileStream fileStream = new FileStream(_fileInfo.FullName, _fileMode))
            {
                serializer.Serialize(fileStream, _toSerialize);
            }
        }

        /// <summary>
        /// Retourne un objet correspondant a la deserialisation du fichier _fileInfo au format XML
        /// </summary>
        /// <param name="_fileInfo">Fichier</param>
        /// <returns></returns>
        public static T DeserializeFromFileStream<T>(FileInfo _fileInfo)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // Opens the file for reading only; a missing file throws FileNotFoundException.
            using (FileStream fileStream = new FileStream(_fileInfo.FullName, FileMode.Open, FileAccess.Read))
            using (XmlReader xmlReader = XmlReader.Create(fileStream, CreateReaderSettings()))
            {
                return (T)serializer.Deserialize(xmlReader);
            }
        }

        /// <summary>
        /// A new settings object per call, shared by both read paths.
        /// </summary>
        private static XmlReaderSettings CreateReaderSettings()
        {
            return new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };
        }
    }
}
