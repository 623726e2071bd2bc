/*
 * Describes an item a character holds: SpawnedItem keeps a prefab with a local position and
 * rotation, Spawn instantiates it under a parent and places it, and CharacterHandedItem pairs that
 * item with hand and animation types and destroys its spawned instance.
 */
using UnityEngine;
using SELVILIN.Extensions;

namespace SELVILIN
{
    public class CharacterHandedItem
    {
        public SpawnedItem Item {  get; private set; }
        public HandedAnimationType AnimationType { get; private set; }
        public HandedType HandedType { get; private set; }

        public CharacterHandedItem(SpawnedItem pItem, HandedType pHandedType, HandedAnimationType pAnimationType)
        {
            Item = pItem;
            HandedType = pHandedType;
            AnimationType = pAnimationType;
        }

        public void Destroy()
        {
            // Instance stays null until Spawn runs, so destroying an unspawned item does nothing.
            if (Item.Instance != null)
            {
                Object.Destroy(Item.Instance);
            }
        }
    }

    public class SpawnedItem
    {
        public GameObject Prefab { get; private set; }
        public GameObject Instance { get; private set; }
        public Vector3 Position { get; private set; }
        public Quaternion Rotation { get; private set; }

        public SpawnedItem(GameObject pPrefab, Vector3 pPosition, Quaternion pRotation)
        {
            Prefab = pPrefab;
            Position = pPosition;
            Rotation = pRotation;
        }

        public void Spawn(Transform pParent)
        {
            Instance = Object.Instantiate(Prefab, pParent);
            // Local values are applied after parenting, so the placement is relative to the
            // parent.
            Instance.transform.SetLocalPositionAndRotation(Position, Rotation);
        }
    }
}
