using System.IO;
using UnityEngine;

public static class CastleTools {
    /// <summary>
    /// Writes the texture as a PNG into persistentDataPath under the given file name, replacing
    /// any file already there, and returns the file's path.
    /// </summary>
    public static string SaveTexture(Texture2D tex, string fileName) {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        File.WriteAllBytes(path, tex.EncodeToPNG());
        return path;
    }
}
