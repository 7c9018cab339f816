/*
 * Base for file writers. Subclasses implement WriteFile, and two helpers resolve a relative path
 * and file name under Unity's persistent data folder or streaming assets folder. Each helper
 * creates the parent directory if it is absent, then calls WriteFile.
 */
using System.IO;
using UnityEngine;

namespace TELSALIA
{
    public abstract class AbstractWriter_G
    {
        #region Class

        /// <summary>
        /// Neither helper appends this extension, so the file name passed in must already carry its
        /// own.
        /// </summary>
        protected abstract string FileExtension { get; }

        public abstract void WriteFile(FileInfo _fileInfo, object _content, char _breakLine);

        public void WriteFileInPersistentData(string _relativePath, string _fileName, object _content, char _breakLine)
        {
            FileInfo fileInfo = new FileInfo(Path.Combine(Application.persistentDataPath, _relativePath, _fileName));

            string fullPath = fileInfo.Directory.FullName;
            // Creating the directory first keeps WriteFile from failing on a missing folder;
            // CreateDirectory also builds any intermediate folders.
            if (Directory.Exists(fullPath) == false)
            {
                Directory.CreateDirectory(fullPath);
            }

            WriteFile(fileInfo, _content, _breakLine);
        }

        public void WriteFileInStreamingAssets(string _relativePath, string _fileName, object _content, char _breakLine)
        {
            FileInfo fileInfo = new FileInfo(Path.Combine(Application.streamingAssetsPath, _relativePath, _fileName));

            string fullPath = fileInfo.Directory.FullName;
            if (Directory.Exists(fullPath) == false)
            {
                Directory.CreateDirectory(fullPath);
            }

            WriteFile(fileInfo, _content, _breakLine);
        }

        #endregion
    }
}
