using System.Reflection;
using UnityEngine;

namespace SELVILIN.Extensions
{
    public static class ComponentExtensions
    {
        /// <summary>
        /// Copies the fields the game's own classes declare on pOther (public and private, down to
        /// the engine's base classes) onto pComponent, and returns pComponent.
        /// </summary>
        public static T GetCopyOf<T>(this Component pComponent, T pOther) where T : Component
        {
            for (System.Type lType = pOther.GetType(); lType != null && lType.Assembly != typeof(Component).Assembly; lType = lType.BaseType)
            {
                foreach (FieldInfo lField in lType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    lField.SetValue(pComponent, lField.GetValue(pOther));
                }
            }
            return pComponent as T;
        }
    }
}
