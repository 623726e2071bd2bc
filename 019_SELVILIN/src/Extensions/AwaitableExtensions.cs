using System.Threading.Tasks;
using UnityEngine;

namespace Extensions
{
    public static class AwaitableExtensions
    {
        /// <summary>
        /// The awaitable as a Task, so it can join Task.WhenAll.
        /// </summary>
        public static async Task AsTask(this Awaitable pAwaitable)
        {
            await pAwaitable;
        }
    }
}
