/*
 * ScriptableObject asset holding three tables of GUID-keyed references for emotional events, items
 * and clues. Entries are looked up through GetAssetRef from the base type, and each setter
 * replaces a whole table.
 */
using SELVILIN.AI;
using SELVILIN.Clues;
using SELVILIN.Extensions;
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "StoryGUID", menuName = "Data/Story/GuidObjectReferences")]
[Serializable]
public class StoryGuidObjectReferences : GuidObjectScriptable
{
    [SerializeField] GuidObject<BaseEmotionalEventData>[] _emotionalEventReference ;
    [SerializeField] GuidObject<BaseItemData>[] _itemReference;
    [SerializeField] GuidObject<Clue>[] _clueReference;

    public static string GetGuid(string pInkObjectForm)
    {
        // Keeps the last 32 characters as the key. For Obj_Key_ followed by a 32-character GUID,
        // index is the length minus 32, so only the GUID remains. A shorter string logs an error
        // first.
        int index = pInkObjectForm.Length - 32;
        if (index < 0)
            Debug.LogError(pInkObjectForm + " is smaller than 32. Ensure the string is typed as such: Obj_XXX_GUID");
        return pInkObjectForm.Substring(index);
    }

    public BaseItemData GetItem(string pGuid)
    {
        return GetAssetRef(GetGuid(pGuid), _itemReference);
    }

    public void SetItems(GuidObject<BaseItemData>[] pItems)
    {
        _itemReference = pItems;
    }

    public Clue GetClue(string pGuid)
    {
        return GetAssetRef(GetGuid(pGuid), _clueReference);
    }
    public void SetClues(GuidObject<Clue>[] pClues)
    {
        _clueReference = pClues;
    }

    public BaseEmotionalEventData GetEmotionalEvent(string pGuid)
    {
        return GetAssetRef(pGuid, _emotionalEventReference);
    }

    public void SetEmotionEventData(GuidObject<BaseEmotionalEventData>[] pEmotionalEventReference)
    {
        _emotionalEventReference = pEmotionalEventReference;
    }

}
