/*
 * Reads text line by line through a subclass's ProcessFileReading coroutine, taking the text from
 * a file resolved by folder location and relative path, or from an in-memory string. ReadFileFrom
 * and ReadContent run that coroutine to completion synchronously, while ReadFile returns an
 * enumerator for the caller to step.
 */
using System.Collections;
using System.IO;
using UnityEngine;

namespace TELSALIA
{
    /// <summary>
    /// Base reader; SkipLineNumber header lines are skipped before content is processed.
    /// </summary>
    public abstract class AbstractReader_G
    {
        #region Constructors

        protected AbstractReader_G(int skipLineNumber)
        {
            SkipLineNumber = skipLineNumber;
        }

        #endregion

        #region Class

        protected int SkipLineNumber { get; }

        protected abstract string FileExtension { get; }

        public void ReadFileFrom(Utils.FolderLocation _folderLocation, string _relativeFilePath)
        {
            string fileName = Utils.Utils_G.GetAbsolutePath(_folderLocation, _relativeFilePath);
            // Read to the end here, nested enumerators included.
            Run(ReadFile(new FileInfo(fileName)));
        }

        /// <summary>
        /// Steps through nested enumerators depth-first; other yielded values such as null are
        /// ignored.
        /// </summary>
        private static void Run(IEnumerator _enumerator)
        {
            while (_enumerator.MoveNext()) if (_enumerator.Current is IEnumerator inner) Run(inner);
        }

        public IEnumerator ReadFile(FileInfo _fileInfo)
        {
            Debug.Log("AbstractReader > ReadFile: " + _fileInfo.FullName);
            using StreamReader streamReader = new StreamReader(_fileInfo.FullName);
            // The reader is disposed once this enumerator moves past the yield, so the yielded
            // enumerator must be finished before MoveNext is called again.
            yield return ProcessFileReading(streamReader, SkipLineNumber);
        }

        public abstract IEnumerator ProcessFileReading(StreamReader _streamReader, int _skipLineNumber);

        /// <summary>
        /// The content is encoded as ASCII, so characters outside that range become '?'.
        /// </summary>
        public void ReadContent(string _content)
        {
            using MemoryStream stream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(_content));
            using StreamReader streamReader = new StreamReader(stream);
            Run(ProcessFileReading(streamReader, SkipLineNumber));
        }

        #endregion
    }
}
