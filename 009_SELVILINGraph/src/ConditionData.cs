/*
 * Stores a boolean condition as serializable data in two nested levels: ConditionData holds
 * groups, and each GroupedConditionData holds single tests. Each BaseConditionData keeps one
 * LogicalTest.LogicalOperation plus the two port infos passed to TwoPortData. The group and top
 * levels share a generic base that pairs an item array with a LogicalOperator array.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class BaseConditionData : TwoPortData
    {
        [SerializeField] private LogicalTest.LogicalOperation _operation;

        public LogicalTest.LogicalOperation Operation => _operation;

        public BaseConditionData(LogicalTest.LogicalOperation pOperation, PortData.PortInfo pPort1Info, PortData.PortInfo pPort2Info): base(pPort1Info, pPort2Info) {
            _operation = pOperation;
        }
    }
    [Serializable]
    public abstract class BaseGroupedConditionData<T>: IConditionData<T>
    {
        [SerializeField] private T[] _conditions;
        [SerializeField] private LogicalTest.LogicalOperator[] _operator;
        public LogicalTest.LogicalOperator[] Operator => _operator;
        public T[] Conditions => _conditions;
        /// <summary>
        /// The parameter named pOperations fills the operator array. Both arrays are stored by
        /// reference, and their lengths are not checked against each other.
        /// </summary>
        public BaseGroupedConditionData(T[] pConditions, LogicalTest.LogicalOperator[] pOperations)
        {
            _operator = pOperations;
            _conditions = pConditions;
        }
    }

    [Serializable]
    public class GroupedConditionData: BaseGroupedConditionData<BaseConditionData>
    {
        public GroupedConditionData(BaseConditionData[] pConditions, LogicalTest.LogicalOperator[] pOperations) : base(pConditions, pOperations)
        {
        }
    }

    [Serializable]
    public class ConditionData : BaseGroupedConditionData<GroupedConditionData>
    {
        public ConditionData(GroupedConditionData[] pConditions, LogicalTest.LogicalOperator[] pOperations) : base(pConditions, pOperations)
        {
        }
    }
}
