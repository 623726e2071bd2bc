/// <summary>
/// Describes a container by slot counts on two axes, each capped at 255 by byte, plus a weight.
/// </summary>
public interface IItemContainer
{
    byte XSlotCapacity { get; }
    byte YSlotCapacity { get; }
    float Weight { get; }
}
