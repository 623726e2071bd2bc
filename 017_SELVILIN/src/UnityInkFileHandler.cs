/*
 * Resolves Ink include names to absolute paths under a root directory, with backslashes turned
 * into slashes, and reads those files from disk.
 */
using Ink;
using System.IO;
public class UnityInkFileHandler : IFileHandler
{
    readonly string rootDirectory;
    public UnityInkFileHandler(string rootDirectory)
    {
        this.rootDirectory = rootDirectory;
    }

    public string ResolveInkFilename(string includeName)
    {
        return new FileInfo(Path.Combine(rootDirectory, includeName).Replace('\\', '/')).FullName;
    }

    public string LoadInkFileContents(string fullFilename)
    {
        return File.ReadAllText(fullFilename);
    }
}
