using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA
{
    /// <summary>
    /// Splits one text line into fields once, then hands them out in order through a cursor; Read*
    /// methods advance it, *At methods do not.
    /// </summary>
    public class LineReader_G
    {
         // Index de la prochaine caractristique (correspond  l'indice de tableau de la liste,
         // non pas  celui des  des champs de la ligne)
        private int m_curPos;

        // Numro de la ligne
        public int LineNumber { get; } = -1;

        // Contenu
        public string Line { get; } = string.Empty;
        private string[] SplitLine { get; } = new string[0];

        /// <summary>
        /// The four constructors differ only in the separator type passed to string.Split; with
        /// None, empty fields are kept, so "a,,b" gives three fields.
        /// </summary>
        public LineReader_G(int _lineNumber, string _line, char _separator, StringSplitOptions _stringSplitOptions = StringSplitOptions.None)
        {
            LineNumber = _lineNumber;
            Line = _line;
            SplitLine = _line.Split(new char[] { _separator }, _stringSplitOptions);
        }
        public LineReader_G(int _lineNumber, string _line, char[] _separators, StringSplitOptions _stringSplitOptions = StringSplitOptions.None)
        {
            LineNumber = _lineNumber;
            Line = _line;
            SplitLine = _line.Split(_separators, _stringSplitOptions);
        }
        public LineReader_G(int _lineNumber, string _line, string _separator, StringSplitOptions _stringSplitOptions = StringSplitOptions.None)
        {
            LineNumber = _lineNumber;
            Line = _line;
            SplitLine = _line.Split(new string[] { _separator }, _stringSplitOptions);
        }
        public LineReader_G(int _lineNumber, string _line, string[] _separators, StringSplitOptions _stringSplitOptions = StringSplitOptions.None)
        {
            LineNumber = _lineNumber;
            Line = _line;
            SplitLine = _line.Split(_separators, _stringSplitOptions);
        }

        /// <summary>
        /// Extrait les guillemtes de la ligne _line.
        /// </summary>
        /// <param name="line"></param>
        public static void ExtractExternalQuote(ref string line)
        {
            // Strips at most one quote on each side, so "\"\"x\"\"" becomes "\"x\"". A lone "\""
            // is emptied by the first step and the second then sees an empty string.
            if (line.StartsWith("\""))
            {
                line = line.Substring(1, line.Length - 1);
            }
            if (line.EndsWith("\""))
            {
                line = line.Substring(0, line.Length - 1);
            }
        }

        /// <summary>
        /// Extrait les espaces en debut et en fin de la ligne _line.
        /// </summary>
        /// <param name="line"></param>
        public static void ExtractExternalSpaces(ref string line)
        {
            // Only the space character is removed; tabs and other whitespace stay.
            while (line.StartsWith(" "))
            {
                line = line.Substring(1, line.Length - 1);
            }
            while (line.EndsWith(" "))
            {
                line = line.Substring(0, line.Length - 1);
            }
        }

        /// <summary>
        /// Teste si la ligne a d'autres champs
        /// </summary>
        /// <returns></returns>
        public bool HasNext()
        {
            return m_curPos < SplitLine.Length;
        }

        /// <summary>
        /// Retourne le prochain champ en tant que chane de caractres
        /// </summary>
        /// <returns></returns>
         public string ReadString()
        {
            // Quotes are stripped before spaces, so a field like " \"a\" " keeps its quotes; only
            // "\" a \"" ends up as "a". Reading past the last field throws
            // IndexOutOfRangeException and leaves the cursor where it was.
            string line = StringAt(m_curPos);
            ExtractExternalQuote(ref line);
            ExtractExternalSpaces(ref line);
            m_curPos++;
            return line;
        }

        /// <summary>
        /// Retourne le prochain champ en tant que entier
        /// </summary>
        /// <returns></returns>
        public int ReadInt()
        {
            return int.Parse(ReadString());
        }

        /// <summary>
        /// Retourne le prochain champ en tant que nombre d virgule flottante - Gre les virgules franaises.
        /// </summary>
        /// <returns></returns>
        public float ReadFloat()
        {
            // French commas become dots, parsed the same whatever the current culture.
            return float.Parse(ReadString().Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Retourne le prochain champ en tant que boolen
        /// </summary>
        /// <returns></returns>
        public bool ReadBool()
        {
            // Any text other than "true" in any case, including an empty field, gives false rather
            // than an error.
            return ReadString().ToLower().Equals("true");
        }

        public Color ReadColor()
        {
            // The TryParse result is ignored, so an unparseable field yields the default Color
            // (0,0,0,0).
            ColorUtility.TryParseHtmlString(ReadString(), out Color color);
            return color;
        }

        public T ReadEnum<T>()
        {
            // The field is upper-cased before Enum.Parse, so this only matches enum members whose
            // names are all upper case.
            return (T)Enum.Parse(typeof(T), ReadString().ToUpper());
        }

        /// <summary>
        /// The whole field is read first (quotes and outer spaces removed), then split on the inner
        /// separator, and each item trimmed again; empty items are kept.
        /// </summary>
        public List<string> ReadArray(char _separator=',')
        {
            List<string> ret = new List<string>(ReadString().Split(_separator));

            for (int i = 0; i < ret.Count; i++)
            {
                string str = ret[i];
                ExtractExternalSpaces(ref str);
                ret[i] = str;
            }

            return ret;
        }

        /// <summary>
        /// Retourne la chane de caractres situe  l'index _index de la ligne
        /// </summary>
        /// <param name="index">indice de la caractristique dans la ligne </param>
        /// <returns></returns>
        public string StringAt(int index)
        {
            return SplitLine[index];
        }

        /// <summary>
        /// Retourne le champ en tant que entier  l'index _index de la ligne
        /// </summary>
        /// <param name="index">indice de la caractristique dans la ligne </param>
        /// <returns></returns>
        public int IntAt(int index)
        {
            return int.Parse(StringAt(index));
        }

        public bool BoolAt(int index)
        {
            return StringAt(index).ToLower().Equals("true");
        }
  }
}
