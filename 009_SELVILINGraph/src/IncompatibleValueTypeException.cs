/*
 * Plain exception that only passes its message to the base Exception.
 */
using System;

namespace SELVILIN.Graph
{
    public class IncompatibleValueTypeException : Exception
    {
        public IncompatibleValueTypeException(string message) : base(message)
        {

        }
    }
}
