namespace SELVILIN.Extensions
{
    /// <summary>
    /// Grammatical gender of a character, a group or an item; the order is the order of the forms in
    /// a gender smart string, e.g. "{Gender:gender:he|she|they}".
    /// </summary>
    public enum Gender
    {
        Male,
        Female,
        Neutral
    }
}
