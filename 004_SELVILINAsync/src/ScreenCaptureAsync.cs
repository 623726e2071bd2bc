/*
 * Captures the screen into a texture after waiting for the end of the frame, so rendering is
 * finished.
 */
using System;
using System.Threading.Tasks;
using Unity.Cinemachine;
using UnityEngine;

namespace SELVILIN.Async
{
    public static class ScreenCaptureAsync
    {
        public static async Task<Texture2D> CaptureScreenshotAsTexture()
        {
            await AsyncUtility.WaitForEndOfFrame;

            return ScreenCapture.CaptureScreenshotAsTexture();
        }
    }
}
