// Replacement of the Parse client SDK written for this project (in-process, in-memory); it is not the
// real Parse library.
using System;

namespace Parse
{
    /// <summary>
    /// Error reported by this in-process Parse replacement (unknown cloud function, fetch of an unsaved
    /// object, ...).
    /// </summary>
    public class ParseException : Exception
    {
        public ParseException(string message) : base(message)
        {
        }

        public ParseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
