/*
 * Abstract data for a group of nodes: one entry node, then an array per node kind, with T naming
 * the function node type. GroupedNodes merges them into one list. ParameterGroupData and, beneath
 * it, FlowGroupData extend that list and the constructor with more data.
 */
using static SELVILIN.OWH.Attribute;
using static SELVILIN.OWH.Skill;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public abstract class GroupData<T> : GraphElementData where T : BaseFunctionNodeData
    {
        /// <summary>
        /// A single node rather than an array, and it always heads GroupedNodes.
        /// </summary>
        [SerializeField] private OutputNodeData _entryNodeData;
        /// <summary>
        /// Typed as plain NodeData, so exits can be any node kind.
        /// </summary>
        [SerializeField] private NodeData[] _exitNodeDatas;

        [SerializeField] private PropertyNodeData[] _propertyNodeDatas;
        [SerializeField] private SwitchNodeData[] _switchNodeData;
        [SerializeField] private ConditionalNodeData[] _conditionalNodeData;
        [SerializeField] private ConstantValueNodeData[] _constantValueNodeData;
        [SerializeField] private OutputNodeData[] _setValueNodeData;
        [SerializeField] private OperationNodeData[] _operationNodeDatas;

        /// <summary>
        /// Function nodes use the group's type argument T, which must derive from
        /// BaseFunctionNodeData.
        /// </summary>
        [SerializeField] private T[] _functionNodeDatas;

        /// <summary>
        /// Skill and attribute tests share RPGTestNodeData and are told apart only by its type
        /// argument.
        /// </summary>
        [SerializeField] private RPGTestNodeData<SkillType>[] _skillTestDatas;

        [SerializeField] private RPGTestNodeData<AttributeType>[] _attributeTestDatas;
        [SerializeField] private MultipleOutputNodeData[] _emotionalDatas;

        public OutputNodeData EntryNodeData => _entryNodeData;
        public NodeData[] ExitNodeDatas => _exitNodeDatas;
        public PropertyNodeData[] PropertyNodeDatas => _propertyNodeDatas;
        public SwitchNodeData[] SwitchNodeDatas => _switchNodeData;
        public ConditionalNodeData[] ConditionalNodeDatas => _conditionalNodeData;
        public ConstantValueNodeData[] ConstantValueNodeDatas => _constantValueNodeData;
        public OutputNodeData[] SetValueNodeDatas => _setValueNodeData;
        public OperationNodeData[] OperationNodeDatas => _operationNodeDatas;
        public T[] FunctionNodeDatas => _functionNodeDatas;
        public RPGTestNodeData<SkillType>[] SkillTestDatas => _skillTestDatas;
        public RPGTestNodeData<AttributeType>[] AttributeTestDatas => _attributeTestDatas;
        public MultipleOutputNodeData[] EmotionalDatas =>_emotionalDatas;

        /// <summary>
        /// Builds a new list on each read in this order: entry, property, exit, switch,
        /// conditional, constant, set-value, operation, function, skill test, attribute test,
        /// emotional. List.AddRange throws ArgumentNullException on a null array, so every array
        /// must be set, empty if a kind is unused. A null entry node, however, is added as a null
        /// element.
        /// </summary>
        public virtual List<NodeData> GroupedNodes
        {
            get
            {
                List<NodeData> result = new List<NodeData>() { _entryNodeData };
                result.AddRange(_propertyNodeDatas);
                result.AddRange(_exitNodeDatas);
                result.AddRange(_switchNodeData);
                result.AddRange(_conditionalNodeData);
                result.AddRange(_constantValueNodeData);
                result.AddRange(_setValueNodeData);
                result.AddRange(_operationNodeDatas);
                result.AddRange(_functionNodeDatas);
                result.AddRange(_skillTestDatas);
                result.AddRange(_attributeTestDatas);
                result.AddRange(_emotionalDatas);
                return result;
            }
        }
        /// <summary>
        /// All arrays are stored by reference, so later changes to the caller's arrays show up in
        /// GroupedNodes. The title and position go to GraphElementData, which rounds the position.
        /// </summary>
        public GroupData(string pTitle, Vector2 Pposition, OutputNodeData pEntryNodeData, NodeData[] pExitNodeDatas, PropertyNodeData[] pPropertyNodeData, SwitchNodeData[] pSwitchNodeData, ConditionalNodeData[] pConditionalNodeData, ConstantValueNodeData[] pConstanValueNodeData, OutputNodeData[] pSetValueNodeData, OperationNodeData[] pOperationNodeDatas, T[] pFunctionNodeDatas, RPGTestNodeData<SkillType>[] pSkillTestDatas, RPGTestNodeData<AttributeType>[] pAttributeTestDatas, MultipleOutputNodeData[] pEmotionalNodeData) : base(pTitle, Pposition)
        {
            _entryNodeData = pEntryNodeData;
            _exitNodeDatas = pExitNodeDatas;
            _propertyNodeDatas = pPropertyNodeData;
            _switchNodeData = pSwitchNodeData;
            _conditionalNodeData = pConditionalNodeData;
            _constantValueNodeData = pConstanValueNodeData;
            _setValueNodeData = pSetValueNodeData;
            _operationNodeDatas = pOperationNodeDatas;
            _functionNodeDatas = pFunctionNodeDatas;
            _skillTestDatas = pSkillTestDatas;
            _attributeTestDatas = pAttributeTestDatas;
            _emotionalDatas = pEmotionalNodeData;
        }
    }
}
