/*
 * File and image helpers. They write a texture to disk as PNG, load a PNG into a texture named
 * after its file, and wrap a texture in a sprite.
 */
using System.IO;
using System.Linq;
using UnityEngine;

namespace SELVILIN.Extensions
{
    public static class Texture2DExtensions
    {
        public static void SaveToFile(this Texture2D texture, string filepath)
        {
            // The PNG comes from a fresh copy filled via GetPixels32, so the source texture must
            // be readable on the CPU.
            var lTexture = new Texture2D(texture.width, texture.height);
            lTexture.SetPixels32(texture.GetPixels32());
            lTexture.Apply(false);

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            File.WriteAllBytes(filepath, lTexture.EncodeToPNG());
        }

        public static Texture2D LoadPNG(this string filePath)
        {
            Texture2D tex = null;
            // A missing file gives null. The 2x2 texture is a placeholder that LoadImage resizes
            // to the image.
            if (File.Exists(filePath))
            {
                byte[] fileData = File.ReadAllBytes(filePath);
                tex = new Texture2D(2, 2);

                tex.LoadImage(fileData);

                // Only '/' counts as a separator, and the last extension is stripped, so
                // "a/b/tree.png" becomes "tree". A name with no dot stays unchanged.
                var lNameWithType = filePath.Split('/').Last();
                tex.name = lNameWithType.Replace($".{lNameWithType.Split('.').Last()}", "");
            }
            return tex;
        }

        public static Sprite CreateSprite(this Texture2D pTexture)
        {
            // The sprite covers the whole texture, with its pivot at the centre.
            return Sprite.Create(pTexture, new Rect(Vector2.zero, new Vector2(pTexture.width, pTexture.height)), new Vector2(0.5f, 0.5f));
        }
    }
}
