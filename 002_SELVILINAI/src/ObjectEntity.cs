/*
 * A named object asset that events can target as a patient; equality and hash code both rest on
 * the name alone, so two assets sharing a name compare equal.
 */
using UnityEngine;

namespace SELVILIN.AI
{
    [CreateAssetMenu(fileName = "ObjectEntity", menuName = "Data/IA/Vocabulary/Object")]
    public class ObjectEntity : ScriptableObject, IPatient
    {
        [SerializeField]
        private string _name;
        public string Name => _name;

        public override bool Equals(object pObj) => pObj != null && pObj is ObjectEntity && (pObj as ObjectEntity).Name == _name;

        public override int GetHashCode() => System.HashCode.Combine(_name);
    }
    public interface IPatient
    {
        public string Name { get; }
        bool Equals(System.Object other);
    }
}
