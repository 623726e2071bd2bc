/*
 * Consume gives relations to the caller's callback instead of returning them.
 */
using System;

public interface IConsumable<E> where E : Enum
{
    void Consume(Action<ConsumableRelation<E>> pAction);
}
