/*
 * Holds the patrol points in the order set in the Inspector; GetPoint returns a point's transform,
 * or null for an index outside the array.
 */
using UnityEngine;

namespace SELVILIN.AI
{
    public sealed class PatrolPath : MonoBehaviour
    {
        [field: SerializeField] 
        public PatrolPoint[] PatrolPoints { get; private set; }
        
        public Transform GetPoint(int pPointIndex)
        {
            if (pPointIndex >= 0  && pPointIndex < PatrolPoints.Length)
                return PatrolPoints[pPointIndex].transform;
            
            return null;
        }
    }
}
