// Stand-in for Unity's Addressables (the package is not available here): a load answers next frame with
// the asset the host registered under the key (null when none is), as a finished handle.
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.StandIn;

namespace UnityEngine.AddressableAssets
{
	public static class Addressables
	{
		private static readonly Dictionary<string, object> _assets = new Dictionary<string, object>();

		/// <summary>Stand-in only: what a load of the key gives, as the Addressables catalog would.</summary>
		public static void Register(string key, object asset) => _assets[key] = asset;
		internal static void Reset() => _assets.Clear();

		public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
		{
			var handle = AsyncOperationHandle<TObject>.Create();
			object asset = _assets.TryGetValue(key.ToString(), out object found) ? found : null;
			Engine.PostToMain(() => handle.Complete(asset is TObject t ? t : default));
			return handle;
		}

		public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }
	}
}
