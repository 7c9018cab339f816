using System;

namespace TELSALIA
{
    // To assert critical error that should not happen
    // This is a programm error
    public class ShouldNotHappenedException : Exception
    {
        #region Constructors
        public ShouldNotHappenedException() : base("ShouldNotHappenedException") { }

        /// <summary>
        /// The object is formatted into the message through its ToString.
        /// </summary>
        public ShouldNotHappenedException(object _object)
            : base(string.Format("{0}: {1}", nameof(ShouldNotHappenedException), _object)) { }
        public ShouldNotHappenedException(string _message) : base("ShouldNotHappenedException: " + _message) { }
        #endregion
    }
}
