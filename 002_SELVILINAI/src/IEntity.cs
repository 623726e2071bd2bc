/*
 * Contract for entities that expose a name and declare equality comparison.
 */
namespace SELVILIN.AI
{

    public interface IEntity
    {
        public string Name { get; }
        bool Equals(System.Object other);
    }
}
