// Stand-in for the TargetDistributor of Unity's 3D Game Kit sample (Gamekit3D, not available here): the followers
// of a target register with it, and each frame every follower that requires a slot gets one of the arcs around the
// target, the free one nearest the direction of the point it asks for.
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
			public int assignedSlot = -1;
			public Vector3 requiredPoint;
			public TargetFollower(TargetDistributor pOwner) { distributor = pOwner; }
		}

		public int arcsCount = 8;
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
			pFollower.assignedSlot = -1;
			_followers.Remove(pFollower);
		}

		private void LateUpdate()
		{
			var lTaken = new bool[arcsCount];
			foreach (TargetFollower lFollower in _followers)
			{
				lFollower.assignedSlot = -1;
				if (!lFollower.requireSlot) continue;
				Vector3 lWanted = lFollower.requiredPoint - transform.position;
				float lAngle = Mathf.Atan2(lWanted.x, lWanted.z) * Mathf.Rad2Deg;
				int lWantedIndex = ((Mathf.RoundToInt(lAngle / (360f / arcsCount)) % arcsCount) + arcsCount) % arcsCount;
				for (int lOffset = 0; lOffset <= arcsCount / 2 && lFollower.assignedSlot < 0; lOffset++)
					foreach (int lIndex in new[] { (lWantedIndex - lOffset + arcsCount) % arcsCount, (lWantedIndex + lOffset) % arcsCount })
						if (!lTaken[lIndex]) { lTaken[lIndex] = true; lFollower.assignedSlot = lIndex; break; }
			}
		}
	}
}
