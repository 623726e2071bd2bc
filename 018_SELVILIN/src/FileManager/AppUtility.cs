using System.IO;
using UnityEngine;

namespace SELVILIN.FileManager
{
    /// <summary>
    /// Where the application keeps the player's files, and the format of the user save file.
    /// </summary>
    public static class AppUtility
    {
        /// <summary>
        /// Format of the save files written by this version; an older file is cleared on load.
        /// </summary>
        public const int LastSaveFormat = 1;

        public static string SaveUserPath => Path.Combine(Application.persistentDataPath, "User");
        public static string SaveUserFilePath => Path.Combine(SaveUserPath, "user.dat");
    }
}
