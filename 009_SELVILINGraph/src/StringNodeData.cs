/*
 * Node data that carries one text value alongside the base node fields. The shorter constructor
 * leaves Text null in a freshly built object.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class StringNodeData : NodeData
    {
        [SerializeField]
        private string _text;

        public string Text
        {
            get
            {
                return _text;
            }
        }

        public StringNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, string pText) : base(pGuid, pInputPortGuids, pTitle, Pposition)
        {
            _text = pText;
        }

        /// <summary>
        /// Text stays null here, so callers that need text must use the other constructor.
        /// </summary>
        public StringNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition) : base(pGuid, pInputPortGuids, pTitle, Pposition)
        {
        }
    }
}
