/*
 * Exception for missing data, with a type-name-prefixed message built from either free text or a
 * numeric ID.
 */
using System;

namespace TELSALIA
{
    public class MissingDataException : Exception
    {
        public MissingDataException(string _message) : base("MissingDataException: " + _message) { }
        public MissingDataException(int _ID) : base("MissingDataException | ID: " + _ID.ToString())
		{
		}
    }
}
