/*
 * Reef stage component exposing collider sets for choices three and four.
 */
using UnityEngine;

namespace SELVILIN.GGJ
{
    public class Reef : MonoBehaviour
    {
        public Collider[] Choice3Colliders;
        public Collider[] Choice4Colliders;
    }
}
