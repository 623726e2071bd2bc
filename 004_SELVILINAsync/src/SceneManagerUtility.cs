/*
 * Makes an already loaded scene active, then unloads the old scene, then frees unused assets,
 * awaiting each operation in turn.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SELVILIN.Async
{
    public static class SceneManagerUtility
    {
        public static async Task ChangeActiveScene(string oldscene, string newscene)
        {
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(newscene));
            await SceneManager.UnloadSceneAsync(oldscene);
            await Resources.UnloadUnusedAssets();
        }
    }
}
