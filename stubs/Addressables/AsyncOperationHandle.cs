// Stand-in for Addressables' AsyncOperationHandle (the package is not available here): a handle over
// the task that loads the asset.
using System.Threading.Tasks;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
	public struct AsyncOperationHandle<TObject>
	{
		/// <summary>Stand-in only: the handle of an operation run by the given task.</summary>
		public AsyncOperationHandle(Task<TObject> task) { Task = task; }
		public Task<TObject> Task { get; }
	}
}
