using System.IO;
using UnityEngine;

namespace SELVILIN.FileManager
{
    /// <summary>
    /// Files the game keeps in the cache folder; cleared together with an outdated save.
    /// </summary>
    public class CacheManager
    {
        public static void ClearAllCaches()
        {
            var lCache = new DirectoryInfo(Application.temporaryCachePath);
            foreach (var lFile in lCache.GetFiles())
                lFile.Delete();
            foreach (var lDirectory in lCache.GetDirectories())
                lDirectory.Delete(true);
        }
    }
}
