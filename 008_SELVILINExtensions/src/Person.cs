namespace SELVILIN.Extensions
{
    /// <summary>
    /// Grammatical person, for pronouns and verb forms.
    /// </summary>
    public enum Person
    {
        First,
        Second,
        Third
    }
}
