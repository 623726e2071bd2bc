/*
 * An output node that can end flow; Continue decides whether its inherited output ports are
 * reported.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class StopNodeData : OutputNodeData
    {
        [SerializeField] private bool _continue;

        public bool Continue => _continue;
        public override PortData[] PortsData
        {
            get
            {
                // With Continue false it reports no ports, so code walking PortsData, such as
                // GenerateNewGUI, sees no outgoing links from it.
                if (!_continue)
                {
                    return new PortData[0];
                } else
                {
                    return base.PortsData;
                }
            }
        }

        public StopNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, PortData pOutputPortData, bool pContinue) : base(pGuid, pInputPortGuids, pTitle, Pposition, pOutputPortData)
        {
            _continue = pContinue;
        }
    }
}
