/*
 * Moves a character between the points of a patrol path and runs each point's own on-arrival
 * routine. Setting IsPatrolling to true starts an async loop. Its first leg chooses the target
 * with _resumePatrol, and every later leg uses _nextPatrol. Each leg stores a new
 * CancellationTokenSource in _cts before its first await. Turning patrolling off cancels that
 * source and stops the agent, and the loop then ends after the leg in progress. Sequential and
 * closest modes share _currentPatrolIndex, so a sequential leg continues from whichever point was
 * last chosen.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Random = UnityEngine.Random;

namespace SELVILIN.AI
{
    [RequireComponent(typeof(BaseCharacterController))]
    public class AgentPatrol : MonoBehaviour
    {
        /// <summary>
        /// Sequential takes the next index and wraps to 0 after the last one; Closest picks the
        /// nearest point by the metric in _closestPointType.
        /// </summary>
        public enum PatrolBehavior
        {
            Sequential,
            Closest,
        }
        
        [SerializeField] 
        private PatrolPath _patrolPath;
        [SerializeField] 
        private PatrolBehavior _nextPatrol;
        /// <summary>
        /// Used only for the first leg after patrolling starts.
        /// </summary>
        [SerializeField] 
        private PatrolBehavior _resumePatrol = PatrolBehavior.Closest;
        /// <summary>
        /// Minimum distance a candidate must exceed in both closest-point searches, which keeps the
        /// agent from choosing the point it is already standing on.
        /// </summary>
        [SerializeField] 
        private float _remainingDistance = .5f;
        [SerializeField] 
        private ClosestPointType _closestPointType;


        private BaseCharacterController _character;
        /// <summary>
        /// Starts at -1 so that the first sequential step increments it to 0, the first point.
        /// </summary>
        private int _currentPatrolIndex = -1;
        /// <summary>
        /// Source of the most recent leg; Patrol replaces it on every call, and StopPatrol cancels
        /// whichever one is current.
        /// </summary>
        CancellationTokenSource _cts;

        /// <summary>
        /// The setter ignores same-value writes, so a patrol launches only on a false-to-true
        /// change.
        /// </summary>
        private bool _isPatrolling;
        public bool IsPatrolling
        {
            get => _isPatrolling;
            set
            {
                if (value != _isPatrolling)
                {
                    _isPatrolling = value;
                    if (_isPatrolling)
                    {
                        LaunchPatrol();
                    }
                    else
                    {
                        StopPatrol();
                    }
                }
            }
        }


        public enum ClosestPointType
        {
            DistanceInWorldUnit,
            PathDistance,
        };

        private void Awake()
        {
            _character = GetComponent<BaseCharacterController>();
        }

        /// <summary>
        /// The setter does not await this. Patrol runs synchronously up to its first await and
        /// assigns _cts before that, so reading _cts right after the call gets the source of the
        /// leg just started.
        /// </summary>
        private async void LaunchPatrol()
        {
            var lLeg = Patrol(_resumePatrol);
            var lCts = _cts;
            await lLeg;
            // Ends when patrolling is switched off, or when the leg that just finished was
            // cancelled.
            while (_isPatrolling && !lCts.IsCancellationRequested)
            {
                lLeg = Patrol(_nextPatrol);
                lCts = _cts;
                await lLeg;
            }
        }

        private async Task Patrol(PatrolBehavior pBehavior)
        {
            // Each leg gets its own source, so a stop marks only the leg in progress as cancelled.
            var lCts = new CancellationTokenSource();
            _cts = lCts;
            switch (pBehavior)
            {
                case PatrolBehavior.Sequential:
                    await GoToNextPatrolPoint();
                    break;
                case PatrolBehavior.Closest:
                    await GoToClosestPatrolPoint();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // If patrolling was stopped during the move, the point's wait and rotation routine is
            // skipped.
            if (lCts.IsCancellationRequested)
                return;

            // _currentPatrolIndex was set by GoToNextPatrolPoint or GoToClosestPatrolPoint just
            // before this.
            await _patrolPath.PatrolPoints[_currentPatrolIndex].ApplyBehavior(transform);
        }

        private void StopPatrol()
        {
            // _cts is null until the first leg has started.
            _cts?.Cancel();
            _character.StopAgent();
        }

        
        private void FindClosestPatrolPoint()
        {
            int lClosestIndex;
                
            switch (_closestPointType)
            {
                case ClosestPointType.DistanceInWorldUnit:
                    lClosestIndex = GetIndexForClosestPointInWorldUnit();

                    break;
                case ClosestPointType.PathDistance:
                    lClosestIndex = GetIndexForClosestPointByPathDistance();

                    break;
                default:
                    throw new NotImplementedException();
            }

            _currentPatrolIndex = lClosestIndex;
        }

        /// <summary>
        /// Uses point 0 as the starting best. If point 0 is within _remainingDistance, its distance
        /// becomes float.MaxValue so that any farther point beats it. Example with
        /// _remainingDistance 0.5 and distances 0.2, 3 and 5: point 0 is discarded and point 1
        /// wins. If every point is that close, the result stays 0.
        /// </summary>
        private int GetIndexForClosestPointInWorldUnit()
        {
            int lClosestIndex = 0;
            float lClosestDistance = Vector3.Distance(transform.position, _patrolPath.GetPoint(0).position);

            if (lClosestDistance < _remainingDistance)
                lClosestDistance = float.MaxValue;

            for (int i = 1; i < _patrolPath.PatrolPoints.Length; i++)
            {
                var lDistance = Vector3.Distance(transform.position, _patrolPath.GetPoint(i).position);

                if (lDistance < lClosestDistance && lDistance > _remainingDistance)
                {
                    lClosestDistance = lDistance;
                    lClosestIndex = i;
                }
            }

            return lClosestIndex;
        }
        
        /// <summary>
        /// Same selection as the world-unit version, but it measures walking distance along a
        /// NavMesh path restricted to the agent's area mask. One NavMeshPath object is reused for
        /// every query.
        /// </summary>
        private int GetIndexForClosestPointByPathDistance()
        {
            int lClosestIndex = 0;
            UnityEngine.AI.NavMeshPath lPath = new UnityEngine.AI.NavMeshPath();

            UnityEngine.AI.NavMesh.CalculatePath(transform.position, _patrolPath.GetPoint(0).position, _character.AgentAreaMask,
                lPath);

            float lClosestLength = 0;
            // Sums the segments between path corners. Example: corners (0,0,0), (3,0,0) and
            // (3,0,4) give 3 + 4 = 7. An empty corner list gives 0, which the _remainingDistance
            // check then rejects.
            for (int i = 1; i < lPath.corners.Length; i++)
                lClosestLength += Vector3.Distance(lPath.corners[i - 1], lPath.corners[i]);

            if (lClosestLength < _remainingDistance)
                lClosestLength = float.MaxValue;

            for (int i = 1; i < _patrolPath.PatrolPoints.Length; i++)
            {
                UnityEngine.AI.NavMesh.CalculatePath(transform.position, _patrolPath.GetPoint(i).position, _character.AgentAreaMask,
                    lPath);

                float lLength = 0;
                for (int j = 1; j < lPath.corners.Length; j++)
                    lLength += Vector3.Distance(lPath.corners[j - 1], lPath.corners[j]);

                // A length of 0, for example from a path with no corners, never passes the check
                // against _remainingDistance.
                if (lLength < lClosestLength && lLength > _remainingDistance)
                {
                    lClosestLength = lLength;
                    lClosestIndex = i;
                }
            }

            return lClosestIndex;
        }

        private async Task GoToClosestPatrolPoint()
        {
            FindClosestPatrolPoint();
            await  _character.WaitGoToDestination(_patrolPath.GetPoint(_currentPatrolIndex).position);
        }

        private async Task GoToNextPatrolPoint()
        {
            // Example: with 3 points and the index at 2, the index becomes 3, which wraps back to
            // 0.
            _currentPatrolIndex++;

            if (_currentPatrolIndex >= _patrolPath.PatrolPoints.Length) 
                _currentPatrolIndex = 0;

            await  _character.WaitGoToDestination(_patrolPath.GetPoint(_currentPatrolIndex).position);
        }
    }
}
