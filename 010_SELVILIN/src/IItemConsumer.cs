/*
 * Its Consume matches the callback IConsumable.Consume takes, so it can be passed as that action.
 */
using System;

public interface IItemConsumer<E> where E : Enum

{
    void Consume(ConsumableRelation<E> pConsumableRelation);
}
