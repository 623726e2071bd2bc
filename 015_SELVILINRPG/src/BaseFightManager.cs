/*
 * Runs a turn-based fight as a Unity component. StartCombat wraps every ally and enemy in an
 * InCombatFighter, orders them by initiative in _fightersRemaining, moves them to their team slots
 * and starts CombatLoop, which plays rounds while FightInProgress holds. In each round every
 * remaining fighter takes a turn in list order: it chooses an action, and the subclass's
 * PlayAction resolves it through helpers such as ChooseEnemyTarget, MoveToMeleeAttack, HitTarget
 * and MissTarget. TakeDamage picks UI and sound by damage size and moves dead fighters to
 * _fightersOut, and after each turn UpdateCombatStatus ends the fight once only one side is left.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace SELVILIN.RPG
{
    public abstract class BaseFightManager<A, S, SA, FA> : MonoBehaviour where A : BaseAttribute where S : BaseSkill where SA : BaseSecondaryAttribute<A> where FA : Enum
    {
        #region nested team struct
        [Serializable]
        public struct TeamPosition
        {
            [SerializeField] private Transform[] _fightersPos;
            public Transform[] FightersPos => _fightersPos;
        }
        #endregion

        //Fighters
        [Space(10), Header("Fighters")]
        [SerializeField] protected float _meleeAttackRange = .2f;
        /// <summary>
        /// Incremented each round and not reset in this class, so a later fight on the same
        /// component continues the count.
        /// </summary>
        [SerializeField] protected int _roundNumber;
        [Space(10), Header("Fighters")]
        protected List<InCombatFighter<A, S, SA, FA>> _fightersRemaining = new List<InCombatFighter<A, S, SA, FA>>();
        protected List<InCombatFighter<A, S, SA, FA>> _fightersOut = new List<InCombatFighter<A, S, SA, FA>>();
        /// <summary>
        /// Fighter whose turn is running; set by PlayTurn and read by the movement and targeting
        /// helpers, and by PlayRound to recover its index.
        /// </summary>
        protected InCombatFighter<A, S, SA, FA> _currentEntity;

        //Positions
        [SerializeField] protected TeamPosition[] _alliesPositions;
        /// <summary>
        /// Both arrays are indexed by team size minus one: entry k is the layout for a team of k+1
        /// fighters and needs at least k+1 transforms.
        /// </summary>
        [SerializeField] protected TeamPosition[] _ennemiesPositions;

        [Space(10), Header("UI"), SerializeField] protected FightUI<A, S, SA, FA> _ui = null;

        //Damage amount
        [SerializeField] protected int _smallDamageStep = 3;
        [SerializeField] protected int _mediumDamageStep = 6;
        /// <summary>
        /// Inclusive upper bounds checked in order by TakeDamage: with 3, 6 and 10, a hit of 3 is
        /// Small, 7 Heavy and 11 Critical.
        /// </summary>
        [SerializeField] protected int _heavyDamageStep = 10;

        #region Properties
        /// <summary>
        /// True while any remaining fighter is on the enemy side.
        /// </summary>
        public bool EnemyLeft
        {
            get
            {
                for (int i = 0; i < _fightersRemaining.Count; i++)
                {
                    if (!_fightersRemaining[i].Ally)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        public bool FightInProgress { get; private set; }
        #endregion

        /// <summary>
        /// The comparison returns the newcomer's initiative compared with the existing one's, so
        /// the newcomer goes before the first fighter with equal or higher initiative: adding 5, 8,
        /// then 3 gives 3, 5, 8. InitializeFighters re-sorts the list afterwards.
        /// </summary>
        private void AddCharacterInFight(InCombatFighter<A, S, SA, FA> pFighter, bool pComputeInitiative)
        {
            if (pComputeInitiative)
            {
                // StartCombat creates fighters with initiative 0, so this is where the profile's
                // value is read.
                pFighter.Initiative = pFighter.Fighter.Profile.Initiative;
            }

            for (int i = 0; i < _fightersRemaining.Count; i++)
            {
                if (FighterIntiativeComparision(_fightersRemaining[i], pFighter) < 1)
                {
                    _fightersRemaining.Insert(i, pFighter);
                    return;
                }
            }

            _fightersRemaining.Add(pFighter);
        }

        private async Task InitializeFighters(List<InCombatFighter<A, S, SA, FA>> pFighters)
        {
            foreach (InCombatFighter<A, S, SA, FA> lFighter in pFighters)
            {
                AddCharacterInFight(lFighter, true);
            }

            // Sorts highest initiative first, turning 3, 5, 8 into 8, 5, 3; List.Sort is not
            // stable, so equal initiatives may end in any order.
            _fightersRemaining.Sort(delegate (InCombatFighter<A, S, SA, FA> x, InCombatFighter<A, S, SA, FA> y)
            {
                return FighterIntiativeComparision(x, y);
            });

            //SetFightersPositions
            await SetFightersPositions();
        }

        /// <summary>
        /// Per fighter the steps run in sequence: move and turn to the slot, then Draw for a
        /// BaseCharacterController.
        /// </summary>
        private async Task SetFighterPostion(GroundedLivingController pFigtherController, Transform pDest)
        {
            await pFigtherController.MoveAndSetRotation(pDest, true);
            if(pFigtherController is BaseCharacterController lCharacter)
            {
                await lCharacter.Draw();
            }
        }

        private async Task SetFightersPositions()
        {
            int allyCount = 0;
            int ennemyCount = 0;

            // Ends as the number of allies minus one, the index into _alliesPositions.
            int allyTeamIndex = -1;

            for (int i = 0; i < _fightersRemaining.Count; i++)
            {
                if (_fightersRemaining[i].Ally)
                {
                    allyTeamIndex++;
                }
            }

            // Equals the enemy count minus one: 5 fighters with 2 allies give ally index 1 and
            // enemy index 2.
            int ennemyTeamIndex = _fightersRemaining.Count - allyTeamIndex - 2;

            // One task per fighter; all moves run at once and are awaited together.
            Task[] lSetPosTasks = new Task[_fightersRemaining.Count];

            for (int i = 0; i < _fightersRemaining.Count; i++)
            {
                // Slots are handed out in turn order, so the fastest ally takes slot 0 of its
                // layout.
                if (_fightersRemaining[i].Ally)
                {
                    //tell fighter who is its parent
                    _fightersRemaining[i].Fighter.Controller.transform.SetParent(_alliesPositions[allyTeamIndex].FightersPos[allyCount]);
                    // The slot was also made the parent, which MoveToMeleeAttack reads to send an
                    // attacker back.
                    lSetPosTasks[i] = SetFighterPostion(_fightersRemaining[i].Fighter.Controller, _alliesPositions[allyTeamIndex].FightersPos[allyCount]);
                    allyCount++;
                }
                else
                {
                    //tell fighter who is its parent
                    _fightersRemaining[i].Fighter.Controller.transform.SetParent(_ennemiesPositions[ennemyTeamIndex].FightersPos[ennemyCount]);
                    lSetPosTasks[i] = SetFighterPostion(_fightersRemaining[i].Fighter.Controller, _ennemiesPositions[ennemyTeamIndex].FightersPos[ennemyCount]);
                    ennemyCount++;
                }
            }

            await Task.WhenAll(lSetPosTasks);
        }

        /// <summary>
        /// The fighter leaves the turn order before its Die task is returned; the fight ends at
        /// once when the last enemy dies, while an emptied ally side is caught by
        /// UpdateCombatStatus after the turn.
        /// </summary>
        private Task FighterDie(InCombatFighter<A, S, SA, FA> pFighter)
        {
            //Remove fighter from the fight
            _fightersRemaining.Remove(pFighter);
            _fightersOut.Add(pFighter);


            pFighter.Canvas.FighterDead();

            if(!pFighter.Ally && !EnemyLeft)
            {
                FightInProgress = false;
            }

            return pFighter.Fighter.Die();
        }

        /// <summary>
        /// Overriding this changes both the insertion in AddCharacterInFight and the sort, hence
        /// turn order; the default puts higher initiative first.
        /// </summary>
        protected virtual int FighterIntiativeComparision(InCombatFighter<A, S, SA, FA> x, InCombatFighter<A, S, SA, FA> y)
        {
            return y.Initiative.CompareTo(x.Initiative);
        }

        /// <summary>
        /// InCombatFighter does not override Equals, so only that exact wrapper is skipped.
        /// </summary>
        protected bool HasAllies(InCombatFighter<A, S, SA, FA> pFighter)
        {
            foreach(InCombatFighter<A, S, SA, FA> lFighter in _fightersRemaining)
            {
                if(lFighter.Equals(pFighter))
                {
                    continue;
                }

                if(lFighter.Ally == pFighter.Ally)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// pIsAlly picks the side, so the same method lists teammates or opponents of pFighter.
        /// </summary>
        protected List<InCombatFighter<A, S, SA, FA>> OtherFighters(InCombatFighter<A, S, SA, FA> pFighter, bool pIsAlly)
        {
            List<InCombatFighter<A, S, SA, FA>> outList = new List<InCombatFighter<A, S, SA, FA>>();

            foreach(InCombatFighter<A, S, SA, FA> lFighter in _fightersRemaining)
            {
                if(lFighter.Equals(pFighter))
                {
                    continue;
                }

                if(lFighter.Ally == pIsAlly)
                {
                    outList.Add(lFighter);
                }
            }

            return outList;
        }

        /// <summary>
        /// Update the Combat status of the player
        /// </summary>
        protected void UpdateCombatStatus()
        {
            bool lTeamDetected = false;
            // Null until the first fighter's side is recorded.
            bool? lTeam = null;

            foreach(InCombatFighter<A, S, SA, FA> lFighter in _fightersRemaining)
            {
                if(lTeam == null)
                {
                    lTeam = lFighter.Ally;
                    continue;
                }

                if(lTeam != lFighter.Ally)
                {
                    lTeamDetected = true;
                    break;
                }
            }

            FightInProgress = lTeamDetected;
        }

        ///Callbacks
        protected async Task TakeDamage(InCombatFighter<A, S, SA, FA> pTarget, int pDamage)
        {
            //compute damage
            int output = pTarget.Fighter.Profile.TakeDamage(pDamage);

            //Display damage
            if(output == 0) //null damage
            {
                // A zero result from Profile.TakeDamage shows the None display with no sound and
                // returns before the death check.
                _ui.DisplayDamage(output, pTarget, BaseFightUI.DamageTaken.None);
                return;
            }

            if(output <= _smallDamageStep)//weak damage
            {
                _ui.DisplayDamage(output, pTarget, BaseFightUI.DamageTaken.Small);

                AudioManager.Instance.PlayHitWeak();

            }
            else if(output <= _mediumDamageStep) //normal damage
            {
                _ui.DisplayDamage(output, pTarget, BaseFightUI.DamageTaken.Medium);

                AudioManager.Instance.PlayHitNormal();
            }
            else if(output <= _heavyDamageStep) // hard damage
            {
                _ui.DisplayDamage(output, pTarget, BaseFightUI.DamageTaken.Heavy);

                AudioManager.Instance.PlayHitHard();
            }
            else
            {
                // Above _heavyDamageStep the display is Critical, with the same hard hit sound as
                // Heavy.
                _ui.DisplayDamage(output, pTarget, BaseFightUI.DamageTaken.Critical);

                AudioManager.Instance.PlayHitHard();
            }

            // Death is checked after the display, and awaiting FighterDie lets Die finish before
            // the turn goes on.
            if(pTarget.Fighter.Profile.Hp <= 0)
            {
                await FighterDie(pTarget);
            }
        }

        /// <summary>
        /// Display and sound only; no fighter state changes on a miss.
        /// </summary>
        protected void MissTarget(string pAttackerName, Fighter3DCanvas pTargetCanvas)
        {
            _ui.WriteMiss(pAttackerName);
            pTargetCanvas.DisplayMiss();
            AudioManager.Instance.PlayCombatDodge();
        }

        protected Task HitTarget(InCombatFighter<A, S, SA, FA> pTarget, int pDamage)
        {
            _ui.WriteHit(pTarget.Fighter.Name);

            // Callers should await this so a death finishes before the turn continues.
            return TakeDamage(pTarget, pDamage);
        }

        private async Task PlayRound()
        {
            _roundNumber++;
            //Display round number
            _ui.WriteNewRound(_roundNumber);
            await _ui.DisplayNewRound(_roundNumber);

            //Compute round
            int lCurrentNbFighter = _fightersRemaining.Count;
            // Count is read at each pass, since deaths shrink the list during the round.
            for (int i = 0; i < _fightersRemaining.Count; i++)
            {
                await PlayTurn(_fightersRemaining[i]);
                UpdateCombatStatus();
                // Checked after every turn, so a fight can end mid-round.
                if(!FightInProgress)
                {
                    return;
                }

                // update actual turn index if someone dead last turn
                if (lCurrentNbFighter != _fightersRemaining.Count)
                {
                    // Keeps the next turn on the right fighter: with A, B, C, D and C killing A, C
                    // moves to index 1 and the loop goes on to D rather than skipping it. If the
                    // current fighter is no longer listed, IndexOf gives -1 and the round
                    // continues from index 0.
                    i = _fightersRemaining.IndexOf(_currentEntity);
                    lCurrentNbFighter = _fightersRemaining.Count;
                }
            }
        }

        private async void CombatLoop()
        {
            // As async void nothing awaits this loop, so StartCombat returns while rounds still
            // play.
            while (FightInProgress)
            {
                await PlayRound();
            }

            await CombatEnd();
        }

        protected virtual Task CombatEnd()
        {
            // Only fighters still in _fightersRemaining have their canvas component destroyed
            // here.
            foreach (InCombatFighter<A, S, SA, FA> lFighter in _fightersRemaining)
            {
                Destroy(lFighter.Canvas);
            }

            AudioManager.Instance.StopCombat();

            return Task.CompletedTask;
        }

        private async Task PlayTurn(InCombatFighter<A, S, SA, FA> pFighter)
        {
            // Set first, because the UI, PlayAction and the helpers read the acting fighter from
            // this field.
            _currentEntity = pFighter;

            //Set action title
            _ui.WriteTurn( _currentEntity.Fighter.Name);

            //choose action
            FA lChoosenAction = await pFighter.Fighter.ChooseFightAction();

            Debug.Log($"{_currentEntity.Fighter.Name} is {lChoosenAction}");

            //play action
            await PlayAction(lChoosenAction);
        }

        /// <summary>
        /// Subclasses resolve the chosen action for _currentEntity here.
        /// </summary>
        protected abstract Task PlayAction(FA pChoosenAction);

        protected Task MoveCurrentEntityToFighter(IFighter<A, S, SA, FA> lTarget, float pDistance = 0.0f)
        {
            // Passes the target agent's radius plus pDistance as the approach distance: radius 0.5
            // and the default melee range 0.2 give 0.7; the target's controller needs a
            // NavMeshAgent.
            return _currentEntity.Fighter.Controller.MoveToAgent(lTarget.Controller.GetComponent<UnityEngine.AI.NavMeshAgent>().radius + pDistance, lTarget.Controller.transform.position, true);
        }

        protected Task<InCombatFighter<A, S, SA, FA>> ChooseEnemyTarget()
        {
            //Find targets
            List<InCombatFighter<A, S, SA, FA>> lTargets = new List<InCombatFighter<A, S, SA, FA>>();

            for (int i = 0; i < _fightersRemaining.Count; i++)
            {
                // Every remaining fighter of the other side is a candidate; the acting fighter's
                // ChooseTarget makes the pick.
                if (_fightersRemaining[i].Ally == _currentEntity.Ally)
                {
                    continue;
                }

                lTargets.Add(_fightersRemaining[i]);
            }

            //ask enemy status
            return _currentEntity.Fighter.ChooseTarget(lTargets);
        }

        protected async Task MoveToMeleeAttack(InCombatFighter<A, S, SA, FA> pAttacker, InCombatFighter<A, S, SA, FA> pTarget)
        {
            // The attacker's canvas is hidden during the move and shown again back at its slot.
            pAttacker.Canvas.DisplayCanvas(false);

            _ui.WriteAttackChoosen(pAttacker.Fighter.Name, pTarget.Fighter.Name);
            await MoveCurrentEntityToFighter(pTarget.Fighter, _meleeAttackRange);
            // The return move uses _currentEntity with pAttacker's parent slot, so pAttacker must
            // be the current entity.
            await MeleeAttack(pAttacker, pTarget);

            //return to start position
            await _currentEntity.Fighter.Controller.MoveAndSetRotation(pAttacker.Fighter.Controller.transform.parent, true);
            pAttacker.Canvas.DisplayCanvas(true);
        }

        protected abstract Task MeleeAttack(InCombatFighter<A, S, SA, FA> pAttacker, InCombatFighter<A, S, SA, FA> pTarget);
        protected abstract Task Shoot(InCombatFighter<A, S, SA, FA> pAttacker, InCombatFighter<A, S, SA, FA> pTarget);
        protected abstract Task SetCameraStartPosition(Camera pCamera);

        //Start a combat with given fighter
        public virtual async void StartCombat(IFighter<A, S, SA, FA>[] pAlly, IFighter<A, S, SA, FA>[] pEnnemy, Camera pCamera)
        {
            // Fighters are added to whatever _fightersRemaining already holds; nothing here
            // empties it.
            Debug.Log("Start combat");

            // Set before setup so the loop started at the end runs.
            FightInProgress = true;

            List<InCombatFighter<A, S, SA, FA>> lFighters = new List<InCombatFighter<A, S, SA, FA>>();

            foreach (IFighter<A, S, SA, FA> lAlly in pAlly)
            {
                // Initiative 0 is a placeholder; InitializeFighters reads the real value from the
                // profile.
                lFighters.Add(new InCombatFighter<A, S, SA, FA>(lAlly, 0, true, _ui.Fighter3DCanvasPrefab, pCamera));
            }

            foreach (IFighter<A, S, SA, FA> lEnnemy in pEnnemy)
            {
                lFighters.Add(new InCombatFighter<A, S, SA, FA>(lEnnemy, 0, false, _ui.Fighter3DCanvasPrefab, pCamera));
            }

            // Camera placement and fighter placement run at the same time.
            await Task.WhenAll(SetCameraStartPosition(pCamera), InitializeFighters(lFighters));

            foreach(InCombatFighter<A, S, SA, FA> lFighter in _fightersRemaining)
            {
                // Canvases appear only after every fighter has reached its slot.
                lFighter.Canvas.DisplayCanvas(true);
                LogManager.Gameplay.Log($"{lFighter.Fighter.Name} : {lFighter.Initiative}");
            }

            _ui.gameObject.SetActive(true);

            // Not awaited; StartCombat completes while CombatLoop keeps running.
            CombatLoop();
        }

        public override string ToString()
        {
            StringBuilder lSb = new StringBuilder("FightManager :\n");

            for(int i = 0; i < _fightersRemaining.Count; i++)
            {
                lSb.Append($"Team : {_fightersRemaining[i]}\n");
            }

            return lSb.ToString();
        }
    }
}
