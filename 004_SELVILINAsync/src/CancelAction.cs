using UnityEngine;

namespace SELVILIN.Async
{
	/// <summary>
	/// Shared setting naming what to do when a task is cancelled.
	/// Stop keeps the value reached, Initial restores the start value, Final jumps to the end value.
	/// The other names are the same settings under the names callers use.
	/// </summary>
	public enum CancelAction
	{
		Stop, Initial, Final,
		None = Stop, Cancel = Stop, Break = Stop, Throw = Stop, DeactivateGameObject = Stop,
		Complete = Final, LastStep = Final, Resume = Final
	}
}
