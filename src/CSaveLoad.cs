using System.IO;
using UnityEngine;

/// <summary>
/// Stores objects as JSON files under Application.persistentDataPath.
/// </summary>
public static class CSaveLoad
{
    public static void Save<T>(T aObject, string aFile)
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, aFile), JsonUtility.ToJson(aObject));
    }

    /// <summary>
    /// A missing file leaves aObject as it is.
    /// </summary>
    public static void Load<T>(ref T aObject, string aFile)
    {
        string tPath = Path.Combine(Application.persistentDataPath, aFile);
        if (File.Exists(tPath))
            aObject = JsonUtility.FromJson<T>(File.ReadAllText(tPath));
    }
}
