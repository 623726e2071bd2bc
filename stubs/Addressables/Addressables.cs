// Stand-in for Unity's Addressables (the package is not available here): the assets under a label are
// the files in Addressables/<label>/ beside the assembly (shipped from Data/Addressables/), each loaded
// as a TextAsset named after its file; the operation completes at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
	public static class Addressables
	{
		/// <summary>Stand-in only: where the labelled asset folders are.</summary>
		public static string DataFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Addressables");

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

		/// <summary>Nothing to free: the assets are plain objects.</summary>
		public static void Release<T>(AsyncOperationHandle<T> handle) { }
	}
}
