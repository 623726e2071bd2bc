/*
 * Declares what a combat participant must provide. It exposes its profile, controller, weapon
 * damage and the offset of its 3D UI canvas. It also answers each combat decision asynchronously
 * as a Task: dying, choosing an action or a target, and choosing whether to flee.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using SELVILIN.Extensions;

namespace SELVILIN.RPG
{
    public interface IFighter<A, S, SA, FA> : IMale where A : BaseAttribute where S : BaseSkill where SA : BaseSecondaryAttribute<A> where FA : System.Enum
    {
        BaseFighterProfile<A, S, SA> Profile { get; }
        string Name { get; }
        GroundedLivingController Controller { get; }
        int WeaponDamage { get; }
        Vector3 UI3DCanvasOffset { get; }

        Task Die();
        /// <summary>
        /// The chosen action is a value of the enum type bound to FA, as the interface's constraint
        /// requires.
        /// </summary>
        Task<FA> ChooseFightAction();
        Task<InCombatFighter<A, S, SA, FA>> ChooseTarget(List<InCombatFighter<A, S, SA, FA>> pFighters);
        Task<bool> AcceptFlee(InCombatFighter<A, S, SA, FA> pWeakFighter);
        Task<bool> FleeWithTeam();
        Task<bool> FleeAndLeaveStayingAllies(List<InCombatFighter<A, S, SA, FA>> pFighters);
    }
}
