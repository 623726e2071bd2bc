/*
 * Operand values paired with the arithmetic operators that combine them.
 */
using UnityEngine;

namespace SELVILIN.Graph
{
    public interface IOperationData<T>
    {
        ArithmeticUtility.Operator[] Operator { get; }
        T[] Operations { get; }
    }
}
