// Stand-in for the TargetDistributor of Unity's 3D Game Kit sample (Gamekit3D, not available here): the followers
// of a target register with it and unregister; the slot each asks for is held, not assigned (nothing reads it).
using System.Collections.Generic;
using UnityEngine;

namespace Gamekit3D
{
	public class TargetDistributor : MonoBehaviour
	{
		public class TargetFollower
		{
			public TargetDistributor distributor;
			public bool requireSlot;
			public Vector3 requiredPoint;
			public TargetFollower(TargetDistributor pOwner) { distributor = pOwner; }
		}

		private readonly List<TargetFollower> _followers = new List<TargetFollower>();

		/// <summary>Stand-in only: the registered followers, for the host to read.</summary>
		public IReadOnlyList<TargetFollower> Followers => _followers;

		public TargetFollower RegisterNewFollower()
		{
			var lFollower = new TargetFollower(this);
			_followers.Add(lFollower);
			return lFollower;
		}

		public void UnregisterFollower(TargetFollower pFollower)
		{
			_followers.Remove(pFollower);
		}

	}
}
