/*
 * Node data for a property node: a StringNodeData whose text holds the property name, plus a flag
 * index and a single output port. PortsData wraps that port in a new one-element array on each
 * read.
 */
using SELVILIN.Extensions;
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class PropertyNodeData : StringNodeData
    {
        [SerializeField]
        private PortData _outputPort;
        /// <summary>
        /// Stored exactly as passed in; nothing here checks its range.
        /// </summary>
        [SerializeField]
        private int _flagIndex;

        public int FlagIndex
        {
            get
            {
                return _flagIndex;
            }
        }

        public override PortData[] PortsData
        {
            get
            {
                return new PortData[] { _outputPort };
            }
        }
        public PortData OutputPort
        {
            get
            {
                return _outputPort;
            }
        }

        public PropertyNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, string pPropertyName,int pFlagIndex, PortData pOutputPortData) : base(pGuid, pInputPortGuids, pTitle, Pposition, pPropertyName)
        {
            _flagIndex = pFlagIndex;
            _outputPort = pOutputPortData;
        }
    }
}
