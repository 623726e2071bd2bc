// Stand-in only (UnityEngine is not available here): how the host or a test describes an Animator's
// states and transitions, which in Unity come from the AnimatorController asset.
using System.Linq;

namespace UnityEngine.StandIn
{
	public static class AnimatorStates
	{
		/// <summary>Adds a state to the layer; the first state added is where the layer starts.</summary>
		public static Animator AddState(this Animator animator, string name, float length = 1f, int layer = 0)
		{
			Animator.Layer l = animator.GetLayer(layer);
			var s = new Animator.State { Name = name, Hash = Animator.StringToHash(name), Length = Mathf.Max(length, 0.0001f) };
			l.States.Add(s);
			if (l.Current == null) l.Current = s;
			return animator;
		}

		/// <summary>A transition from `from` (null: any state) to `to`. With no parameter it fires when `from`
		/// reaches its end; with a parameter and no value it waits for that trigger; with a value it fires while
		/// the parameter equals it (bool, int or float).</summary>
		public static Animator AddTransition(this Animator animator, string from, string to, string parameter = null, object value = null, float duration = 0.1f, int layer = 0)
		{
			Animator.Layer l = animator.GetLayer(layer);
			l.Transitions.Add(new Animator.Transition
			{
				From = from == null ? null : l.States.First(s => s.Name == from),
				To = l.States.First(s => s.Name == to),
				Parameter = parameter == null ? 0 : Animator.StringToHash(parameter),
				Value = value,
				Duration = duration,
			});
			return animator;
		}

		/// <summary>The look-at weight and position set in the last IK pass.</summary>
		public static (float weight, Vector3 position) LookAt(this Animator animator) => animator.LookAt;

		/// <summary>Enters the state at once, as Animator.Play does.</summary>
		public static void Play(this Animator animator, string state, int layer = 0)
		{
			Animator.Layer l = animator.GetLayer(layer);
			animator.Enter(l, l.States.First(s => s.Name == state), 0f);
		}
	}
}
