/*
 * Application exception that can carry an ErrorNumbers code with its message; only the
 * two-argument constructor sets that code.
 */
using System;

namespace CyraLor.classes
{
    class CTDException : Exception
    {
        public CTDException() { }
        public CTDException(string message) : base(message)
        { }
        public CTDException(ErrorNumbers errorNumber, string message) : base(message)
        {
            ErrorNumber = errorNumber;
        }
        public ErrorNumbers ErrorNumber { set; get; }
    }
}
