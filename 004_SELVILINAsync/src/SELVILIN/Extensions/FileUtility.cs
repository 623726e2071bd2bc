/*
 * Reads text and image files from disk and extracts file names from slash-separated paths or URLs.
 */
using UnityEngine;
using System.IO;
using System.Threading.Tasks;
using System.Threading;

namespace SELVILIN.Extensions
{
    public static class FileUtility
    {
        public static string ReadFile(string path, string filename)
        {
            string textContent = File.ReadAllText(Path.Combine(path, filename));
            return textContent;
        }

        public static string GetFileNameFromUrl(this string url) { return url.Split('/')[^1]; }
        /// <summary>
        /// Keeps the text before the first dot of the last segment: "a/b/c.tar.gz" gives "c".
        /// </summary>
        public static string GetFileNameWithoutExtFromUrl(this string url) { return url.Split('/')[^1].Split('.')[0]; }

        public static Texture2D LoadText2DFromPath(this string filePath)
        {
            var fileData = File.ReadAllBytes(filePath);
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
            var tex2D = new Texture2D(2, 2);
            tex2D.LoadImage(fileData);
            // Strips the last extension from the final segment: "dir/img.png" becomes "img".
            tex2D.name = filePath.Split('/')[^1].Replace("." + filePath.Split('.')[^1], "");
            return tex2D;
        }

        public static async Task<Texture2D> LoadText2DFromPathAsync(this string filePath, CancellationToken cancellationToken)
        {
            var fileData = await File.ReadAllBytesAsync(filePath, cancellationToken);

            // A cancel that arrives after the read completes yields null rather than a texture.
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }

            var tex2D = new Texture2D(2, 2);
            tex2D.LoadImage(fileData);
            tex2D.name = filePath.Split('/')[^1].Replace("." + filePath.Split('.')[^1], "");
            return tex2D;
        }
    }
}
