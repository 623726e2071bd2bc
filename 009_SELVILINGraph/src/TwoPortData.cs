/*
 * Serializable pair of port identities, each a name and a Guid, with read-only accessors for both.
 * Unlike PortData it stores no connection targets, so it records which two ports exist but not
 * what they link to.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class TwoPortData
    {
        [SerializeField]
        private PortData.PortInfo _port1Info;
        [SerializeField]
        private PortData.PortInfo _port2Info;

        public string Port1Guid
        {
            get
            {
                return _port1Info.PortGuid;
            }
        }

        public string Port2Guid
        {
            get
            {
                return _port2Info.PortGuid;
            }
        }

        public string Port1Name
        {
            get
            {
                return _port1Info.PortName;
            }
        }

        public string Port2Name
        {
            get
            {
                return _port2Info.PortName;
            }
        }

        /// <summary>
        /// Both infos are copied by value, because PortInfo is a struct.
        /// </summary>
        public TwoPortData(PortData.PortInfo pPort1Info, PortData.PortInfo pPort2Info)
        {
            _port1Info = pPort1Info;
            _port2Info = pPort2Info;
        }
    }
}
