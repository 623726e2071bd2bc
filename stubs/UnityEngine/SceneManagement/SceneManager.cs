// Stand-in for Unity's SceneManager and Scene (UnityEngine is not available here): a scene is loaded
// by running the builder that the host registered for it, and unloaded by destroying its roots.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }
	public enum UnloadSceneOptions { None, UnloadAllEmbeddedSceneObjects }

	public struct Scene : IEquatable<Scene>
	{
		internal int Handle;
		internal Scene(int handle) { Handle = handle; }
		private SceneManager.SceneData Data => SceneManager.Data(Handle);
		public int handle => Handle;
		public string name => Data?.Name;
		/// <summary>
		/// path gives the registered name here, unlike Unity, where it is the scene asset's path
		/// ending in .unity.
		/// </summary>
		public string path => Data?.Name;
		public int buildIndex => Data?.BuildIndex ?? -1;
		public bool isLoaded => Data?.Loaded ?? false;
		public bool IsValid() => Data != null;
		/// <summary>
		/// Unity throws an ArgumentException when the scene is not loaded, but this never checks
		/// isLoaded and just filters live roots by handle.
		/// </summary>
		public GameObject[] GetRootGameObjects()
		{
			int h = Handle;
			return GameObject.AllLive().Where(g => g.transform.parent == null && g.SceneHandle.Handle == h).ToArray();
		}
		public bool Equals(Scene other) => Handle == other.Handle;
		public override bool Equals(object obj) => obj is Scene s && Equals(s);
		public override int GetHashCode() => Handle;
		public static bool operator ==(Scene a, Scene b) => a.Handle == b.Handle;
		public static bool operator !=(Scene a, Scene b) => a.Handle != b.Handle;
	}

	public static class SceneManager
	{
		internal sealed class SceneData { public string Name; public int BuildIndex = -1; public bool Loaded; }

		private static readonly List<(string name, Action<Scene> builder)> _builds = new List<(string, Action<Scene>)>();
		private static readonly Dictionary<int, SceneData> _scenes = new Dictionary<int, SceneData>();
		private static readonly List<Action> _pending = new List<Action>();
		private static int _nextHandle;
		private static Scene _active;
		private static Scene? _building;
		private static Scene _dontDestroy;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager() { ResetScenes(); }

		internal static SceneData Data(int handle) => _scenes.TryGetValue(handle, out SceneData d) ? d : null;
		internal static Scene SceneForNewObjects => _building ?? _active;

		internal static void Register(string name, Action<Scene> builder)
		{
			_builds.RemoveAll(b => b.name == name);
			_builds.Add((name, builder));
		}

		internal static void ResetScenes()
		{
			_builds.Clear();
			_scenes.Clear();
			_pending.Clear();
			_building = null;
			// The starting scene here is fixed, named SampleScene with build index -1, not the
			// first scene in Unity's build settings, which has index 0.
			_active = NewScene("SampleScene", -1);
			_dontDestroy = NewScene("DontDestroyOnLoad", -1);
		}

		private static Scene NewScene(string name, int buildIndex)
		{
			int h = ++_nextHandle;
			_scenes[h] = new SceneData { Name = name, BuildIndex = buildIndex, Loaded = true };
			return new Scene(h);
		}

		internal static void MoveToDontDestroyOnLoad(GameObject root) => root.SceneHandle = _dontDestroy;

		public static Scene GetActiveScene() => _active;
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			_active = scene;
			return true;
		}
		/// <summary>The loaded scenes, in load order (DontDestroyOnLoad not counted, as in Unity).</summary>
		public static int sceneCount => Loaded().Length;
		public static Scene GetSceneAt(int index) => new Scene(Loaded()[index]);
		private static int[] Loaded() => _scenes.Where(s => s.Value.Loaded && s.Key != _dontDestroy.Handle).Select(s => s.Key).OrderBy(h => h).ToArray();
		public static Scene GetSceneByName(string name) => new Scene(_scenes.FirstOrDefault(s => s.Value.Loaded && s.Value.Name == name).Key);
		public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(_scenes.FirstOrDefault(s => s.Value.Loaded && s.Value.BuildIndex == buildIndex).Key);

		/// <summary>As in Unity, the load happens at the start of the next frame.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneBuildIndex, mode);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= _builds.Count)
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			return LoadSceneAsync(_builds[sceneBuildIndex].name, mode);
		}
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			int index = _builds.FindIndex(b => b.name == sceneName || b.name.EndsWith("/" + sceneName));
			if (index < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation();
			_pending.Add(() => { DoLoad(index, mode); op.Complete(); });
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
		/// <summary>
		/// options is ignored in this stub; in Unity, UnloadAllEmbeddedSceneObjects also unloads
		/// the objects loaded from the scene's file.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options = UnloadSceneOptions.None)
		{
			if (!scene.IsValid()) return null;
			var op = new AsyncOperation();
			_pending.Add(() => { Unload(scene); op.Complete(); });
			return op;
		}

		internal static void ProcessPending()
		{
			Action[] run = _pending.ToArray();
			_pending.Clear();
			foreach (Action a in run) a();
		}

		private static void Unload(Scene scene)
		{
			if (!scene.isLoaded) return;
			foreach (GameObject root in scene.GetRootGameObjects()) Object.DestroyNow(root);
			Data(scene.Handle).Loaded = false;
			_scenes.Remove(scene.Handle);
			if (_active == scene)
			{
				int next = _scenes.Keys.FirstOrDefault(k => k != _dontDestroy.Handle);
				if (next != 0) SetActiveScene(new Scene(next));
			}
		}

		private static void DoLoad(int index, LoadSceneMode mode)
		{
			(string name, Action<Scene> builder) = _builds[index];
			Scene scene = NewScene(name, index);
			if (mode == LoadSceneMode.Single)
			{
				foreach (int h in _scenes.Keys.Where(k => k != scene.Handle && k != _dontDestroy.Handle).ToArray()) Unload(new Scene(h));
				SetActiveScene(scene);
				Time.LevelLoadTime = Time.time;
			}
			_building = scene;
			try
			{
				using (Engine.Loading()) builder(scene);
			}
			finally { _building = null; }
			sceneLoaded?.Invoke(scene, mode);
		}
	}
}
