/*
 * Asset for one tutorial whose localization keys come from its id: id 3 gives the title key
 * 3_Title, the description key 3_Dsc and, for page 2, 3_Dsc_2. Pages is stored separately from the
 * sprite count.
 */
using SELVILIN.Localization;
using UnityEngine;

[CreateAssetMenu(fileName = "TutorialEntry", menuName = "Data/Tutorial/Entry")]
public class TutorialEntry : ScriptableObject, INommable
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _pages;

    [SerializeField]
    private Sprite[] _sprites;

    public int Id => _id;

    public int Pages => _pages;

    public string KeyName => _id.ToString();

    public string LocalizedName => KeyName + TITLE_SUFFIX;

    public string LocalizedDescription => KeyName + DESCRIPTION_SUFFIX;

    public string GetPageDescription(int pPageIndex)
    {
        return string.Format("{0}_{1}", LocalizedDescription, pPageIndex);
    }

    /// <summary>
    /// An index past the end of the sprite array returns null, but a negative index still throws.
    /// </summary>
    public Sprite GetSprite(int pIndex)
    {
        if (pIndex >= _sprites.Length)
        {
            return null;
        }

        return _sprites[pIndex];
    }

    private static string DESCRIPTION_SUFFIX = "_Dsc";

    private static string TITLE_SUFFIX = "_Title";
}
