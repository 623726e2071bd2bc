/*
 * Group data that adds an array of typed parameters to GroupData. It can also rebuild typed
 * parameters from two string arrays kept in the asset.
 */
using static SELVILIN.OWH.Attribute;
using static SELVILIN.OWH.Skill;
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class ParameterGroupData<T> : GroupData<T> where T : BaseFunctionNodeData
    {
        /// <summary>
        /// Both string arrays default to empty and the constructor never sets them, so they hold
        /// only serialized content, and the length sum below works on a newly built instance.
        /// </summary>
        [SerializeField] private string[] _divertParameters = new string[0];
        [SerializeField] private string[] _parameters = new string[0];

        [field: SerializeField] public TypedParameter[] Parameters { get; private set; }

        /// <summary>
        /// Converts each string with TypedParameter.CreateFromInkParameter, plain parameters first
        /// and then divert parameters. For example, two parameters and one divert give a length-3
        /// array with the divert at index 2, since i is left at 2 after the first loop. Two empty
        /// arrays give an empty result.
        /// </summary>
        public TypedParameter[] InkParametersFromOldValue
        {
            get
            {
                TypedParameter[] result = new TypedParameter[_parameters.Length + _divertParameters.Length];
                if(result.Length > 0)
                {
                    int i = 0;
                    for (; i < _parameters.Length; i++)
                    {
                        result[i] = TypedParameter.CreateFromInkParameter(_parameters[i]);
                    }
                    for (int j = 0; j < _divertParameters.Length; j++)
                    {
                        result[i + j] = TypedParameter.CreateFromInkParameter(_divertParameters[j]);
                    }

                    return result;
                }
                return result;
            }
        }

        public ParameterGroupData(string pTitle, Vector2 Pposition, OutputNodeData pEntryNodeData, NodeData[] pExitNodeDatas, PropertyNodeData[] pPropertyNodeData, SwitchNodeData[] pSwitchNodeData, ConditionalNodeData[] pConditionalNodeData, ConstantValueNodeData[] pConstanValueNodeData, OutputNodeData[] pSetValueNodeDatas, OperationNodeData[] pOperationNodeDatas, T[] pFunctionNodeDatas, RPGTestNodeData<SkillType>[] pSkillTestDatas, RPGTestNodeData<AttributeType>[] pAttributeTestDatas, MultipleOutputNodeData[] pEmotionalNodeData, TypedParameter[] pParameters) : base(pTitle, Pposition, pEntryNodeData, pExitNodeDatas, pPropertyNodeData, pSwitchNodeData, pConditionalNodeData, pConstanValueNodeData, pSetValueNodeDatas, pOperationNodeDatas, pFunctionNodeDatas, pSkillTestDatas, pAttributeTestDatas, pEmotionalNodeData)
        {
            Parameters = pParameters;
        }
    }
}
