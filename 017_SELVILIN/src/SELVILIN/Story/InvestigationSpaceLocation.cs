/*
 * A room of the investigation level: it adds a travel cost for the path search, the rooms
 * reachable from it, collectable items, a visited flag set by the player, and a localization key
 * that hides the names of locked rooms until visited. It also shows its NPCs or its trigger
 * colliders, never both at once.
 */
using SELVILIN.OWH;
using System.Collections.Generic;
using UnityEngine;

namespace SELVILIN.Story
{
    public class InvestigationSpaceLocation : SpaceLocation3D
    {
        /// <summary>
        /// Cost of entering this room, used as the edge weight by the level's path search; stored
        /// as a byte, so 0 to 255.
        /// </summary>
        [field:SerializeField] public byte TravelCost { get; private set; } = 1;
        [SerializeField] private Collider[] _triggers;
        public bool Locked;
        [field: SerializeField] public InvestigationSpaceLocation[] AccessibleLocation { get; private set; }
        [field: SerializeField] public bool Visited { get; private set; }
        [field: SerializeField] public List<BaseItem> Items { get; private set; }

        public const string ROOM_LOCALIZED_PREFIX = "Room_";
        public const string ROOM_LOCALIZED_UNKNOW = "Unknow";

        public string KeyText => ROOM_LOCALIZED_PREFIX + name;
        /// <summary>
        /// Example: a locked, unvisited room named Cellar gives Room_Unknow, and Room_Cellar once
        /// the player has entered it.
        /// </summary>
        public string LockedKeyText => ROOM_LOCALIZED_PREFIX + ((Locked && !Visited) ? ROOM_LOCALIZED_UNKNOW : name);

        public override void CharacterEnter(OWHCharacter pCharacter)
        {
            // Every entering character must be a Story3DMooveCharacter, as it is cast to one right
            // after the base move.
            base.CharacterEnter(pCharacter);
            ((Story3DMooveCharacter)pCharacter).Controller.LookTransform = null;
            // Only a player entry marks the room visited, which unmasks LockedKeyText.
            if (pCharacter is OWHPlayerCharacter)
            {
                Visited = true;
            }
        }

        public void SwapActiveNPC()
        {
            // Uses the active state of the NPC in the first occupied slot to decide the toggle. A
            // room without NPCs counts as showing them, so a swap keeps its triggers enabled.
            bool active = true;
            for (int i = 0; i < _npcLocation.Length; i++)
            {
                if (_npcLocation[i].childCount > 0)
                {
                    active = _npcLocation[i].GetChild(0).gameObject.activeSelf;
                    break;
                }
            }
            SetActiveNPC(!active);
        }

        public void SetActiveNPC(bool pActive)
        {
            // Showing the NPCs disables the triggers and hiding them enables the triggers; null
            // trigger entries are skipped and only the first child of each slot is toggled.
            for (int i = 0; i < _triggers.Length; i++)
            {
                if (_triggers[i] != null)
                    _triggers[i].enabled = !pActive;
            }

            for (int i = 0; i < _npcLocation.Length; i++)
            {
                if (_npcLocation[i].childCount > 0)
                    _npcLocation[i].GetChild(0).gameObject.SetActive(pActive);
            }
        }
    }
}
