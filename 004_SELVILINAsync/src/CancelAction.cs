using UnityEngine;

namespace SELVILIN.Async
{
	/// <summary>
	/// Shared setting naming what to do when a task is cancelled.
	/// </summary>
	public enum CancelAction { Stop, Initial, Final }
}
