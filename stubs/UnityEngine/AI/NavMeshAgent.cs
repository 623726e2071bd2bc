// Stand-in for Unity's NavMeshAgent (UnityEngine.AI is not available here): no navmesh; a path is the
// straight line to the destination (by way of an OffMeshLink when one lies on the way), walked frame by frame at
// the agent's speed, the agent turning to face it.
namespace UnityEngine.AI
{
	public struct OffMeshLinkData
	{
		public Vector3 startPos { get; internal set; }
		public Vector3 endPos { get; internal set; }
	}

	public class NavMeshAgent : Behaviour
	{
		private Vector3 _destination;

		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public float baseOffset { get; set; }
		public int areaMask { get; set; } = NavMesh.AllAreas;
		public bool autoTraverseOffMeshLink { get; set; } = true;
		public bool isOnOffMeshLink { get; private set; }
		public OffMeshLinkData currentOffMeshLinkData { get; private set; }
		public Vector3 velocity { get; set; }
		public bool hasPath { get; private set; }
		/// <summary>The distance left to the destination; an agent standing on it (within float rounding of its
		/// parents' transforms) has none left.</summary>
		public float remainingDistance { get { float d = hasPath ? Vector3.Distance(transform.position, _destination) : 0f; return d > 1e-4f ? d : 0f; } }

		/// <summary>Setting it starts a path; as in Unity, only an enabled agent takes one.</summary>
		public Vector3 destination
		{
			get => hasPath ? _destination : transform.position;
			set
			{
				if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent."); return; }
				_destination = value;
				hasPath = true;
			}
		}

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			return hasPath;
		}

		public void ResetPath()
		{
			hasPath = false;
			velocity = Vector3.zero;
		}

		public bool Warp(Vector3 newPosition)
		{
			ResetPath();
			transform.position = newPosition;
			return true;
		}

		/// <summary>Ends the crossing of the link: the agent stands at its end and walks on.</summary>
		public void CompleteOffMeshLink()
		{
			if (!isOnOffMeshLink) return;
			isOnOffMeshLink = false;
			transform.position = currentOffMeshLinkData.endPos + Vector3.up * baseOffset;
		}

		private void OnDisable() => ResetPath();

		/// <summary>Steps towards the destination until within the stopping distance (the last step may end
		/// a little inside it, or on the destination); the path stays until reset.</summary>
		private void Update()
		{
			if (isOnOffMeshLink)
			{
				// Unity's own traversal crosses at the agent's speed and completes the link.
				if (autoTraverseOffMeshLink && (transform.position = Vector3.MoveTowards(transform.position, currentOffMeshLinkData.endPos, speed * Time.deltaTime)) == currentOffMeshLinkData.endPos)
					CompleteOffMeshLink();
				return;
			}
			if (!hasPath) return;
			// A path to a point nearer a link's end than its start goes by the link: first to its start.
			OffMeshLink link = OffMeshLink.On(transform.position, _destination);
			if (link != null && Vector3.Distance(transform.position, link.startTransform.position) < 1e-3f)
			{
				isOnOffMeshLink = true;
				currentOffMeshLinkData = new OffMeshLinkData { startPos = link.startTransform.position, endPos = link.endTransform.position };
				return;
			}
			Vector3 target = link != null ? link.startTransform.position : _destination;
			Vector3 from = transform.position, to = target - from;
			float dist = to.magnitude, step = speed * Time.deltaTime;
			if ((link == null && dist <= stoppingDistance) || step <= 0f) { velocity = Vector3.zero; return; }
			transform.position = step >= dist ? target : from + to * (step / dist);
			velocity = (transform.position - from) / Time.deltaTime;
			if (new Vector3(to.x, 0f, to.z).sqrMagnitude > 1e-8f) transform.forward = new Vector3(to.x, 0f, to.z);
		}
	}

	/// <summary>Stand-in for Unity's NavMeshObstacle: only its enabled state.</summary>
	public class NavMeshObstacle : Behaviour { }

	/// <summary>Stand-in for Unity's OffMeshLink: a link from its start to its end point that agents take on the way.</summary>
	public class OffMeshLink : Behaviour
	{
		public Transform startTransform;
		public Transform endTransform;
		public bool activated = true;

		/// <summary>The active link an agent at pFrom goes by to reach pTo: it is nearer its start, the point nearer its end.</summary>
		internal static OffMeshLink On(Vector3 pFrom, Vector3 pTo)
		{
			foreach (OffMeshLink link in FindAll<OffMeshLink>())
			{
				if (!link.activated) continue;
				Vector3 start = link.startTransform.position, end = link.endTransform.position;
				if (Vector3.Distance(pFrom, start) < Vector3.Distance(pFrom, end) && Vector3.Distance(pTo, end) < Vector3.Distance(pTo, start)) return link;
			}
			return null;
		}
	}
}
