/*
 * Pairs an enum member with a float amount, marked serializable so it can be stored as data.
 */
using System;

[Serializable]
public struct ConsumableRelation<E> where E : Enum
{
    public E Need;
    public float Value;
}
