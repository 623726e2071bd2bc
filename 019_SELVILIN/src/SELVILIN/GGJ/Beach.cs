/*
 * Beach stage component holding the collider sets for the first two choices and the coconut
 * objects; ChopCoconut swaps the tree coconut for the ground one.
 */
using UnityEngine;

namespace SELVILIN.GGJ
{
    public class Beach : MonoBehaviour
    {
        public Collider[] Choice1Colliders;
        public Collider[] Choice2Colliders;

        [SerializeField] private GameObject _coconutInTree;
        [SerializeField] private GameObject _coconutOnGround;
        [SerializeField] private Collider[] _coconutColliders;

        public void ChopCoconut()
        {
            _coconutInTree.SetActive(false);
            _coconutOnGround.SetActive(true);
            // Disabled colliders are skipped by physics raycasts, including the input hover and
            // click rays, so the chopped coconut can no longer be targeted.
            for (int i = 0; i < _coconutColliders.Length; i++)
            {
                _coconutColliders[i].enabled = false;
            }
        }
    }
}
