/*
 * Node holding a literal value as a string in its StringNodeData base, with ValueType saying how
 * that text is meant, plus one output port.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class ConstantValueNodeData : StringNodeData
    {
        [SerializeField] private PortData _outputPort;
        [SerializeField] private IValuable.ValuableType _valueType;

        public IValuable.ValuableType ValueType => _valueType;

        /// <summary>
        /// A new one-element array is built on each read, and it lists only the output port.
        /// </summary>
        public override PortData[] PortsData => new PortData[] { _outputPort};

        public PortData OutputPort => _outputPort;

        public ConstantValueNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, string pValue, IValuable.ValuableType pValueType, PortData pOutputPortData) : base(pGuid, pInputPortGuids, pTitle, Pposition, pValue)
        {
            _outputPort = pOutputPortData;
            _valueType = pValueType;
        }
    }
}
