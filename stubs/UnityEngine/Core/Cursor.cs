// Stand-in for Unity's Cursor (UnityEngine is not available here): the cursor's visibility, lock state
// and image are held; nothing is drawn.
namespace UnityEngine
{
	public enum CursorLockMode { None, Locked, Confined }
	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
		/// <summary>Stand-in only: the image last set.</summary>
		public static Texture2D texture { get; private set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
	}
}
