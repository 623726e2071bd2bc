/*
 * Node data for an arithmetic operation, holding one output port plus the ArithmeticOperationData
 * that describes the operation, both stored as given.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class OperationNodeData : NodeData
    {
        [SerializeField]
        private PortData _outputPort;
        [SerializeField]
        private ArithmeticOperationData _operationData;

        /// <summary>
        /// Wraps the single output port in a new one-element array on each read, so code that loops
        /// over PortsData handles it like multi-output nodes. A null port gives an array holding
        /// null.
        /// </summary>
        public override PortData[] PortsData
        {
            get
            {
                return new PortData[] { _outputPort };
            }
        }
        public ArithmeticOperationData OperationData
        {
            get
            {
                return _operationData;
            }
        }

        public PortData OutputPort
        {
            get
            {
                return _outputPort;
            }
        }

        public OperationNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, PortData pOutputPortData, ArithmeticOperationData pOperationData) : base(pGuid, pInputPortGuids, pTitle, Pposition)
        {
            _outputPort = pOutputPortData;
            _operationData = pOperationData;
        }

    }
}
