/*
 * Node data for a test over an enum K, holding its output ports, a simple-success flag and the
 * TestData for K, all stored as given. PortsData returns the stored array itself, unlike the
 * single-port nodes, which build a new array on each read. A null array stays null, and the flag
 * only matters to whatever reads SimpleSuccessCheck.
 */
using SELVILIN.Extensions;
using SELVILIN.RPG;
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class RPGTestNodeData<K> : NodeData where K : Enum
    {
        [SerializeField]
        private PortData[] _outputPorts;
        [SerializeField]
        private bool _simpleSuccessCheck;
        [SerializeField]
        private TestData<K> _testData;

        public override PortData[] PortsData
        {
            get
            {
                return _outputPorts;
            }
        }
        public bool SimpleSuccessCheck
        {
            get
            {
                return _simpleSuccessCheck;
            }
        }
        public TestData<K> TestData
        {
            get
            {
                return _testData;
            }
        }

        public RPGTestNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, PortData[] pOutputPortDatas, bool pSimpleSuccessCheck, TestData<K> pTestData) : base(pGuid, pInputPortGuids, pTitle, Pposition)
        {
            _outputPorts = pOutputPortDatas;
            _simpleSuccessCheck = pSimpleSuccessCheck; 
            _testData = pTestData;
        }

    }
}
