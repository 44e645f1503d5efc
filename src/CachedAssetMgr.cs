using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Loaded assets by name. The app list names those kept for the whole run, the scene list those
/// kept for the scene now; an asset that neither names is not kept after its load.
/// </summary>
public class AssetCache<T> where T : UnityEngine.Object
{
    Dictionary<string, T> assets = new Dictionary<string, T>();
    HashSet<string> appCache = new HashSet<string>();
    HashSet<string> sceneCache = new HashSet<string>();

    bool Listed(string name)
    {
        return appCache.Contains(name) || sceneCache.Contains(name);
    }

    public void SetAppCache(string[] names)
    {
        appCache = new HashSet<string>(names);
    }

    /// <summary>
    /// Drops the assets held that neither list names.
    /// </summary>
    public void ResetSceneCache(string[] names)
    {
        sceneCache = new HashSet<string>(names);
        foreach (string name in assets.Keys.ToList())
            if (!Listed(name))
                Remove(name);
    }

    public T Get(string name)
    {
        T asset;
        assets.TryGetValue(name, out asset);
        return asset;
    }

    /// <summary>
    /// Holds a loaded asset when a list names it; else its bundle is unloaded.
    /// </summary>
    public void Add(string name, T asset)
    {
        if (Listed(name))
            assets[name] = asset;
        else
            CachedBundleMgr.Unload(name);
    }

    public void Remove(string name)
    {
        assets.Remove(name);
        CachedBundleMgr.Unload(name);
    }

    public void Clear()
    {
        foreach (string name in assets.Keys.ToList())
            Remove(name);
    }

    public string DetailDebugInfo()
    {
        return string.Join("\n", assets.Keys.OrderBy(k => k).Select(k => k + (appCache.Contains(k) ? " (app)" : " (scene)")));
    }
}

public class CachedAssetMgr
{
    static AssetCache<UnityEngine.Object> cache = new AssetCache<UnityEngine.Object>();

    public static void SetAppCache(string[] names)
    {
        cache.SetAppCache(names);
    }

    public static void ResetSceneCache(string[] names)
    {
        cache.ResetSceneCache(names);
    }

    public static UnityEngine.Object Get(string name)
    {
        return cache.Get(name);
    }

    public static void Add(string name, UnityEngine.Object asset)
    {
        cache.Add(name, asset);
    }

    public static void Remove(string name)
    {
        cache.Remove(name);
    }

    public static string DetailDebugInfo()
    {
        return cache.DetailDebugInfo();
    }
}
