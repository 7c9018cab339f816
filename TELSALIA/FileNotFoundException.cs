/*
 * Exception whose message always starts with its type name. It shares its name with
 * System.IO.FileNotFoundException, so code importing both namespaces must qualify it.
 */
using System;

namespace TELSALIA
{
    public class FileNotFoundException : Exception
    {
        #region Constructors

        public FileNotFoundException() : base("FileNotFoundException") { }
        public FileNotFoundException(string _message) : base("FileNotFoundException: " + _message) { }

        #endregion
    }
}
