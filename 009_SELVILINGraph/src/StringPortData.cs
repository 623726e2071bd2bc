/*
 * A port that also carries a text value; SwitchNodeData uses it for its output ports, while
 * PortData handles the connection data.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class StringPortData : PortData
    {
        [SerializeField]
        private string _text;

        public string Text
        {
            get
            {
                return _text;
            }
        }

        public StringPortData(PortInfo pPortInfo, ConnectedPortInfo[] pConnectedPorts, string pText) : base(pPortInfo, pConnectedPorts)
        {
            _text = pText;
        }
    }
}
