/*
 * Records a stitch: a story group whose node lists all pass unchanged to StoryGroupData, plus the
 * name of the knot it belongs to. Because it derives from StoryGroupData, a stitch lists its
 * dialogue nodes in GroupedNodes the same way a knot does. DialogueContainer keeps stitches in
 * their own list, which AllGroups reads after the knots.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class StitchData : StoryGroupData
    {
        public string ParentKnot => _parentKnot;

        [SerializeField] private string _parentKnot;
        public StitchData(string pTitle, Vector2 Pposition, OutputNodeData pEntryNodeData, NodeData[] pExitNodeDatas, PropertyNodeData[] pPropertyNodeData, SwitchNodeData[] pSwitchNodeData,
            ConditionalNodeData[] pConditionalNodeData, ConstantValueNodeData[] pConstanValueNodeData, OutputNodeData[] pSetValueNodeDatas,
            OperationNodeData[] pOperationNodeDatas, StoryFunctionNodeData[] pFunctionNodeDatas, RPGTestNodeData<OWH.Skill.SkillType>[] pSkillTestDatas, RPGTestNodeData<OWH.Attribute.AttributeType>[] pAttributeTestDatas,
            MultipleOutputNodeData[] pEmotionalNodeData, TypedParameter[] pParameters, FlowNodeData[] pGoToNodeDatas, TunnelNodeData[] pTunnelNodeDatas, NodeData[] pTunnelExitNodeDatas, StopNodeData[] pStopNodeDatas, DialogueNodeData[] pDialogueNodeDatas,
            string pParentKnot) : base(pTitle, Pposition, pEntryNodeData, pExitNodeDatas, pPropertyNodeData, pSwitchNodeData, pConditionalNodeData, pConstanValueNodeData, pSetValueNodeDatas,
                pOperationNodeDatas, pFunctionNodeDatas, pSkillTestDatas, pAttributeTestDatas, pEmotionalNodeData, pParameters, pGoToNodeDatas, pTunnelNodeDatas, pTunnelExitNodeDatas, pStopNodeDatas, pDialogueNodeDatas)
        {
            // Stored as given, with no check here that a knot with this name exists.
            _parentKnot = pParentKnot;
        }

    }


}
