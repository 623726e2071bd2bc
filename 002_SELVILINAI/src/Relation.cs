/*
 * Serializable data holders: one for a relation between two entities with four numeric measures,
 * and one for a named social role; neither exposes public members.
 */
using UnityEngine;

namespace SELVILIN.AI
{
    [System.Serializable]
    public class SocialRelation
    {
        [SerializeReference]
        private IEntity _agent;
        [SerializeReference]
        private IEntity _other;
        [SerializeField]
        private float _appreciation;
        [SerializeField]
        private float _dominance;
        [SerializeField]
        private float _familiarity;
        [SerializeField]
        private float _solidarity;
    }

    [System.Serializable]
    public class SocialRole
    {
        [SerializeField]
        private string _name;
    }
}
