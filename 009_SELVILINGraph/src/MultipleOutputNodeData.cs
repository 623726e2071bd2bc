/*
 * Node data for a node with any number of output ports. PortsData returns the stored array itself
 * rather than a copy, and a null array given to the constructor comes back as null.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class MultipleOutputNodeData : NodeData
    {
        [SerializeField]
        private PortData[] _outputPorts;

        public override PortData[] PortsData
        {
            get
            {
                return _outputPorts;
            }
        }

        public MultipleOutputNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, PortData[] pOutputPortDatas)
        : base(pGuid, pInputPortGuids, pTitle, Pposition)
        {
            _outputPorts = pOutputPortDatas;
        }
    }
}
