// Stand-in for Unity's trigger messages (UnityEngine is not available here): after FixedUpdate, each pair
// of colliders whose world bounds overlap, one of them a trigger and one with a Rigidbody or a
// CharacterController, gets OnTriggerEnter once, then OnTriggerExit when they part.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
	internal static class Triggers
	{
		private static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() => _touching.Clear();

		internal static void Step()
		{
			Collider[] all = Object.FindAll<Collider>().Where(c => c.enabled).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && (HasBody(a) || HasBody(b)) && a.bounds.Intersects(b.bounds))
						now.Add((a, b));
				}
			foreach (var pair in now.Where(p => !_touching.Contains(p)).ToArray()) Send(pair, "OnTriggerEnter");
			foreach (var pair in _touching.Where(p => !now.Contains(p)).ToArray())
				if (pair.Item1 && pair.Item2 && pair.Item1.enabled && pair.Item2.enabled && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy) Send(pair, "OnTriggerExit");
			_touching.Clear();
			_touching.UnionWith(now);
		}

		private static bool HasBody(Collider c) => c is CharacterController || c.attachedRigidbody != null;

		private static void Send((Collider a, Collider b) pair, string message)
		{
			foreach (MonoBehaviour mb in pair.a.GetComponents<MonoBehaviour>()) if (pair.b) Lifecycle.Send(mb, message, pair.b);
			foreach (MonoBehaviour mb in pair.b.GetComponents<MonoBehaviour>()) if (pair.a) Lifecycle.Send(mb, message, pair.a);
		}
	}
}
