/*
 * Serializable base record for a graph node: its Guid, the Guids of its input ports, and, through
 * GraphElementData, a title and a position. Subclasses override PortsData to report their output
 * ports.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class NodeData : GraphElementData
    {
        [SerializeField]
        private string _guid;
        [SerializeField]
        private string[] _inputPortsGuids;

        public string Guid
        {
            get
            {
                return _guid;
            }
            set
            {
                _guid = value;
            }
        }

        /// <summary>
        /// The base node has no output ports and returns a new empty array on each read, never
        /// null.
        /// </summary>
        public virtual PortData[] PortsData
        {
            get
            {
                return new PortData[0];
            }
        }

        public string[] InputPortsGuids
        {
            get
            {
                return _inputPortsGuids;
            }
        }

        public NodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition) : base(pTitle, Pposition)
        {
            _inputPortsGuids = pInputPortGuids;
            _guid = pGuid;
        }
    } 
}
