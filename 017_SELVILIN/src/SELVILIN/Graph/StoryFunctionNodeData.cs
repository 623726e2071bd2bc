/*
 * Gives story graphs their own function node type by passing every argument, including the
 * selected function name, inline flag and return type, to BaseFunctionNodeData unchanged.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class StoryFunctionNodeData : BaseFunctionNodeData
    {
        public StoryFunctionNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, PortData pOutputPort, string pSelectedFunctionName,
            bool pIsInline, IValuable.ValuableType pReturnType)
            : base(pGuid, pInputPortGuids, pTitle, Pposition, pOutputPort, pSelectedFunctionName, pIsInline, pReturnType)
        {

        }
    }
}
