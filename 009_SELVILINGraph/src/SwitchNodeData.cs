/*
 * Node data for a switch, made of text-bearing output ports plus one fallback port. PortsData
 * joins them into a new array with the fallback last, so the fallback always sits at index Length
 * - 1.
 */
using SELVILIN.Extensions;
using SELVILIN.RPG;
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class SwitchNodeData : NodeData
    {
        [SerializeField]
        private StringPortData[] _outputPorts;
        [SerializeField]
        private PortData _fallbackPortData;

        public StringPortData[] OutputStringPortDatas
        {
            get
            {
                return _outputPorts;
            }
        }

        /// <summary>
        /// A new array is built on each read; a null output array would throw when its Length is
        /// read.
        /// </summary>
        public override PortData[] PortsData
        {
            get
            {
                // We add the Fallback port data after the output ports.
                PortData[] portDatas = new PortData[_outputPorts.Length + 1];

                // Copy Ports in new array
                for (int i = 0; i < _outputPorts.Length; i++)
                {
                    // Example: three outputs give a four-slot array, with outputs at 0 to 2 and
                    // the fallback at 3. An empty output array gives just the fallback.
                    portDatas[i] = _outputPorts[i];
                }

                // Add fallback data
                portDatas[_outputPorts.Length] = _fallbackPortData;

                return portDatas;
            }
        }

        public PortData FallbackPortData
        {
            get
            {
                return _fallbackPortData;
            }
        }

        public SwitchNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, StringPortData[] pOutputStringPortDatas, PortData pFallbackPortData) : base(pGuid, pInputPortGuids, pTitle, Pposition)
        {
            _outputPorts = pOutputStringPortDatas;
            _fallbackPortData = pFallbackPortData;
        }
    }
}
