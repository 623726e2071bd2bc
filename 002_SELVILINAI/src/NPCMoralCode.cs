/*
 * Stores an NPC's moral judgements as two inspector lists: how much it likes given objects, and
 * how commendable it finds given actions, each rated in -1..1. Lookups scan a list and return the
 * first matching entry. NPCBrain.ProcessEvent uses them to get the coefficient that sets an
 * emotion's direction and strength.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELVILIN.AI
{
    [CreateAssetMenu(fileName = "NPCMoralCode", menuName = "Data/IA/Brain/MoralCode")]
    public class NPCMoralCode : ScriptableObject
    {
        [SerializeField]
        private List<ObjectAttitude> _objectAttitudes;

        [SerializeField]
        private List<CommendableAttitude> _commendableAttitude;

        public List<ObjectAttitude> ObjectAttitudes => _objectAttitudes;
        public List<CommendableAttitude> CommendableAttitudes => _commendableAttitude;

        public bool HasObjectAttitude(ObjectEntity pObject)
        {
            for(int i=0; i< _objectAttitudes.Count; i++)
            {
                if (_objectAttitudes[i].Object == pObject)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Unlisted objects get 0, which ProcessEvent treats as a neutral patient.
        /// </summary>
        public float GetObjectAttitude(ObjectEntity pObject)
        {
            for (int i = 0; i < _objectAttitudes.Count; i++)
            {
                if (_objectAttitudes[i].Object == pObject)
                    return _objectAttitudes[i].Value;
            }
            return 0f;
        }
        /// <summary>
        /// With no entry for the action, the action's own Effect is returned, so an unlisted action
        /// is judged by its effect alone.
        /// </summary>
        public float GetCommendableAttitude(Action pAction)
        {
            
            for (int i = 0; i < _commendableAttitude.Count; i++)
            {
                if(_commendableAttitude[i].Action == pAction)
                    return _commendableAttitude[i].Value;
            }
            return pAction.Effect;
        }
    }
    /// <summary>
    /// Pairs an object with the NPC's attitude toward it; the constructor lets entries be built in
    /// code as well as in the inspector.
    /// </summary>
    [System.Serializable]
    public class ObjectAttitude
    {
        [SerializeField]
        private ObjectEntity _object;
        [SerializeField, Range(-1f, 1f)]
        private float _value;
        public ObjectEntity Object => _object;
        public float Value => _value;

        public ObjectAttitude(ObjectEntity pObjectEntity, float pValue)
        {
            _object = pObjectEntity;
            _value = pValue;
        }
    }

    [System.Serializable]
    public class CommendableAttitude
    {
        [SerializeField]
        private Action _action;
        [SerializeField, Range(-1f, 1f)]
        private float _value;

        public Action Action => _action;
        public float Value => _value;
        public CommendableAttitude(Action pAction, float pValue)
        {
            _action = pAction;
            _value = pValue;
        }
    }
}
