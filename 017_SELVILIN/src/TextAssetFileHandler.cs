/*
 * Supplies Ink file contents from memory. Load fetches every TextAsset under the Addressables key
 * Story into a name-to-text dictionary, and include names are reduced to bare file names that
 * match those asset names. Load must finish before any contents are requested.
 */
using Ink;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
public class TextAssetFileHandler : IFileHandler
{
    // Addressable Group name
    public static readonly string ADDRESSABLE_GROUP_NAME = "Story";

    public readonly Dictionary<string, string> CompiledContent = new();

    private void OnLoadStoryAsset(TextAsset pStoryAsset)
    {
    }
    //Entry point asynchrone do not optimise or use Debug.Log 
    public async Task Load()
    {
        AsyncOperationHandle<IList<TextAsset>> lAsync = Addressables.LoadAssetsAsync<TextAsset>(ADDRESSABLE_GROUP_NAME, OnLoadStoryAsset);
        await lAsync.Task;
        foreach (var maProd in lAsync.Result)
        {
            // Add throws if two assets share a name.
            CompiledContent.Add(maProd.name, maProd.text);
        }
        Addressables.Release(lAsync);
    }

    public string ResolveInkFilename(string pIncludeName)
    {
        return ResolveInkFileName(pIncludeName);
    }
    public string LoadInkFileContents(string pAssetName)
    {
        // A name that was not loaded throws KeyNotFoundException.
        return CompiledContent[pAssetName];
    }

    public static string ResolveInkFileName(string pIncludeName)
    {
        // Renvoie simplement le nom du fichier ; nous ne voulons pas le dossier.
        // Pareil sans extension.
        string inkNameWExtension = pIncludeName;
        // LastIndexOf gives -1 when there is no backslash, so the whole name is kept; for example,
        // Story\Ch1.ink becomes Ch1.
        int index = pIncludeName.LastIndexOf('\\') + 1;
        return Path.GetFileNameWithoutExtension(inkNameWExtension[(index)..]);
    }
}
