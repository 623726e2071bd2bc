/*
 * Defines what a patroller does on reaching this point. ApplyBehavior picks a timing mode that
 * combines a _timeOnPoint wait with a rotation chosen by _rotationBehavior. Rotations chain
 * TransformAsync.RotationLerpAsync calls on the patroller's local Euler angles. Each call reads
 * the angles only after the previous turn has ended, so the left, right and both-sides sweeps come
 * back to the starting heading. Default and RotateForward perform no turn.
 */
using System;
using System.Threading.Tasks;
using SELVILIN.Async;
using Extensions;
using UnityEngine;

namespace SELVILIN.AI
{
	public sealed class PatrolPoint : MonoBehaviour
	{
		public enum DestinationBehavior
		{
			Default,
			RotateForward,
			RotateLeft,
			RotateRight,
			RotateBothSides,
			Rotate180
		};
		
		public enum TimeBehavior
		{
			DoWhile,
			WaitAndDo,
			DoThenWait
		};

		[SerializeField] 
		private DestinationBehavior _rotationBehavior;
		[SerializeField] 
		private TimeBehavior _timeBehavior;
		[SerializeField] 
		private float _timeOnPoint = .5f;

		/// <summary>
		/// Takes the wait time plus the rotation time in total.
		/// </summary>
		private async Task WaitAndDo(Transform pPatroller)
		{
			LogManager.AI.Log( $"Wait {_timeOnPoint} And Do {_rotationBehavior}");
			await Awaitable.WaitForSecondsAsync(_timeOnPoint);
			await ApplyRotationBehavior(pPatroller);
		}
		
		/// <summary>
		/// Starts both at once, so the total time is the longer of the two. Example: a 0.5 s wait
		/// and a 2 s turn finish after 2 s.
		/// </summary>
		private async Task DoWhile(Transform pPatroller)
		{
			LogManager.AI.Log($"Do {_rotationBehavior} While Waiting {_timeOnPoint}");
			var lWaitTask = Awaitable.WaitForSecondsAsync(_timeOnPoint).AsTask();
			var lBehaviorTask = ApplyRotationBehavior(pPatroller);
			
			await Task.WhenAll(lWaitTask, lBehaviorTask);
		}
		
		/// <summary>
		/// Same total as WaitAndDo, but the turn happens first.
		/// </summary>
		private async Task DoThenWait(Transform pPatroller)
		{
			LogManager.AI.Log($"Do {_rotationBehavior} and Wait {_timeOnPoint}");
			await ApplyRotationBehavior(pPatroller);
			await Awaitable.WaitForSecondsAsync(_timeOnPoint);
		}

		/// <summary>
		/// Default has no case, so it finishes at once without turning.
		/// </summary>
		private async Task ApplyRotationBehavior(Transform pPatroller)
		{
			switch (_rotationBehavior)
			{
				case DestinationBehavior.RotateForward:
					await RotateForward(pPatroller);
					break;
				case DestinationBehavior.RotateLeft:
					await RotateLeft(pPatroller);
					break;
				case DestinationBehavior.RotateRight:
					await RotateRight(pPatroller);
					break;
				case DestinationBehavior.RotateBothSides:
					await RotateBothSides(pPatroller);
					break;
				case DestinationBehavior.Rotate180:
					await Rotate180(pPatroller);
					break;
			}
		}

		private Task RotateForward(Transform pPatroller)
		{
			return Task.CompletedTask;
		}

	    private async Task RotateLeft(Transform pPatroller)
		{
			// The second target is read after the first turn ends, so it returns to the start: 0°
			// to -90°, then -90° + 90° = 0°.
			await  TransformAsync.RotationLerpAsync(pPatroller, pPatroller.localEulerAngles - new Vector3(0, 90, 0));
			await  TransformAsync.RotationLerpAsync(pPatroller, pPatroller.localEulerAngles + new Vector3(0, 90, 0));
		}
		
		/// <summary>
		/// Mirror of RotateLeft: 0° to 90°, then back to 0°.
		/// </summary>
		private async Task RotateRight(Transform pPatroller)
		{
			await  TransformAsync.RotationLerpAsync(pPatroller, pPatroller.localEulerAngles + new Vector3(0, 90, 0));
			await  TransformAsync.RotationLerpAsync(pPatroller, pPatroller.localEulerAngles - new Vector3(0, 90, 0));
		}
		
		/// <summary>
		/// Sweeps +90°, then -180° to the opposite side, then +90°, which ends back at the starting
		/// heading.
		/// </summary>
		private async Task RotateBothSides(Transform pPatroller)
		{
			await  TransformAsync.RotationLerpAsync(pPatroller, pPatroller.localEulerAngles + new Vector3(0, 90, 0));
			await  TransformAsync.RotationLerpAsync(pPatroller, pPatroller.localEulerAngles - new Vector3(0, 180, 0), Space.Self, 2);
			await  TransformAsync.RotationLerpAsync(pPatroller, pPatroller.localEulerAngles + new Vector3(0, 90, 0));
		}
		
		/// <summary>
		/// Unlike the sweeps, this one does not turn back, so the patroller ends up facing the
		/// opposite way.
		/// </summary>
		private async Task Rotate180(Transform pPatroller)
		{
			await  TransformAsync.RotationLerpAsync(pPatroller, pPatroller.localEulerAngles - new Vector3(0, 180, 0), Space.Self, 2);
		}
		
		
		public async Task ApplyBehavior(Transform pPatroller)
		{
			switch (_timeBehavior)
			{
				case TimeBehavior.DoWhile:
					await DoWhile(pPatroller);
					break;
				case TimeBehavior.WaitAndDo:
					await WaitAndDo(pPatroller);
					break;
				case TimeBehavior.DoThenWait:
					await DoThenWait(pPatroller);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
