// Stand-in for Unity's Addressables (the package is not available here): a load answers next frame with
// the asset the host registered under the key (null when none is), as a finished handle; the assets under
// a label are the files in Addressables/<label>/ beside the assembly (shipped from Data/Addressables/),
// each loaded as a TextAsset named after its file, and that operation completes at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.StandIn;

namespace UnityEngine.ResourceManagement.ResourceProviders
{
	public struct SceneInstance
	{
		public SceneManagement.Scene Scene { get; internal set; }
	}
}

namespace UnityEngine.AddressableAssets
{
	using UnityEngine.ResourceManagement.ResourceProviders;

	public static class Addressables
	{
		private static readonly Dictionary<string, object> _assets = new Dictionary<string, object>();

		/// <summary>Stand-in only: what a load of the key gives, as the Addressables catalog would.</summary>
		public static void Register(string key, object asset) => _assets[key] = asset;
		internal static void Reset() => _assets.Clear();

		/// <summary>Stand-in only: where the labelled asset folders are.</summary>
		public static string DataFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Addressables");

		public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
		{
			var handle = AsyncOperationHandle<TObject>.Create();
			object asset = _assets.TryGetValue(key.ToString(), out object found) ? found : null;
			Engine.PostToMain(() => handle.Complete(asset is TObject t ? t : default));
			return handle;
		}

		public static AsyncOperationHandle<IList<T>> LoadAssetsAsync<T>(string key, Action<T> callback)
		{
			string folder = Path.Combine(DataFolder, key);
			IList<T> assets = (Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f) : Enumerable.Empty<string>())
				.Select(f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }).OfType<T>().ToList();
			foreach (T asset in assets) callback?.Invoke(asset);
			var handle = AsyncOperationHandle<IList<T>>.Create();
			handle.Complete(assets);
			return handle;
		}

		/// <summary>The scene the host registered under the key, loaded as SceneManager loads it.</summary>
		public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, SceneManagement.LoadSceneMode loadMode = SceneManagement.LoadSceneMode.Single)
		{
			var handle = AsyncOperationHandle<SceneInstance>.Create();
			AsyncOperation op = SceneManagement.SceneManager.LoadSceneAsync(key.ToString(), loadMode);
			if (op == null) handle.Fail();
			else op.completed += _ => handle.Complete(new SceneInstance { Scene = SceneManagement.SceneManager.GetSceneByName(key.ToString()) });
			return handle;
		}

		/// <summary>Nothing to free: the assets are plain objects.</summary>
		public static void Release<T>(AsyncOperationHandle<T> handle) { }
	}
}
