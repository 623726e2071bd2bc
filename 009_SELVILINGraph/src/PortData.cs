/*
 * Serializable record of one port: its name and Guid, plus the ports it links to, each identified
 * by the Guid of the target node and of the port on that node. Connected is true only when that
 * target list is neither null nor empty, so a port built with null targets reads as unconnected.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class PortData
    {
        /// <summary>
        /// Identifies this port itself; the link targets are held separately.
        /// </summary>
        [Serializable]
        public struct PortInfo
        {
            public string PortName;
            public string PortGuid;

            public PortInfo(string pPortName, string pPortGUID)
            {
                PortName = pPortName;
                PortGuid = pPortGUID;
            }
        }

        /// <summary>
        /// Locates a link target: NodeGuid finds the node, and PortGuid finds the port on it.
        /// </summary>
        [Serializable]
        public struct ConnectedPortInfo
        {
            public string NodeGuid;
            public string PortGuid;

            public ConnectedPortInfo(string pNodeGUID, string pPortGUID)
            {
                NodeGuid = pNodeGUID;
                PortGuid = pPortGUID;
            }
        }

        [SerializeField]
        private PortInfo _info;
        [SerializeField]
        private ConnectedPortInfo[] _targetPorts;

        public string PortName
        {
            get
            {
                return _info.PortName;
            }
        }
        public string Guid
        {
            get
            {
                return _info.PortGuid;
            }
        }
        public bool Connected
        {
            get
            {
                return (_targetPorts is null || _targetPorts.Length == 0) ? false : true;
            }
        }

        /// <summary>
        /// Returns the stored array as is, possibly null, so check Connected before iterating.
        /// </summary>
        public ConnectedPortInfo[] TargetNodes
        {
            get
            {
                return _targetPorts;
            }
        }

        public PortData(PortInfo pPortInfo, ConnectedPortInfo[] pConnectedPorts)
        {
            _info = pPortInfo;
            _targetPorts = pConnectedPorts;
        }
    }
}
