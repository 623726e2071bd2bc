/*
 * Describes arithmetic expressions as serializable data in two nested levels. An
 * ArithmeticOperationData holds groups, and each GroupedArithmeticOperationData holds single
 * operations. Each BaseArithmeticOperationData pairs one operator with the two port infos it hands
 * to TwoPortData. Both grouped levels share one generic base that keeps an item array beside an
 * operator array, and the code here does not check that their lengths agree.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class BaseArithmeticOperationData : TwoPortData
    {
        [SerializeField] private ArithmeticUtility.Operator _operator;

        public ArithmeticUtility.Operator Operation => _operator;

        public BaseArithmeticOperationData(ArithmeticUtility.Operator pOperation, PortData.PortInfo pPort1Info, PortData.PortInfo pPort2Info): base(pPort1Info, pPort2Info) {
            _operator = pOperation;
        }
    }
    [Serializable]
    public abstract class BaseGroupedArithmeticOperationData<T>: IOperationData<T>
    {
        [SerializeField] private T[] _conditions;
        [SerializeField] private ArithmeticUtility.Operator[] _operator;
        public ArithmeticUtility.Operator[] Operator => _operator;
        public T[] Operations => _conditions;
        /// <summary>
        /// Stores both arrays as given, by reference, so later edits to the caller's arrays show
        /// through. Operations returns the item array, and Operator returns the operator array.
        /// </summary>
        public BaseGroupedArithmeticOperationData(T[] pConditions, ArithmeticUtility.Operator[] pOperations)
        {
            _operator = pOperations;
            _conditions = pConditions;
        }
    }

    [Serializable]
    public class GroupedArithmeticOperationData : BaseGroupedArithmeticOperationData<BaseArithmeticOperationData>
    {
        public GroupedArithmeticOperationData(BaseArithmeticOperationData[] pConditions, ArithmeticUtility.Operator[] pOperations) : base(pConditions, pOperations)
        {
        }
    }

    [Serializable]
    public class ArithmeticOperationData : BaseGroupedArithmeticOperationData<GroupedArithmeticOperationData>
    {
        public ArithmeticOperationData(GroupedArithmeticOperationData[] pConditions, ArithmeticUtility.Operator[] pOperations) : base(pConditions, pOperations)
        {
        }
    }
}
