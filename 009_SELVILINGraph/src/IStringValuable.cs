/*
 * A graph value that also has a readable and writable string form.
 */
using UnityEngine;

namespace SELVILIN.Graph
{
    public interface IStringValuable : IValuable
    {
        public const string OBJECT_NULL_STRING = "null";
        string StringValue { get; set; }
    }
}
