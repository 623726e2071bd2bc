/*
 * Contract for a type exposing a key name plus localized name and description.
 */
namespace SELVILIN.Localization
{
    public interface INommable
    {
        public string KeyName { get; }
        public string LocalizedName { get; }
        public string LocalizedDescription { get; }
    }
}
