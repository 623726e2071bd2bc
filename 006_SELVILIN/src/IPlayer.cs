/// <summary>
/// Contract with one readable and writable flag, LockInput, for implementers to expose.
/// </summary>
public interface IPlayer
{
    bool LockInput { get; set; }
}
