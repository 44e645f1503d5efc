/*
 * Builds asset paths by plain concatenation, so relativePath must begin with "/".
 */
using UnityEngine;

public class PathUtil {
	public PathUtil(){
	}

    /// <summary>
    /// Gives a jar: URL inside the application archive at dataPath.
    /// </summary>
    public static string GetStreamingAssetPath(string relativePath) {
        return "jar:file://" + Application.dataPath + "!/assets" + relativePath;
    }

    public static string GetPersistentDataPath(string relativePath) {
        return Application.persistentDataPath + relativePath;
    }

    public static string GetPatchPath(string relativePath) {
        return Application.persistentDataPath + "/patches" + relativePath;
    }
}
