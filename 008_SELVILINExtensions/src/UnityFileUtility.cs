namespace SELVILIN.Extensions
{
    public static class UnityFileUtility
    {
        /// <summary>
        /// The project path of an asset. Only the editor's asset database knows it; a player
        /// build has none, so this gives null.
        /// </summary>
        public static string AssetPath(UnityEngine.Object pAsset)
        {
            return null;
        }

        /// <summary>
        /// The asset's GUID. Only the editor's asset database knows it; a player build has none,
        /// so this gives null.
        /// </summary>
        public static string Guid(this UnityEngine.Object pAsset)
        {
            return null;
        }
    }
}
