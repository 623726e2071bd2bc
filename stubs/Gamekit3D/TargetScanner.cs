// Stand-in for the TargetScanner of Unity's 3D Game Kit sample (Gamekit3D, not available here), in the form the
// project's copy calls: a target is detected when it is within the radius on the ground plane, inside the view
// angle around the detector's forward, and (when asked) within the height difference from the detector's eyes.
using UnityEngine;

namespace Gamekit3D
{
	[System.Serializable]
	public class TargetScanner
	{
		public float heightOffset = 0f;
		public float detectionRadius = 10f;
		[Range(0f, 360f)] public float detectionAngle = 270f;
		public float maxHeightDifference = 1f;

		public float DetectionRadius => detectionRadius;

		public bool Detect(Transform pDetector, Transform pTarget, bool pUseHeightDifference = true)
		{
			if (pTarget == null) return false;
			Vector3 lToTarget = pTarget.position - (pDetector.position + Vector3.up * heightOffset);
			if (pUseHeightDifference && Mathf.Abs(lToTarget.y + heightOffset) > maxHeightDifference) return false;
			lToTarget.y = 0f;
			if (lToTarget.sqrMagnitude > detectionRadius * detectionRadius) return false;
			return lToTarget.sqrMagnitude < 1e-8f
				|| Vector3.Dot(lToTarget.normalized, pDetector.forward) >= Mathf.Cos(detectionAngle * 0.5f * Mathf.Deg2Rad);
		}
	}
}
