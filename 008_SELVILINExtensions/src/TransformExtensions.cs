/*
 * Transform helpers for placing, moving, clearing, searching and spawning children.
 */
using UnityEngine;

namespace SELVILIN.Extensions
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Copies only the position; the rotation comes from view as the new forward.
        /// </summary>
        public static void SetPositionAndView(this Transform source, Transform destination, Vector3 view)
        {
            source.position = destination.position;
            source.forward = view;
        }

        /// <summary>
        /// Input  is Vector2, Output is Vector3
        /// </summary>
        public static Vector3 Move3DVector(this Transform transform, Vector2 input, float horizontalangle)
        {
            // Forward input is split by the converted angle. At 0° y drives forward only, and at
            // 90° it drives up only, while x always drives right.
            horizontalangle = FloatExtensions.AngleConvert(horizontalangle);
            return input.y * Mathf.Cos(Mathf.Deg2Rad * horizontalangle) * transform.forward + transform.right * input.x +  input.y * Mathf.Sin(Mathf.Deg2Rad * horizontalangle) * transform.up;
        }
        
        public static void DestroyAllChildren(this Transform transform)
        {
            // DestroyImmediate takes each child out at once, so childCount falls and the loop
            // ends. A deferred destroy would leave child 0 in place.
            while (transform.childCount > 0)
            {
                Object.DestroyImmediate(transform.GetChild(0).gameObject);
            }
        }
        
        /// <summary>
        /// Searches depth-first and checks the node itself first, so a matching root is returned.
        /// The first match in child order wins.
        /// </summary>
        public static Transform FindChildRecursivelyByName(this Transform trans, string name)
        {
            if (trans.name == name)
            {
                return trans.transform;
            }

            foreach (Transform child in trans)
            {
                Transform found = child.FindChildRecursivelyByName(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
        
        public static GameObject InstatiateAtRenderCenter(this Transform transform, GameObject go)
        {
            var l_newgo = Object.Instantiate(go, transform);
            // Moves the copy by the negated center that GetRendererBounds reports for the source
            // object.
            l_newgo.transform.localPosition -= go.GetRendererBounds().center;
            return l_newgo;
        }
    }
}
