/*
 * Group data for a flow section. It adds go-to, tunnel, tunnel-exit and stop nodes to everything
 * ParameterGroupData and GroupData already keep. It folds these into GroupedNodes, so callers
 * walking a group see these node kinds as well.
 */
using static SELVILIN.OWH.Attribute;
using static SELVILIN.OWH.Skill;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class FlowGroupData<T> : ParameterGroupData<T> where T : BaseFunctionNodeData
    {
        [SerializeField] private FlowNodeData[] _goToNodeDatas;
        [SerializeField] private TunnelNodeData[] _tunnelNodeDatas;
        [SerializeField] private NodeData[] _tunnelExitNodeDatas;

        [SerializeField] private StopNodeData[] _stopNodeDatas;
        /// <summary>
        /// Builds a new list on each read: the base list first, then go-to, tunnel, tunnel-exit and
        /// stop nodes, in that order. List.AddRange throws on a null array, so all four arrays must
        /// be set, empty when a kind is absent. A TunnelNodeData is also a FlowNodeData, so one
        /// placed in both arrays would be listed twice.
        /// </summary>
        public override List<NodeData> GroupedNodes
        {
            get
            {
                List<NodeData> result = new List<NodeData>();
                result.AddRange(base.GroupedNodes);
                result.AddRange(_goToNodeDatas);
                result.AddRange(_tunnelNodeDatas);
                result.AddRange(_tunnelExitNodeDatas);
                result.AddRange(_stopNodeDatas);
                return result;
            }
        }

        public FlowNodeData[] GoToNodeDatas => _goToNodeDatas;
        public TunnelNodeData[] TunnelNodeDatas => _tunnelNodeDatas;
        public NodeData[] TunnelExitNodeDatas => _tunnelExitNodeDatas;

        public StopNodeData[] StopNodeDatas => _stopNodeDatas;

        /// <summary>
        /// The first fifteen arguments go unchanged to ParameterGroupData, and only the last four
        /// are kept here, stored by reference.
        /// </summary>
        public FlowGroupData(string pTitle, Vector2 Pposition, OutputNodeData pEntryNodeData, NodeData[] pExitNodeDatas, PropertyNodeData[] pPropertyNodeData, SwitchNodeData[] pSwitchNodeData, ConditionalNodeData[] pConditionalNodeData, ConstantValueNodeData[] pConstanValueNodeData, OutputNodeData[] pSetValueNodeDatas, OperationNodeData[] pOperationNodeDatas, T[] pFunctionNodeDatas, RPGTestNodeData<SkillType>[] pSkillTestDatas, RPGTestNodeData<AttributeType>[] pAttributeTestDatas, MultipleOutputNodeData[] pEmotionalNodeData, TypedParameter[] pParameters, FlowNodeData[] pGoToNodeDatas, TunnelNodeData[] pTunnelNodeDatas, NodeData[] pTunnelExitNodeDatas, StopNodeData[] pStopNodeDatas) : base(pTitle, Pposition, pEntryNodeData, pExitNodeDatas, pPropertyNodeData, pSwitchNodeData, pConditionalNodeData, pConstanValueNodeData, pSetValueNodeDatas, pOperationNodeDatas, pFunctionNodeDatas, pSkillTestDatas, pAttributeTestDatas, pEmotionalNodeData, pParameters)
        {
            _goToNodeDatas = pGoToNodeDatas;
            _tunnelNodeDatas = pTunnelNodeDatas;
            _tunnelExitNodeDatas = pTunnelExitNodeDatas;
            _stopNodeDatas = pStopNodeDatas;
        }
    }
}
