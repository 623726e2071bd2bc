/*
 * Exposes enum-to-amount relations as a getter-only array property.
 */
using System;

public interface IConsumableData<E> where E : Enum
{
    ConsumableRelation<E>[] ConsumableRelation { get; }
}
