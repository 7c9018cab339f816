using System;

namespace TELSALIA
{
    // Exception is a hole in the code we should never enter
    // This is a programm error
    public class NotHandledException : Exception
    {
        #region Constructors

        public NotHandledException() : base("NotHandledException") { }

        /// <summary>
        /// The object is formatted into the message through its ToString.
        /// </summary>
        public NotHandledException(object _object)
            : base(string.Format("{0}: {1}", nameof(NotHandledException), _object)) { }
        public NotHandledException(string _message) : base("NotHandledException: " + _message) { }

        #endregion
    }
}
