using System.IO;
using UnityEngine;

public class GameVersion
{
    static string VersionFile()
    {
        return PathUtil.GetPatchPath("/version.txt");
    }

    /// <summary>
    /// The version of the last patch installed, 0 when there is none.
    /// </summary>
    public static int GetInstalledPatchVersion()
    {
        int version = 0;
        if (File.Exists(VersionFile()))
            int.TryParse(File.ReadAllText(VersionFile()).Trim(), out version);
        return version;
    }

    public static void SetInstalledPatchVersion(int version)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(VersionFile()));
        File.WriteAllText(VersionFile(), version.ToString());
    }

    public static void RemoveInstalledPatchVersionFile()
    {
        File.Delete(VersionFile());
    }

    /// <summary>
    /// The version the installer was built with, from the TextAsset "version"; 0 when absent.
    /// </summary>
    public static int GetPackageVersion()
    {
        TextAsset asset = Resources.Load<TextAsset>("version");
        int version = 0;
        if (asset != null)
            int.TryParse(asset.text.Trim(), out version);
        return version;
    }
}
