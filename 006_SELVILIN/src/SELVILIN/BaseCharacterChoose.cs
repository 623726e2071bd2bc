/*
 * Serializable character entry: Unity serialization fills the name, controller and origin
 * transform, while only this class and subclasses can set them in code.
 */
using UnityEngine;

namespace SELVILIN
{
    [System.Serializable]
    public class BaseCharacterChoose : ICharacterInfo
    {
        [field: SerializeField] public string Name { get; protected set; }
        [field: SerializeField] public BaseCharacterController Controller { get; protected set; }
        [field: SerializeField] public Transform OriginTransform { get; protected set; }
    }
}
