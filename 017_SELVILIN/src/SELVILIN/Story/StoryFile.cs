/*
 * Serializable data types for story content: a dialog choice with its text, chosen flag and index,
 * an NPC story file entry with a name pattern and a dependent NPC index, and pairs of characters
 * grouped by locale. They carry no behaviour beyond construction and read-only accessors.
 */
using SELVILIN.Extensions;
using SELVILIN.OWH;
using Ink.Runtime;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
namespace SELVILIN.Story
{
    [System.Serializable]
    public struct DialogChoice
    {
        public string Text;
        public bool Choosen;
        public int Index;

        public DialogChoice(string text, bool choosen, int index)
        {
            Text = text;
            Choosen = choosen;
            Index = index;
        }
    }

    [System.Serializable]
    public struct NPCStoryFile
    {
        [SerializeField] private string _namePattern;
        [SerializeField, Tooltip("the index of the npc in load list for be compiled ie: -1 = all 0 first Npc")]
        private int _dependentNPCIndex;

        /// <summary>
        /// Declared readonly, so reading NamePattern through a readonly reference does not force a
        /// defensive copy of the struct.
        /// </summary>
        public readonly string NamePattern => _namePattern;
        public int DependentNPCIndex => _dependentNPCIndex;
    }

    [System.Serializable]
    public struct CharactersRelation
    {
        [field: SerializeField] public StoryCharacter.CharacterEnum Character1 { get; private set; }
        [field: SerializeField] public StoryCharacter.CharacterEnum Character2 { get; private set; }
    }

    [System.Serializable]
    public struct CharactersRelationByLocale
    {
        [field: SerializeField] public CharactersRelation[] CharacterRelations { get; private set; }
        [field: SerializeField] public UnityEngine.Localization.Locale Locale { get; private set; }
    }
}
