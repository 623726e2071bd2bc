/*
 * Quest node data adds nothing to BaseFunctionNodeData. Every argument, including the selected
 * function name, the inline flag and the return type, passes straight to the base.
 */
using SELVILIN.Extensions;
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class QuestNodeData : BaseFunctionNodeData
    {
        public QuestNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, PortData pOutputPort, string pSelectedFunctionName, bool pIsInline, IValuable.ValuableType pReturnType)
            : base(pGuid, pInputPortGuids, pTitle, Pposition, pOutputPort, pSelectedFunctionName, pIsInline, pReturnType) { }
    }
}
