/*
 * Keeps one persistent object that loads the user's preferences from a binary file at startup, or
 * builds defaults from the system language, and writes them back on quit or pause. The file holds
 * a save-format int followed by a UserPref. Load and the static UserLanguage getter both read the
 * int first. When that int is older than AppUtility.LastSaveFormat, Load deletes the save folder
 * and clears caches, while UserLanguage returns Unknown. SaveBinder limits which types
 * deserialization may create, and the remaining helpers report exceptions by mail or format them
 * for display.
 */
using SELVILIN.API;
using SELVILIN.Async;
using SELVILIN.Extensions;
using SELVILIN.FileManager;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using UnityEngine;

namespace SELVILIN.User
{
    public class UserData : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake. Any later copy destroys itself, so one object survives scene
        /// loads.
        /// </summary>
        public static UserData Instance;
        public bool IsReady { get; private set; } = false;

        public static int CurrentSaveFormat { get; private set; }
        public CacheManager CurrentCache { get; private set; }
        public UserPref Pref { get; private set; }
        #region Unity - Event functions
        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                // Load returns false when the file is missing, fails to deserialize or has an
                // older format (which also wipes the save folder). In each case CreatePlayerData
                // runs, so Pref is set afterwards.
                if (!Load())
                {
                    CreatePlayerData();
                }
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }
        void OnApplicationQuit()
        {
            Save();
        }
        void OnApplicationPause(bool pause)
        {
            // Saving on pause as well as on quit covers runs that end while paused without
            // OnApplicationQuit being called.
            if (pause)
                Save();
        }
        #endregion
        /// <summary>
        /// Reads only the language and changes no instance state apart from the static
        /// CurrentSaveFormat. It returns Unknown if the file is absent, unreadable or in an older
        /// format.
        /// </summary>
        public static SystemLanguage UserLanguage
        {
            get
            {
                if (File.Exists(AppUtility.SaveUserFilePath))
                {
                    BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveBinder() };
                    // The finally block closes the stream on every path, including both early
                    // returns.
                    FileStream file = File.Open(AppUtility.SaveUserFilePath, FileMode.Open);
                    try
                    {
                        CurrentSaveFormat = (int)formatter.Deserialize(file);
                        // Example: with LastSaveFormat 3 and a stored 2, the file counts as older
                        // and the rest of it is not read.
                        if (AppUtility.LastSaveFormat > CurrentSaveFormat)
                            return LoadUserLanguageNewVersion(file, CurrentSaveFormat);
                        return ((UserPref)formatter.Deserialize(file)).Language;
                    }
                    catch (Exception ex)
                    {
                        // A SerializationException, including the one SaveBinder throws for an
                        // unlisted type, is logged as a warning; any other exception is logged as
                        // an exception.
                        if (ex is SerializationException)
                            LogManager.Error.LogWarning("LoadUserLanguage", "User language not set!");
                        else
                            LogManager.Error.LogException(ex);
                    }
                    finally
                    {
                        file.Close();
                    }
                }
                return SystemLanguage.Unknown;
            }
        }
        public void Save()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            if (!Directory.Exists(AppUtility.SaveUserPath))
                Directory.CreateDirectory(AppUtility.SaveUserPath);

            // File.Create truncates an existing file. The write order must match Load: the format
            // int first, then Pref.
            FileStream file = File.Create(AppUtility.SaveUserFilePath);

            // After CreatePlayerData this value equals LastSaveFormat, so a fresh profile is saved
            // as current.
            formatter.Serialize(file, CurrentSaveFormat);
            formatter.Serialize(file, Pref);

            file.Close();
            LogManager.Global.Log("User Saved");
        }

        public bool Load()
        {
            if (File.Exists(AppUtility.SaveUserFilePath))
            {
                BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveBinder() };
                FileStream file = File.Open(AppUtility.SaveUserFilePath, FileMode.Open);
                try
                {
                    CurrentSaveFormat = (int)formatter.Deserialize(file);
                    // An older format discards the save folder and returns false, so Awake then
                    // builds defaults.
                    if (AppUtility.LastSaveFormat > CurrentSaveFormat)
                        return LoadSaveNewVersion(file);
                    Pref = (UserPref)formatter.Deserialize(file);

                }
                catch (Exception ex)
                {
                    if (ex is SerializationException)
                        LogManager.Error.LogWarning("LoadUser", "User not loaded!");
                    else
                        LogManager.Error.LogException(ex);
                    file.Close();
                    return false;
                }
                LogManager.Global.Log("Save loaded");
                file.Close();
                // IsReady becomes true only here or in CreatePlayerData, each time after Pref is
                // assigned.
                IsReady = true;
                return true;
            }
            return false;
        }

        public void CreatePlayerData()
        {
            Pref = new UserPref(Application.systemLanguage);
            // Stamping the latest format keeps the next Load from treating this profile as
            // outdated.
            CurrentSaveFormat = AppUtility.LastSaveFormat;
            IsReady = true;
        }
        /// <summary>
        /// Being async void, this cannot be awaited, and a failure after the first await does not
        /// reach the caller. Logging comes first, so the exception is recorded even if the capture
        /// or the mail fails.
        /// </summary>
        public async void LogExceptionAndSendMail(CustomLogger pLogger, Exception pEx)
        {
            pLogger.LogException(pEx);
            var texture = await ScreenCaptureAsync.CaptureScreenshotAsTexture();

            string nickname = "UnknowUser";
            string title = "An exception has occur: " + pEx.GetType();

            string message = "Message: " + pEx.Message
                          + "\nSource: " + pEx.Source
                          + "\nStackTrace: " + pEx.StackTrace
                          + "\nInnerException: " + pEx.InnerException;

            await ApiConnect.SendMail(nickname, title, message, texture);
        }

        public void ApplyOptions(Options pOptions)
        {
            // Pref must already exist, which Awake ensures for the instance it keeps.
            Pref.Options = pOptions;
        }
        public Task CloseApp()
        {
            LogManager.Global.Log("Exit application");
            return Task.CompletedTask;
        }
        static SystemLanguage LoadUserLanguageNewVersion(FileStream pFile, int pSaveFormat)
        {
            pFile.Close();
            LogManager.Player.LogWarning(nameof(LoadUserLanguageNewVersion), "New save version detected abort loading!");
            return SystemLanguage.Unknown;
        }
        bool LoadSaveNewVersion(FileStream pFile)
        {
            pFile.Close();
            // Deletes every file in the save folder, not only the user file, and then clears all
            // caches.
            CleanSave();
            return false;
        }
        static void CleanSave()
        {
            LogManager.Global.Log("Clean save");
            foreach (var file in Directory.GetFiles(AppUtility.SaveUserPath))
            {
                File.Delete(file);
            }
            CacheManager.ClearAllCaches();
        }
        /// <summary>
        /// The user file holds only the save format and a UserPref, so no other type is read from it.
        /// </summary>
        private sealed class SaveBinder : SerializationBinder
        {
            /// <summary>
            /// Types are matched by full name only; the assembly name is ignored.
            /// </summary>
            private static readonly Type[] _savedTypes = { typeof(int), typeof(UserPref), typeof(Options), typeof(SystemLanguage) };

            public override Type BindToType(string pAssemblyName, string pTypeName)
            {
                foreach (Type lType in _savedTypes)
                {
                    if (lType.FullName == pTypeName)
                        return lType;
                }
                throw new SerializationException("Type not allowed in the user file: " + pTypeName);
            }
        }

        public static string FormatExceptionMessage(Exception Ex)
        {
            // Status 400 gets a client-side wording. Any other code is shown with its number, so
            // 404 gives "An error 404 " followed by the message.
            if (Ex is HTTPException httpEx)
            {
                var code = httpEx.ResponseCode;
                switch (code)
                {
                    case 400:
                        return "An error client side : " + httpEx.Message;
                    default:
                        return "An error " + code + " " + httpEx.Message;
                }
            }

            // Non-HTTP exceptions fall back to ToString, which includes the type and the stack
            // trace.
            return Ex.ToString();
        }
    }
}
