/*
 * Base room of a story level: it holds one anchor for the player, a set of NPC slot anchors and a
 * list of event names. Entering reparents a character under an anchor and zeroes its local
 * position and rotation. A player entry also fires the room's pending events, and each event is
 * dropped once it reports success, so it succeeds at most once.
 */
using SELVILIN.OWH;
using System.Collections.Generic;
using UnityEngine;

namespace SELVILIN.Story
{
    public class SpaceLocation : MonoBehaviour
    {
        [SerializeField] private Transform _playerLocation;
        [SerializeField] protected Transform[] _npcLocation;
        [SerializeField] private List<string> _events;

        /// <summary>
        /// Unlike Characters, this lookup does not include inactive objects, so an inactive player
        /// is not found.
        /// </summary>
        public OWHPlayerCharacter Player => _playerLocation.GetComponentInChildren<OWHPlayerCharacter>();

        public List<OWHAICharacter> NPCs
        {
            get
            {
                List<OWHAICharacter> list = new List<OWHAICharacter>();
                OWHAICharacter npc;
                foreach (Transform transform in _npcLocation)
                {
                    npc = transform.GetComponentInChildren<OWHAICharacter>(true);
                    if (npc != null)
                        list.Add(npc);
                }

                return list;
            }
        }

        /// <summary>
        /// Lists NPCs in slot order, then the player, including inactive objects.
        /// </summary>
        public List<OWHCharacter> Characters
        {
            get
            {
                List<OWHCharacter> list = new List<OWHCharacter>();
                OWHAICharacter npc;
                foreach (Transform transform in _npcLocation)
                {
                    npc = transform.GetComponentInChildren<OWHAICharacter>(true);
                    if (npc != null)
                        list.Add(npc);
                }

                OWHPlayerCharacter player = _playerLocation.GetComponentInChildren<OWHPlayerCharacter>(true);

                if (player != null)
                    list.Add(player);

                return list;
            }
        }

        public virtual void CharacterEnter(OWHCharacter pCharacter)
        {
            if (pCharacter is OWHPlayerCharacter)
            {
                // worldPositionStays is false, so the local transform values are kept and then
                // zeroed below.
                pCharacter.transform.SetParent(_playerLocation, false);

                InvokeEvent();
            }
            else
            {
                bool placed = false;
                // An NPC takes the first slot with no child; when every slot is occupied it is
                // logged and left where it was, skipping the pose reset.
                foreach (Transform NPCTransform in _npcLocation)
                {
                    if (NPCTransform.childCount == 0)
                    {
                        pCharacter.transform.SetParent(NPCTransform, false);
                        placed = true;
                        break;
                    }
                }

                if (!placed)
                {
                    Debug.Log($"Can't find an empty transform for character {pCharacter.name} in Space Location {gameObject.name}");
                    return;
                }
            }

            pCharacter.transform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.identity);
        }

        protected void InvokeEvent()
        {
            List<string> invokedEvent = new List<string>();
            foreach (string eventName in _events)
            {
                if (BaseEventManager.Instance.InvokeUnityEvent(eventName, true))
                {
                    invokedEvent.Add(eventName);
                }
            }

            // Removal runs in a second pass because changing _events during the first foreach
            // would throw; events that returned false stay for the next player entry.
            foreach (string eventName in invokedEvent)
            {
                _events.Remove(eventName);
            }
        }
    }
}
