/*
 * Condition values paired with the And/Or operators that chain them.
 */
using UnityEngine;

namespace SELVILIN.Graph
{
    public interface IConditionData<T>
    {
        LogicalTest.LogicalOperator[] Operator { get; }
        T[] Conditions { get; }
    }
}
