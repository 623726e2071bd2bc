/*
 * Branching node data that keeps a ConditionData together with a true output port and a false
 * output port.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class ConditionalNodeData : NodeData
    {
        [SerializeField] private PortData _outputTruePort;
        [SerializeField] private PortData _outputFalsePort;
        [SerializeField] private ConditionData _conditionData;

        /// <summary>
        /// The order is fixed as true then false, so index 0 of PortsData is the true branch and
        /// index 1 the false one; a new array is built on each read.
        /// </summary>
        public override PortData[] PortsData => new PortData[] { _outputTruePort, _outputFalsePort };

        public ConditionData ConditionData => _conditionData;
        public PortData OutputTruePort => _outputTruePort;
        public PortData OutputFalsePort => _outputFalsePort;

        public ConditionalNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, PortData pOutputTruePortData, PortData pOutputFalsePortData, ConditionData pConditionData) : base(pGuid, pInputPortGuids, pTitle, Pposition)
        {
            _outputTruePort = pOutputTruePortData;
            _outputFalsePort = pOutputFalsePortData;
            _conditionData = pConditionData;
        }
    }
}
