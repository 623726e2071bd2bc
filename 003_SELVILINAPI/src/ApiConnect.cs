/*
 * Wraps the game's HTTP backend as async static calls over UnityWebRequest: login, reading and
 * writing user settings, starting and ending a game session, logout, and a multipart feedback mail
 * with a screenshot. Each JSON body is built by string concatenation through the private
 * JSON*Wrapper helpers, with field names taken from SerializationManager. The JSON calls share one
 * flow: send, dispose the upload handler, then on transport success parse a BaseResponse and
 * either deserialize the typed result when Status is 200 or throw HTTPException. A transport
 * failure instead yields null or false. SetUserSettings, StartGame and EndGame also send a BCrypt
 * hash built from request fields and the tail of the access token, and the session ID that
 * StartGame returns is what EndGame takes as pSessionID.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using SELVILIN.User;
using SELVILIN.Extensions;
using Object = System.Object;
using BCrypt.Net;
using System.Runtime.Serialization;

namespace SELVILIN.API
{
    public static class ApiConnect
    {
        /// <summary>
        /// Read once when the class is initialized, and the endpoint URLs below are concatenated
        /// from it at the same moment, so a later change to the environment variable has no effect.
        /// The suffixes are appended directly, so the base needs its trailing slash: base
        /// ".../auth/" plus "login" gives ".../auth/login".
        /// </summary>
        private static readonly string API_URL = Environment.GetEnvironmentVariable("SELVILIN_API_URL") ?? "https://game-api-test.example/auth/";

        private static readonly string LOGIN_URL = API_URL + "login";

        private static readonly string USER_SETTINGS_GET_URL = API_URL + "getUserSettings";

        private static readonly string USER_SETTINGS_SET_URL = API_URL + "setUserSettings";

        private static readonly string START_GAME_URL = API_URL + "startGame";

        private static readonly string END_GAME_URL = API_URL + "endGame";

        /// <summary>
        /// Read on its own, not derived from API_URL, so the mailer can live on a different host.
        /// </summary>
        private static readonly string SEND_MAIL_URL = Environment.GetEnvironmentVariable("SELVILIN_MAIL_URL") ?? "https://feedback.example/mailer/sendMail.php";

        private static readonly string LOGOUT_URL = API_URL + "users/logout";

        public static readonly int AccessTokenDuration = 1440;

        public static readonly int AccessTokenNeedRefresh = 60;

        /// <summary>
        /// Seconds since the Unix epoch, captured once at class initialization and not updated
        /// afterwards; EndGame computes its own fresh value instead of reading this field.
        /// </summary>
        public static int Timestamp = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;

        /// <summary>
        /// Posts a multipart form with three text parts and the screenshot as a JPEG file part, and
        /// logs the server reply only on success.
        /// </summary>
        public static async Task SendMail(string pSender, string pSubject, string pMsg, Texture2D pScreenShot)
        {
            var lForm = new List<IMultipartFormSection>();
            lForm.Add(new MultipartFormDataSection("sender", pSender, Encoding.UTF8, "text/plain"));
            lForm.Add(new MultipartFormDataSection("subject", pSubject, Encoding.UTF8, "text/plain"));
            lForm.Add(new MultipartFormDataSection("message", pMsg, Encoding.UTF8, "text/plain"));
            // EncodeToJPG needs a readable texture. The upload file name is sender and subject
            // joined by a dash, so sender "a" and subject "b" give "a-b.jpg".
            lForm.Add(new MultipartFormFileSection("screenshot", pScreenShot.EncodeToJPG(), pSender + "-" + pSubject + ".jpg", "image/jpeg"));

            var lWebRequest = UnityWebRequest.Post(SEND_MAIL_URL, lForm);
            await lWebRequest.SendWebRequest();
            lWebRequest.uploadHandler.Dispose();
            // A failed request neither throws nor logs here, so the caller cannot tell that the
            // mail was lost.
            if (lWebRequest.RequestResultIsSuccess())
            {
                LogManager.API.Log($"mail send! Response: {lWebRequest.downloadHandler.text}");
            }
        }

        #region login

        public static async Task<LoginResponse> Login(string pUserID, string pSecretPass)
        {
            var lWebRequest = new UnityWebRequest(LOGIN_URL, "POST");
            // Null credentials become empty strings, so the body always carries both fields as
            // JSON strings, for example {"id":"","pass":"x"} when pUserID is null, assuming those
            // field names.
            string lBody = "{"
                           + JSONStringWrapper(SerializationManager.UserIDField, pUserID ?? string.Empty)
                           + "," + JSONStringWrapper(SerializationManager.PassField, pSecretPass ?? string.Empty)
                           + "}";
            
            lWebRequest.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(lBody));
            lWebRequest.downloadHandler = new DownloadHandlerBuffer();
            lWebRequest.SetRequestJsonHeader();
            await lWebRequest.SendWebRequest();
            lWebRequest.uploadHandler.Dispose();

            if (lWebRequest.RequestResultIsSuccess())
            {
                var lBaseResponse = JsonConvert.DeserializeObject<BaseResponse>(lWebRequest.downloadHandler.text);
                // The body is parsed twice: first as BaseResponse to read Status, then as the full
                // LoginResponse.
                if (lBaseResponse.Status == 200)
                {
                    LogManager.API.Log(lWebRequest.downloadHandler.text);
                    return JsonConvert.DeserializeObject<LoginResponse>(lWebRequest.downloadHandler.text);
                }
                throw new HTTPException(lBaseResponse.Status, lBaseResponse.Message);
            }
            // Null means the transport failed, which differs from a server refusal; a refusal
            // throws HTTPException above.
            return null;
        }

        #endregion login

        #region sessions

        /// <summary>
        /// Only the user ID goes in the body; the access token travels in the bearer header.
        /// </summary>
        public static async Task<UserSettingsResponse> GetUserSettings(string pUserID, string pAccessToken)
        {
            var lWebRequest = new UnityWebRequest(USER_SETTINGS_GET_URL, "POST");
            string lBody = "{" + JSONStringWrapper(SerializationManager.UserIDField, pUserID ?? string.Empty) + "}";
            lWebRequest.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(lBody));
            lWebRequest.downloadHandler = new DownloadHandlerBuffer();
            lWebRequest.SetRequestJsonHeaderWithBearer(pAccessToken);
            await lWebRequest.SendWebRequest();
            lWebRequest.uploadHandler.Dispose();

            if (lWebRequest.RequestResultIsSuccess())
            {
                var lBaseResponse = JsonConvert.DeserializeObject<BaseResponse>(lWebRequest.downloadHandler.text);
                if (lBaseResponse.Status == 200)
                {
                    return JsonConvert.DeserializeObject<UserSettingsResponse>(lWebRequest.downloadHandler.text);
                }
                throw new HTTPException(lBaseResponse.Status, lBaseResponse.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns true on Status 200, false on transport failure, and throws HTTPException for any
        /// other server status.
        /// </summary>
        public static async Task<bool> SetUserSettings(string pPublicAddress, string pAccessToken, string pNickName,
            string pRegion, string pSettings)
        {
            var lWebRequest = new UnityWebRequest(USER_SETTINGS_SET_URL, "POST");
            // The hash input is the nickname, a fixed phrase, the region and the token from index
            // 190 onward, so a 250-character token contributes its last 60 characters. A token
            // shorter than 190 characters makes Substring throw ArgumentOutOfRangeException, and a
            // null token throws before any request is sent.
            string lVerificationHash = BCrypt.Net.BCrypt.HashPassword(pNickName + " SELVILIN SettingsX Hash " + pRegion + " "
                                                                    + pAccessToken.Substring(190, pAccessToken.Length - 190));
            string lBody = "{"
                           + JSONStringWrapper(SerializationManager.UserIDField, pPublicAddress)
                           + "," + JSONStringWrapper(SerializationManager.NickNameField, pNickName)
                           + "," + JSONStringWrapper(SerializationManager.RegionField, pRegion)
                           + "," + JSONObjectWrapper(SerializationManager.SettingsField, "\"" + pSettings.EscapeSpecialsChars() + "\"")
                           + "," + JSONStringWrapper(SerializationManager.VerificationHashField, lVerificationHash)
                           + "}";
            lWebRequest.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(lBody));
            lWebRequest.downloadHandler = new DownloadHandlerBuffer();
            // The logged body includes the verification hash and all the settings.
            LogManager.API.Log("Send " + lBody + " to " + lWebRequest.url);
            lWebRequest.SetRequestJsonHeaderWithBearer(pAccessToken);
            await lWebRequest.SendWebRequest();
            lWebRequest.uploadHandler.Dispose();
            if (lWebRequest.RequestResultIsSuccess())
            {
                LogManager.API.Log(lWebRequest.downloadHandler.text);
                var lBaseResponse = JsonConvert.DeserializeObject<BaseResponse>(lWebRequest.downloadHandler.text);
                if (lBaseResponse.Status == 200)
                {
                    return true;
                }
                throw new HTTPException(lBaseResponse.Status, lBaseResponse.Message);
            }
            return false;
        }

        #endregion sessions

        #region actions

        /// <summary>
        /// JsonConvert.ToString adds the quotes and escapes the value: name "n" with value a"b
        /// yields "n":"a\"b", and a null value yields "n":null.
        /// </summary>
        private static string JSONStringWrapper(string pPropertyName, string pValue)
        {
            return "\"" + pPropertyName + "\":" + (pValue != null ? JsonConvert.ToString(pValue) : "null");
        }

        /// <summary>
        /// The value is inserted unquoted and unescaped, so the caller must pass text that is
        /// already valid JSON.
        /// </summary>
        private static string JSONObjectWrapper(string pPropertyName, string pObjectvalue)
        {
            return "\"" + pPropertyName + "\":" + (pObjectvalue ?? "null");
        }

        /// <summary>
        /// Writes the number without quotes. There is a space after the colon, which JSON permits.
        /// </summary>
        private static string JSONNumericWrapper(string pPropertyName, int pValue)
        {
            return "\"" + pPropertyName + "\": " + pValue.ToString();
        }
        private static string JSONNumericWrapper(string pPropertyName, long pValue)
        {
            return "\"" + pPropertyName + "\": " + pValue.ToString();
        }

        /// <summary>
        /// Returns only the SessionID from the StartGame response, or null on transport failure.
        /// </summary>
        public static async Task<string> StartGame(string pUserID, string pAccessToken, string pBonusType, string pBonusId)
        {
            var lWebRequest = new UnityWebRequest(START_GAME_URL, "POST");

            // BCrypt generates a fresh salt on each call, so the same inputs produce a different
            // hash string every time. The same 190-character minimum on the token applies here.
            string lVerificationHash = BCrypt.Net.BCrypt.HashPassword(pBonusId + " SELVILIN Verification Hash " + pBonusType
                                    + " " + pAccessToken.Substring(190, pAccessToken.Length - 190));
            string lBody = "{" 
                           + JSONStringWrapper(SerializationManager.UserIDField, pUserID) 
                           + "," + JSONStringWrapper(SerializationManager.TypeField, pBonusType)
                           + "," + JSONStringWrapper(SerializationManager.BonusIDField, pBonusId)
                           + "," + JSONStringWrapper(SerializationManager.VerificationHashField, lVerificationHash) 
                           + "}";
            lWebRequest.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(lBody));
            lWebRequest.downloadHandler = new DownloadHandlerBuffer();
            LogManager.API.Log(lBody);
            lWebRequest.SetRequestJsonHeaderWithBearer(pAccessToken);
            await lWebRequest.SendWebRequest();
            lWebRequest.uploadHandler.Dispose();

            if (lWebRequest.RequestResultIsSuccess())
            {
                var lBaseResponse = JsonConvert.DeserializeObject<BaseResponse>(lWebRequest.downloadHandler.text);
                if (lBaseResponse.Status == 200)
                {
                    return JsonConvert.DeserializeObject<StartGameResponse>(lWebRequest.downloadHandler.text).SessionID;
                }
                throw new HTTPException(lBaseResponse.Status, lBaseResponse.Message);
            }
            return null;
        }

        public static async Task<EndGameResponse> EndGame(string pPublicAddress, string pAccessToken, string pSessionID, string pResult)
        {
            var lWebRequest = new UnityWebRequest(END_GAME_URL, "POST");
            // One timestamp value feeds both the hash input and the timestamp field, so the two
            // always match.
            long lTimestamp = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
            // Only the first 20 characters of the session ID are hashed, so a session ID shorter
            // than 20 throws ArgumentOutOfRangeException. The full session ID is still sent in the
            // body.
            string lVerificationHash = BCrypt.Net.BCrypt.HashPassword(pSessionID.Substring(0, 20)
                                     + " SELVILIN Hash "
                                     + pResult
                                     + " " + lTimestamp
                                     + " " + pAccessToken.Substring(190, pAccessToken.Length - 190));
            string lBody = "{"
                           + JSONStringWrapper(SerializationManager.UserIDField, pPublicAddress)
                           + "," + JSONStringWrapper(SerializationManager.SessionIDField, pSessionID)
                           + "," + JSONStringWrapper(SerializationManager.ResultField, pResult)
                           + "," + JSONNumericWrapper(SerializationManager.TimeStampField, lTimestamp)
                           + "," + JSONStringWrapper(SerializationManager.VerificationHashField, lVerificationHash)
                           + "}";
            LogManager.API.Log(lBody);
            lWebRequest.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(lBody));
            lWebRequest.downloadHandler = new DownloadHandlerBuffer();
            lWebRequest.SetRequestJsonHeaderWithBearer(pAccessToken);
            await lWebRequest.SendWebRequest();
            lWebRequest.uploadHandler.Dispose();
            
            if (lWebRequest.RequestResultIsSuccess())
            {
                LogManager.API.Log("Recover from server json " + lWebRequest.downloadHandler.text);
                var lBaseResponse = JsonConvert.DeserializeObject<BaseResponse>(lWebRequest.downloadHandler.text);
                if (lBaseResponse.Status == 200)
                {
                    return JsonConvert.DeserializeObject<EndGameResponse>(lWebRequest.downloadHandler.text);
                }
                throw new HTTPException(lBaseResponse.Status, lBaseResponse.Message);
            }
            return null;
        }
        /// <summary>
        /// Sends a DELETE with the bearer header and no body. Nothing is returned, and a failure
        /// passes silently apart from the missing log line.
        /// </summary>
        public static async Task LogOut(string pAccessToken)
        {
            UnityWebRequest lWebRequest = UnityWebRequest.Delete(LOGOUT_URL);
            lWebRequest.SetRequestJsonHeaderWithBearer(pAccessToken);
            await lWebRequest.SendWebRequest();

            if (lWebRequest.RequestResultIsSuccess())
            {
                LogManager.API.Log("User logout success!");
            }
        }
        #endregion actions
    }

    /// <summary>
    /// Carries Options through .NET custom serialization under the single key
    /// SerializationManager.OptionsField.
    /// </summary>
    [Serializable]
    public class SettingsData : ISerializable
    {
        public Options Options { get; private set; }

        /// <summary>
        /// This is the deserialization constructor, which reads back the value GetObjectData stored
        /// under the same key.
        /// </summary>
        public SettingsData(SerializationInfo info, StreamingContext context)
        {
            Options = (Options)info.GetValue(SerializationManager.OptionsField, typeof(Options));
        }

        public SettingsData(Options pOptions)
        {
            Options = pOptions;
        }

        /// <summary>
        /// The key and type here match the deserialization constructor, so a stored SettingsData
        /// round-trips.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(SerializationManager.OptionsField, Options, typeof(Options));
        }

        /// <summary>
        /// Calls Options.ToString, so a SettingsData built with null Options throws
        /// NullReferenceException here.
        /// </summary>
        public override string ToString()
        {
            return SerializationManager.OptionsField + " : " + Options.ToString();
        }
    }
}
