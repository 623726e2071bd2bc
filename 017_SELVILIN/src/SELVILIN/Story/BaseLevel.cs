/*
 * Holds a level's spawn location and scenario locations, all of one SpaceLocation subtype set in
 * the inspector, and answers lookups over the scenario locations only.
 */
using System.Collections.Generic;
using UnityEngine;

using SELVILIN.RPG;
using SELVILIN.OWH;

namespace SELVILIN.Story
{
    public class BaseLevel<T> : MonoBehaviour where T : SpaceLocation
    {
        [SerializeField]
        protected T spawnLocation;
        [SerializeField]
        protected T[] _ScenarioLocation;

        public T SpawnLocation { get { return spawnLocation; } }

        public struct CharactersLocation
        {
            public T Location;
            public OWHCharacter[] Characters;
        }

        /// <summary>
        /// Skips locations whose character collection is empty, so an empty scenario array or one
        /// with no characters gives an empty list, never null.
        /// </summary>
        public List<CharactersLocation> GetCharactersLocation()
        {
            var lCharacterLocations = new List<CharactersLocation>();

            for (int i = 0; i < _ScenarioLocation.Length; i++)
            {
                var lCharaList = _ScenarioLocation[i].Characters;
                if (lCharaList.Count > 0)
                {
                    lCharacterLocations.Add(new CharactersLocation() { Location = _ScenarioLocation[i], Characters = lCharaList.ToArray() });
                }
            }
            return lCharacterLocations;
        }

        /// <summary>
        /// Compares against the Unity object name; the first match in array order wins, and on no
        /// match it logs an error and returns null.
        /// </summary>
        public T GetLocation(string pName)
        {
            foreach (var lLocation in _ScenarioLocation)
            {
                if (lLocation.name == pName)
                {
                    return lLocation;
                }
            }
            Debug.LogError("Can't find Location " + pName);
            return default;
        }
    }
}
