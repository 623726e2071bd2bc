/*
 * Node data with exactly one output port. PortsData builds a new one-element array on each call,
 * while OutputPort hands back the stored port directly. A null port is kept as an element, not
 * dropped.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class OutputNodeData : NodeData
    {
        [SerializeField]
        private PortData _outputPort;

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

        public OutputNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, PortData pOutputPortData) : base(pGuid, pInputPortGuids, pTitle, Pposition)
        {
            _outputPort = pOutputPortData;
        }
    }
}
