/*
 * Exception with no message of its own, carrying only its type and stack trace.
 */
using System;

namespace TELSALIA
{
    public class AlgorithmIssueException : Exception
    {
        public AlgorithmIssueException() : base() { }
    }
}
