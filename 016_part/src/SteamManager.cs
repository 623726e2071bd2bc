/*
 * Initializes the Steam client on one kept instance and unlocks the "The100" achievement only
 * after a web server accepts a request for it. Awake keeps the first instance in the static
 * Instance and destroys the objects of later duplicates. Start initializes Steam if needed and
 * logs a failure as a warning instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Steamworks;
using Steamworks.Data;
using UnityEngine;
using UnityEngine.Networking;

public class SteamManager : MonoBehaviour
{
    public static SteamManager Instance;
    
    [Header("Steam ref")]
    [Space(10)]
    [SerializeField] private uint _steamAppID = 0u;
    /// <summary>
    /// Falls back to the default URL when the environment variable is unset.
    /// </summary>
    [SerializeField] string _serverURL = Environment.GetEnvironmentVariable("SELVILIN_GAME_SERVER") ?? "https://game-server.example/game/";

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        try
        {
            if (!SteamClient.IsValid)
            {
                SteamClient.Init(_steamAppID);
            }

            LogManager.API.Log("Steam account log", SteamClient.Name + " " + SteamClient.State);
        }
        catch (System.Exception e)
        {
            LogManager.Error.LogWarning("Steam Not Activated", e.Message);
        }
    }

    /// <summary>
    /// As async void, callers cannot await it or catch its exceptions.
    /// </summary>
    public async void CheckThe100Sucess()
    {
        if (SteamClient.IsValid)
        {
            var lAchivement = new Achievement("The100");

            // An already unlocked achievement skips the server request.
            if (lAchivement.State == false)
            {
                if (await CheckServerSuccessAvailable(lAchivement.Identifier))
                {
                    lAchivement.Trigger();
                }
            }
        }
    }

    async Task<bool> CheckServerSuccessAvailable(string pSuccessId)
    {
        // The base URL needs a trailing slash, e.g. "…/game/" plus "The100" gives
        // "…/game/The100.php".
        var url = _serverURL + pSuccessId + ".php";

        using (var webRequest = UnityWebRequest.Post(url, new Dictionary<string, string>()
               {
                   { "token", "1234567890" },
                   { "mr", "" }
               }))
        {
            await webRequest.SendWebRequest();

            // Any non-success result yields false, and the response body is never read.
            if (webRequest.result == UnityWebRequest.Result.Success)
            {
                return true;
            }
            else
            {
                LogManager.API.LogError("HttpError", webRequest.responseCode);
                return false;
            }
        }
    }
}
