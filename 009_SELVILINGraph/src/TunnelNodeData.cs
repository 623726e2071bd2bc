/*
 * Flow node data that also keeps its own output port, which it reports as its only port.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class TunnelNodeData : FlowNodeData
    {
        [SerializeField] private PortData _outpoutPortData;

        /// <summary>
        /// Replaces the inherited port list with a new one-element array holding this output port,
        /// built on each read.
        /// </summary>
        public override PortData[] PortsData => new PortData[] { _outpoutPortData };

        public PortData OutputPortData => _outpoutPortData;
        public TunnelNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, bool pUseDivert, string pDestination, ValuableParameterPort[] pValuableParameters, TypedParameterPort[] pTypedParameters, PortData pOutputPortData) : base(pGuid, pInputPortGuids, pTitle, Pposition, pUseDivert, pDestination, pValuableParameters, pTypedParameters)
        {
            _outpoutPortData = pOutputPortData;
        }
    }
}
