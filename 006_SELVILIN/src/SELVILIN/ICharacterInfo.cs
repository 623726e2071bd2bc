/*
 * Declares a contract that exposes a character's name as a read-only string.
 */
namespace SELVILIN
{
    public interface ICharacterInfo
    {
        string Name { get; }
    }
}
