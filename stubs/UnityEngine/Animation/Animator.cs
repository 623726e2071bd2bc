// Stand-in for Unity's Animator (UnityEngine is not available here): parameters held, and a plain state
// machine per layer that the host describes through UnityEngine.StandIn.AnimatorStates; each frame the
// current state's normalizedTime advances by deltaTime * speed / length and transitions fire. Nothing is played.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string Name;
		public int shortNameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		/// <summary>True for the short name or for the "Layer.State" path.</summary>
		public bool IsName(string name) => Name != null && (name == Name || name.EndsWith("." + Name));
	}

	public class Animator : Behaviour
	{
		internal sealed class State { public string Name; public int Hash; public float Length; }
		internal sealed class Transition { public State From, To; public int Parameter; public object Value; public float Duration; }
		internal sealed class Layer
		{
			public readonly List<State> States = new List<State>();
			public readonly List<Transition> Transitions = new List<Transition>();
			public State Current, Next;
			public float Time, NextTime, TransitionLeft;
			public float Weight = 1f;
		}

		private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
		private readonly HashSet<int> _triggers = new HashSet<int>();
		internal readonly List<Layer> Layers = new List<Layer>();
		private Vector3 _lookAtPosition;
		private float _lookAtWeight;

		public float speed { get; set; } = 1f;

		/// <summary>A stable 32-bit hash of the name (FNV-1a), the same for every run.</summary>
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) h = (h ^ b) * 16777619;
			return (int)h;
		}

		public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
		public void SetBool(int id, bool value) => _parameters[id] = value;
		public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
		public void SetFloat(int id, float value) => _parameters[id] = value;
		public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
		public void SetInteger(int id, int value) => _parameters[id] = value;
		public void SetTrigger(string name) => SetTrigger(StringToHash(name));
		public void SetTrigger(int id) => _triggers.Add(id);
		/// <summary>
		/// Any index adds empty layers up to it in this stub, as in GetCurrentAnimatorStateInfo;
		/// Unity reports an invalid layer index instead.
		/// </summary>
		public void SetLayerWeight(int layerIndex, float weight) => GetLayer(layerIndex).Weight = weight;
		/// <summary>
		/// Only the overall weight is kept; the body, head, eyes and clamp weights that Unity's
		/// look-at uses are ignored here.
		/// </summary>
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) => _lookAtWeight = weight;
		public void SetLookAtPosition(Vector3 lookAtPosition) => _lookAtPosition = lookAtPosition;

		internal Layer GetLayer(int index)
		{
			while (Layers.Count <= index) Layers.Add(new Layer());
			return Layers[index];
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = GetLayer(layerIndex);
			if (l.Current == null) return default;
			return new AnimatorStateInfo { Name = l.Current.Name, shortNameHash = l.Current.Hash, normalizedTime = l.Time, length = l.Current.Length };
		}

		public bool IsInTransition(int layerIndex) => GetLayer(layerIndex).Next != null;

		internal void Enter(Layer l, State s, float duration)
		{
			if (duration <= 0f) { l.Current = s; l.Time = 0f; l.Next = null; return; }
			l.Next = s; l.NextTime = 0f; l.TransitionLeft = duration;
		}

		private bool Holds(Transition t)
		{
			if (t.Parameter == 0) return t.From != null;
			if (t.Value == null) return _triggers.Remove(t.Parameter);
			return _parameters.TryGetValue(t.Parameter, out object v) && v.Equals(t.Value);
		}

		internal (float weight, Vector3 position) LookAt => (_lookAtWeight, _lookAtPosition);

		private void Update()
		{
			float dt = Time.deltaTime * speed;
			foreach (Layer l in Layers)
			{
				if (l.Current == null) continue;
				l.Time += dt / l.Current.Length;
				if (l.Next != null)
				{
					l.NextTime += dt / l.Next.Length;
					if ((l.TransitionLeft -= dt) > 0f) continue;
					l.Current = l.Next; l.Time = l.NextTime; l.Next = null;
				}
				foreach (Transition t in l.Transitions)
				{
					if (t.From != null && t.From != l.Current || t.To == l.Current) continue;
					if (t.Parameter == 0 && l.Time < 1f) continue;
					if (!Holds(t)) continue;
					Enter(l, t.To, t.Duration);
					break;
				}
			}
			// The IK pass of the base layer, where scripts on the animator's object set the look-at.
			foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) StandIn.Lifecycle.Send(mb, "OnAnimatorIK", 0);
		}
	}
}
