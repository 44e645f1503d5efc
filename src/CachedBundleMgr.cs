using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The loaded bundles, by bundle name (the asset's name in lower case).
/// </summary>
public class CachedBundleMgr
{
    static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

    public static AssetBundle Get(string assetName)
    {
        AssetBundle bundle;
        bundles.TryGetValue(assetName.ToLower(), out bundle);
        return bundle;
    }

    public static void Add(string assetName, AssetBundle bundle)
    {
        bundles[assetName.ToLower()] = bundle;
    }

    /// <summary>
    /// The assets already loaded from the bundle stay.
    /// </summary>
    public static void Unload(string assetName)
    {
        AssetBundle bundle = Get(assetName);
        if (bundle == null)
            return;
        bundle.Unload(false);
        bundles.Remove(assetName.ToLower());
    }

    public static string DetailDebugInfo()
    {
        return string.Join("\n", bundles.Keys.OrderBy(k => k));
    }
}
