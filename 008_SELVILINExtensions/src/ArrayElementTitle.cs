using UnityEngine;

namespace SELVILIN.Extensions
{
    /// <summary>
    /// Inspector only: titles each element of the array with the value of its field named
    /// ElementTitleVar.
    /// </summary>
    public class ArrayElementTitle : PropertyAttribute
    {
        public string ElementTitleVar;

        public ArrayElementTitle(string pElementTitleVar)
        {
            ElementTitleVar = pElementTitleVar;
        }
    }
}
