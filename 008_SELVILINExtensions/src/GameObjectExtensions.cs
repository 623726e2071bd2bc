using System.Collections.Generic;
using UnityEngine;

namespace SELVILIN.Extensions
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// The world bounds enclosing every Renderer on the object and its children. With no
        /// renderer, an empty box at the object's position.
        /// </summary>
        public static Bounds GetRendererBounds(this GameObject pGameObject)
        {
            var lRenderers = pGameObject.GetComponentsInChildren<Renderer>();
            if (lRenderers.Length == 0)
                return new Bounds(pGameObject.transform.position, Vector3.zero);

            var lBounds = lRenderers[0].bounds;
            for (int i = 1; i < lRenderers.Length; i++)
                lBounds.Encapsulate(lRenderers[i].bounds);
            return lBounds;
        }
    
        /// <summary>
        /// The first T found on the objects, in their order; null when none has one.
        /// </summary>
        public static T GetComponentInEnumerable<T>(this IEnumerable<GameObject> pGameObjects)
        {
            foreach (GameObject lGameObject in pGameObjects)
            {
                if (lGameObject.TryGetComponent(out T lComponent))
                    return lComponent;
            }
            return default;
        }
    }
}
