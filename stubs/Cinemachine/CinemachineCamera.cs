// Stand-in for Cinemachine 3's CinemachineCamera (the package is not available here): the lens values
// held; nothing is rendered.
using UnityEngine;

namespace Unity.Cinemachine
{
	public struct LensSettings
	{
		public float FieldOfView;
	}

	public class CinemachineCamera : MonoBehaviour
	{
		public LensSettings Lens = new LensSettings { FieldOfView = 60f };
	}
}
