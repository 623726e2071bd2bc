/*
 * Runs an enemy's state machine: Idle, Patrol, Alert and Hunt. Start launches a scan loop that
 * calls FindTarget every _scannerUpdate seconds until the object is destroyed. The first detection
 * switches to Alert and sends the agent toward the player. Alert turns into Hunt after enough scan
 * ticks. Hunt runs its own loop that chases a point near the prey and calls Attack when
 * SetAgentDestination returns false. The Behavior setter shuts down the old state before it sets
 * up the new one, and it links this class to AgentPatrol through IsPatrolling.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AI;

namespace SELVILIN.AI
{
    [RequireComponent(typeof(BaseCharacterController))]
    public class BaseEnemy : MonoBehaviour
    {
        public enum AIBehavior
        {
            Idle,
            Patrol,
            Alert,
            Hunt,
        }
        
        [Header("GameObject ref")]
        [SerializeField] 
        private Transform _playerTransform;
        
        [Header("Patrol ref")]
        [SerializeField] private AgentPatrol _agentPatrol;

        [Header("Scanner ref")]
        [SerializeField] 
        private float _scannerUpdate = .5f;
        [SerializeField]
        private Gamekit3D.TargetScanner _playerScanner;

        [Header("Hunt ref")]
        [SerializeField] 
        private bool _runDuringHunt;
        [SerializeField]
        private float _timeToStopHunt = 2;
        [SerializeField]
        private float _huntAttackOffset = 1;
        [SerializeField]
        private float _timeToStartHuntFromAlert = 1;
        [SerializeField]
        private float _huntUpdate = .25f;

        /// <summary>
        /// Starts as Idle, the enum's default value.
        /// </summary>
        private AIBehavior _behavior;
        private Transform _preyTransform;
        private Transform _alertTransform;
        private BaseCharacterController _character;
        private System.Threading.CancellationTokenSource _huntCts;

        private bool _haveTarget;
        /// <summary>
        /// Grows by _scannerUpdate on each scan tick without a detection, and resets to 0 on a
        /// detection.
        /// </summary>
        protected float _timerSinceLostTarget;
        /// <summary>
        /// Counts scan time spent in Alert. It advances by _scannerUpdate per tick rather than by
        /// measured time.
        /// </summary>
        private float _timerSinceAlerted;
        
        public AIBehavior Behavior
        {
            get => _behavior;
            private set
            {
                // Same-value writes do nothing, so repeated Alert calls do not reset
                // _timerSinceAlerted.
                if (_behavior != value)
                {
                    switch (_behavior)
                    {
                        case AIBehavior.Patrol:
                            _agentPatrol.IsPatrolling = false;
                            break;
                        case AIBehavior.Hunt:
                            // Leaving Hunt cancels the hunt loop. _huntCts was created
                            // synchronously by the Hunt call in StartHunt.
                            _huntCts.Cancel();
                            break;
                    }

                    switch (value)
                    {
                        case AIBehavior.Patrol:
                            _agentPatrol.IsPatrolling = true;
                            break;
                        case AIBehavior.Alert:
                            _timerSinceAlerted = 0;
                            break;
                    }
                    // The field is assigned only after both switches have run.
                    _behavior = value;
                }
            }
        }
        
        
        

        private void Awake()
        {
            _character = GetComponent<BaseCharacterController>();
        }

        private void Start()
        {
            // Not awaited. The loop stops through destroyCancellationToken.
            SearchForTarget();
        }

        private async Task SearchForTarget()
        {
            while (!destroyCancellationToken.IsCancellationRequested)
            {
                FindTarget();
                await Awaitable.WaitForSecondsAsync(_scannerUpdate);
            }
        }

        private async Task Hunt()
        {
            _huntCts = new System.Threading.CancellationTokenSource();
            
            while (!_huntCts.IsCancellationRequested)
            {
                // Targets a point on the line from the prey toward this enemy, _huntAttackOffset
                // units from the prey. Example: prey at (0,0,0), enemy at (10,0,0) and offset 1
                // give (1,0,0).
                var lPreyAgentPos = _preyTransform.position + (transform.position - _preyTransform.position).normalized * _huntAttackOffset;
                
                if (_character.SetAgentDestination(lPreyAgentPos, _runDuringHunt))
                {
                    LogManager.AI.Log($"SetAgent Hunt Destination {lPreyAgentPos}!");
                    await Awaitable.WaitForSecondsAsync(_huntUpdate);
                }
                else
                {
                    // Attacks while in reach, then keeps chasing on the next pass.
                    Attack(_preyTransform);
                    await Awaitable.WaitForSecondsAsync(_huntUpdate);
                }
            }
        }

        /// <summary>
        /// Only logs the attack and returns an already completed task.
        /// </summary>
        private Task Attack(Transform pTransform)
        {
            LogManager.AI.Log( name + " Attack " + pTransform.name + "!");
            return Task.CompletedTask;
        }

        private void FindTarget(bool pUseHeightDifference = true)
        {
            // Height difference is taken into account only while no target is held.
            var lHasDetectedTarget = _playerScanner.Detect(transform, _playerTransform, !_haveTarget && pUseHeightDifference);
            LogManager.AI.Log($"Find Target {lHasDetectedTarget}!");
            if(!_haveTarget)
            {
                
                if (lHasDetectedTarget)
                {
                    LogManager.AI.Log($"Find Target for the fist time {lHasDetectedTarget}!");
                    _haveTarget = true;
                    Alert(_playerTransform);
                }
            }
            else
            {
                LogManager.AI.Log("Have a current Target");
                
                // Example: with _scannerUpdate 0.5 and _timeToStartHuntFromAlert 1, the second
                // tick after the alert reaches 1.0 and starts the hunt.
                if (_behavior == AIBehavior.Alert)
                {
                    _timerSinceAlerted += _scannerUpdate;
                    if(_timerSinceAlerted >= _timeToStartHuntFromAlert)
                        StartHunt(_playerTransform);
                }
                if (!lHasDetectedTarget)
                {
                    _timerSinceLostTarget += _scannerUpdate;
                    // Squared lengths are compared to avoid a square root. Example: radius 10 and
                    // distance 12 give 144 > 100, so the enemy returns to patrol. While the player
                    // is still within the radius, _haveTarget stays true and the test repeats on
                    // each tick.
                    if (_timerSinceLostTarget >= _timeToStopHunt)
                    {
                        var lSqrDistance = (_playerTransform.position - transform.position).sqrMagnitude;
                        if (lSqrDistance > _playerScanner.DetectionRadius * _playerScanner.DetectionRadius)
                        {
                            _haveTarget = false;
                            Behavior = AIBehavior.Patrol;
                        }
                    }
                }
                else
                {
                    if (lHasDetectedTarget != _haveTarget)
                        _haveTarget = lHasDetectedTarget;
                    _timerSinceLostTarget = 0;
                }
            }
        }

        #region Behaviors

        /// <summary>
        /// Public, so other code can also raise an alert. The state is switched before the alert
        /// transform is stored.
        /// </summary>
        public void Alert(Transform pAlert)
        {
            Behavior = AIBehavior.Alert;
            _alertTransform = pAlert;
            _character.SetAgentDestination(_alertTransform.position);
            LogManager.AI.Log( name + " alerted by " + pAlert.name + "!");
        }

        public void StartHunt(Transform pPrey)
        {
            Behavior = AIBehavior.Hunt;
            _preyTransform = pPrey;
            LogManager.AI.Log( name + " start hunting " + pPrey.name);

            // Not awaited; the hunt loop runs until the state changes.
            Hunt();
        }

        /// <summary>
        /// Entering Patrol sets IsPatrolling on the AgentPatrol, which launches its patrol loop.
        /// </summary>
        public void StartPatrol()
        {
            Behavior = AIBehavior.Patrol;
            
        }

        #endregion
    }
}
