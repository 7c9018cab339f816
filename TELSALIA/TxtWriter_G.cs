/*
 * Writes text to a file line by line. The object overload casts the content to string. The string
 * overload opens a StreamWriter at the path and writes each piece of the content, split on the
 * given break character, as its own line.
 */
using System.IO;
using UnityEngine;

namespace TELSALIA
{
    public class TxtWriter_G : AbstractWriter_G
    {
        #region Accessors and Mutators

        protected override string FileExtension => ".txt";

        #endregion

        #region Public API

        public override void WriteFile(FileInfo _fileInfo, object _content, char _breakLine)
        {
            // Content that is not a string makes the cast throw InvalidCastException.
            WriteFile(_fileInfo, (string)_content, _breakLine);
        }

        public void WriteFile(FileInfo _fileInfo, string _content, char _breakLine)
        {
            StreamWriter streamWriter = default;
            try
            {
                Debug.Log("TxtWriter > CreateFile: " + _fileInfo.FullName);
                // A StreamWriter opened on a path overwrites any existing file; if opening fails,
                // the error is logged and nothing is written.
                streamWriter = new StreamWriter(_fileInfo.FullName);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
                return;
            }
            ProcessFileWriting(streamWriter, _content, _breakLine);
            streamWriter.Close();
        }

        void ProcessFileWriting(StreamWriter _writer, string _text, char _breakLine)
        {
            // RemoveEmptyEntries drops blank lines, so a, an empty line and b write two lines.
            // Each line ends with WriteLine's platform newline, not _breakLine.
            foreach (string line in _text.Split(new[] { _breakLine }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                _writer.WriteLine(line);
            }
        }

        #endregion
    }
}
