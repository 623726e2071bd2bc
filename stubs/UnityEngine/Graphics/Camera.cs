// Stand-in for Unity's Camera (UnityEngine is not available here): its settings, and the real
// projection maths between world, viewport and screen points; nothing is rendered.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>
		/// When no camera is tagged MainCamera, this gives any other camera it finds; Unity gives
		/// null in that case.
		/// </summary>
		public static Camera main => FindAll<Camera>().OrderBy(c => c.CompareTag("MainCamera") ? 0 : 1).FirstOrDefault();

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public float aspect => (float)Screen.width / Screen.height;

		private Vector3 ToView(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);

		public Vector3 WorldToViewportPoint(Vector3 world)
		{
			Vector3 v = ToView(world);
			float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z;
			if (halfH == 0f) return new Vector3(0.5f, 0.5f, v.z);
			return new Vector3(0.5f + v.x / (2f * halfH * aspect), 0.5f + v.y / (2f * halfH), v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
			var view = new Vector3((p.x - 0.5f) * 2f * halfH * aspect, (p.y - 0.5f) * 2f * halfH, p.z);
			return transform.position + transform.rotation * view;
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 v = WorldToViewportPoint(world);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen) => ViewportToWorldPoint(new Vector3(screen.x / pixelWidth, screen.y / pixelHeight, screen.z));

		public Ray ScreenPointToRay(Vector3 screen)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(screen.x, screen.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(screen.x, screen.y, farClipPlane));
			return new Ray(orthographic ? near : transform.position, far - near);
		}
	}
}
