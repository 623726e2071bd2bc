/*
 * Helpers for UnityWebRequest: turning its result into true or an exception, reading the body as a
 * texture, and setting JSON and bearer headers.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace SELVILIN.Extensions
{
    public static class UnityWebRequestExtensions
    {
        /// <summary>
        /// Checks for request.result before returning true, throws exception if request fails
        /// </summary>
        public static bool RequestResultIsSuccess(this UnityWebRequest req)
        {
            // Never returns false. A connection error throws Exception with req.error. Every other
            // non-success result, including protocol and data-processing errors, throws
            // HTTPException carrying the response code.
            if (req.result == UnityWebRequest.Result.Success)
            {
                return true;
            }
            else if (req.result == UnityWebRequest.Result.ConnectionError)
            {
                throw new Exception(req.error);
            }
            else
            {
                throw new HTTPException(req.responseCode, req.error);
            }
        }

        public static Texture2D GetTexture2D(this UnityWebRequest req)
        {
            // The 2x2 size is a placeholder that LoadImage replaces with the downloaded image's
            // size.
            Texture2D lNewImage = new Texture2D(2, 2);
            lNewImage.LoadImage(req.downloadHandler.data);
            return lNewImage;
        }

        /// <summary>
        /// Sets content type as Json
        /// </summary>
        public static void SetRequestJsonHeader(this UnityWebRequest req)
        {
            req.SetRequestHeader("Content-Type", "application/json");
        }

        public static void SetRequestJsonHeaderWithBearer(this UnityWebRequest req, string accessToken)
        {
            // Sets the same Content-Type as SetRequestJsonHeader, then adds the token after
            // "Bearer ".
            req.SetRequestHeader("Content-Type", "application/json");
            req.SetRequestHeader("Authorization", "Bearer " + accessToken);
        }
    }
}
