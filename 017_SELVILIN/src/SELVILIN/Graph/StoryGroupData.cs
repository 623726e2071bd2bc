/*
 * Extends the flow group data with an array of dialogue nodes and is used for knots and, through
 * StitchData, for stitches. All other node kinds go to FlowGroupData. GroupedNodes returns the
 * base group's nodes followed by the dialogue nodes, and DialogueContainer.AllNodes reads this
 * list for each group.
 */
using System;
using System.Collections.Generic;

namespace SELVILIN.Graph
{
    [Serializable]
    public class StoryGroupData : FlowGroupData<StoryFunctionNodeData>
    {
        public DialogueNodeData[] DialogueNodeDatas => _dialogueNodeDatas;
        public override List<NodeData> GroupedNodes
        {
            get
            {
                // A new list is made on each read, so callers can add to it without changing the
                // group.
                List<NodeData> lResult = new List<NodeData>();
                lResult.AddRange(base.GroupedNodes);
                lResult.AddRange(_dialogueNodeDatas);
                return lResult;
            }
        }

        [UnityEngine.SerializeField] private DialogueNodeData[] _dialogueNodeDatas = null;

        public StoryGroupData(string pTitle, UnityEngine.Vector2 Pposition, OutputNodeData pEntryNodeData, NodeData[] pExitNodeDatas, PropertyNodeData[] pPropertyNodeData, SwitchNodeData[] pSwitchNodeData,
        ConditionalNodeData[] pConditionalNodeData, ConstantValueNodeData[] pConstanValueNodeData, OutputNodeData[] pSetValueNodeDatas,
        OperationNodeData[] pOperationNodeDatas, StoryFunctionNodeData[] pFunctionNodeDatas, RPGTestNodeData<OWH.Skill.SkillType>[] pSkillTestDatas, RPGTestNodeData<OWH.Attribute.AttributeType>[] pAttributeTestDatas,
        MultipleOutputNodeData[] pEmotionalNodeData, TypedParameter[] pParameters, FlowNodeData[] pGoToNodeDatas, TunnelNodeData[] pTunnelNodeDatas, NodeData[] pTunnelExitNodeDatas, StopNodeData[] pStopNodeDatas,
             DialogueNodeData[] pDialogueNodeDatas
            ) : base(pTitle, Pposition, pEntryNodeData, pExitNodeDatas, pPropertyNodeData, pSwitchNodeData, pConditionalNodeData, pConstanValueNodeData, pSetValueNodeDatas, pOperationNodeDatas, pFunctionNodeDatas, pSkillTestDatas, pAttributeTestDatas, pEmotionalNodeData, pParameters, pGoToNodeDatas, pTunnelNodeDatas, pTunnelExitNodeDatas, pStopNodeDatas)
        {
            // GroupedNodes passes this array to AddRange, which throws on null, so a group with no
            // dialogue nodes needs an empty array here.
            this._dialogueNodeDatas = pDialogueNodeDatas;
        }
    }
}
