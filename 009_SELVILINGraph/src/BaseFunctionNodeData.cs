/*
 * Node data for a call to a named function, recording the selected function name, an inline flag,
 * a return type and one output port on top of the base NodeData fields.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class BaseFunctionNodeData : NodeData
    {
        [SerializeField] private string _selectedFunctionName;
        [SerializeField] private PortData _outputPort;
        [SerializeField] private bool _isInline;
        [SerializeField] private IValuable.ValuableType _returnType;
        public bool IsInline => _isInline;
        public IValuable.ValuableType ReturnType => _returnType;

        /// <summary>
        /// Builds a fresh one-element array on each read, so callers can't change which port is
        /// stored, though the PortData inside it is shared.
        /// </summary>
        public override PortData[] PortsData => new PortData[] { _outputPort };

        public string SelectedFunctionName => _selectedFunctionName;
        public PortData OutputPort => _outputPort;


        public BaseFunctionNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, PortData pOutputPort, string pSelectedFunctionName, bool pIsInline, IValuable.ValuableType pReturnType): base(pGuid, pInputPortGuids, pTitle, Pposition)
        {
            _outputPort = pOutputPort;
            _selectedFunctionName = pSelectedFunctionName;
            _isInline = pIsInline;
            _returnType = pReturnType;
        }
    }
}
