/*
 * Each action is its own bit, so values combine with | and can be tested with HasFlag.
 */
using System;

[Flags]
public enum ItemActions
{
    Inspect = 1 << 0,
    Split = 1 << 1,
    Equip = 1 << 2,
    Drop = 1 << 3,
    Give = 1 << 4,
    Draw = 1 << 5,
    Consume = 1 << 6,
    Move = 1 << 7,
}
