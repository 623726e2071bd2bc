using UnityEngine;

namespace SELVILIN.AI
{
    /// <summary>
    /// A named thinking being (a character's brain): it can act in an emotional event and be the
    /// one it happens to.
    /// </summary>
    public class IntelligentEntity : ScriptableObject, IEntity, IPatient
    {
        [SerializeField]
        protected string _name;
        public string Name => _name;
    }
}
