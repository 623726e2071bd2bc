// Stand-in for Unity's Resources (UnityEngine is not available here): answers with the assets that the
// host registered under a path; unloading unused assets has nothing to free and completes next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

		/// <summary>Stand-in only: the host puts an asset where Resources.Load finds it.</summary>
		public static void Register(string path, Object asset) => _assets[path] = asset;

		public static T Load<T>(string path) where T : Object => _assets.TryGetValue(path, out Object o) ? o as T : null;
		public static Object Load(string path) => _assets.TryGetValue(path, out Object o) ? o : null;
		public static T[] LoadAll<T>(string path) where T : Object =>
			_assets.Where(p => p.Key == path || p.Key.StartsWith(path.TrimEnd('/') + "/")).Select(p => p.Value).OfType<T>().ToArray();

		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			Engine.PostToMain(op.Complete);
			return op;
		}
		public static void UnloadAsset(Object asset) { }
	}
}
