// Stand-in for Unity's NavMeshAgent (UnityEngine.AI is not available here): no navmesh; a path is the
// straight line to the destination, walked frame by frame at the agent's speed, the agent turning to face it.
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
		public bool isOnOffMeshLink => false;
		public OffMeshLinkData currentOffMeshLinkData => default;
		public Vector3 velocity { get; set; }
		public bool hasPath { get; private set; }
		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, _destination) : 0f;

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

		public void CompleteOffMeshLink() { }

		private void OnDisable() => ResetPath();

		/// <summary>Steps towards the destination until within the stopping distance (the last step may end
		/// a little inside it, or on the destination); the path stays until reset.</summary>
		private void Update()
		{
			if (!hasPath) return;
			Vector3 from = transform.position, to = _destination - from;
			float dist = to.magnitude, step = speed * Time.deltaTime;
			if (dist <= stoppingDistance || step <= 0f) { velocity = Vector3.zero; return; }
			transform.position = step >= dist ? _destination : from + to * (step / dist);
			velocity = (transform.position - from) / Time.deltaTime;
			if (new Vector3(to.x, 0f, to.z).sqrMagnitude > 1e-8f) transform.forward = new Vector3(to.x, 0f, to.z);
		}
	}

	/// <summary>Stand-in for Unity's NavMeshObstacle: only its enabled state.</summary>
	public class NavMeshObstacle : Behaviour { }
}
