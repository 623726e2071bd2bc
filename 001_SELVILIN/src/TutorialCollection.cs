/*
 * Asset holding tutorial entries; GetById returns the first entry with the given id, or null when
 * none matches.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TutorialCollection", menuName = "Data/Tutorial/Collection")]
public class TutorialCollection : ScriptableObject
{
    [SerializeField]
    private List<TutorialEntry> _tutorialEntries;

    public int Count => _tutorialEntries.Count;

    public TutorialEntry GetById(int pId)
    {
        return _tutorialEntries.Find(x => x.Id == pId);
    }
}
