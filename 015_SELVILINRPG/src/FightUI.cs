/*
 * Fight interface, generic over attribute, skill, secondary attribute and a fight-action enum.
 * DisplayDamage narrates a hit according to its severity, then animates the target's canvas with
 * the damage and the remaining HP percent. PlayerChooseFightAction blocks until something outside
 * this class stores a nonzero action.
 */
using System;
using System.Threading.Tasks;
using SELVILIN.Async;
using UnityEngine;

namespace SELVILIN.RPG
{
	public class FightUI<A, S, SA, FA> : BaseFightUI where A : BaseAttribute where S : BaseSkill where SA : BaseSecondaryAttribute<A> where FA : Enum
	{
		protected FA _selectedAction;
		[SerializeField] protected ConfirmWindow _confirmPopUp;
		
		public async Task<IFighter<A, S, SA, FA>> SelectTarget()
		{
			await AsyncUtility.WaitForSeconds(1);
			return null;
		}

		public Task DisplayDamage(float pDamage, InCombatFighter<A, S, SA, FA> pTarget, DamageTaken pDamageTaken)
		{
			switch (pDamageTaken)
			{
				// A zero-damage hit is only narrated. The target's canvas is not animated, and the
				// returned task is already complete.
				case DamageTaken.None:
					WriteZeroDamageHit();
					return Task.CompletedTask;
				case DamageTaken.Small:
					WriteSmallDamageHit(pTarget.Fighter.Name);
					break;
				case DamageTaken.Medium:
					WriteMediumDamageHit(pTarget.Fighter.Name);
					break;
				case DamageTaken.Heavy:
					WriteHighDamageHit(pTarget.Fighter.Name);
					break;
				case DamageTaken.Critical:
					WriteCriticalDamageHit(pTarget.Fighter.Name);
					break;
			}

			return pTarget.Canvas.DisplayHit(pDamage, pTarget.Fighter.Profile.HpPercent);
		}

		public async Task<FA> PlayerChooseFightAction()
		{
			// Resetting to default makes the wait below run until a nonzero action is set, so an
			// enum member whose value is 0 can never be returned as a choice.
			_selectedAction = default;
			
			await AsyncUtility.WaitWhile(() => Convert.ToInt16(_selectedAction) == 0);

			return _selectedAction;
		}
	}
}
