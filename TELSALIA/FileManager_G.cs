/*
 * Thin wrappers over DirectoryInfo that list the immediate subdirectories or files of a path as
 * lists.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TELSALIA
{
    public static class FileManager_G
    {
        /// <summary>
        /// Not recursive; a root that does not exist makes GetDirectories throw
        /// DirectoryNotFoundException.
        /// </summary>
        public static List<DirectoryInfo> GetDirectories(string _root)
        {
            return new List<DirectoryInfo>(new DirectoryInfo(_root).GetDirectories());
        }

        public static List<FileInfo> GetFiles(string _root)
        {
            return new List<FileInfo>(new DirectoryInfo(_root).GetFiles());
        }
    }
}
