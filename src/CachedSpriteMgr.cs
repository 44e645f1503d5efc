/*
 * Holds loaded sprites in a static AssetCache of their own, apart from CachedAssetMgr's assets;
 * each method passes straight to that cache.
 */
using UnityEngine;

/// <summary>
/// Loaded sprites, kept by the same rules as CachedAssetMgr's assets.
/// </summary>
public class CachedSpriteMgr
{
    static AssetCache<Sprite> cache = new AssetCache<Sprite>();

    public static void SetAppCache(string[] names)
    {
        cache.SetAppCache(names);
    }

    public static void ResetSceneCache(string[] names)
    {
        cache.ResetSceneCache(names);
    }

    public static Sprite Get(string name)
    {
        return cache.Get(name);
    }

    /// <summary>
    /// A sprite neither list names is not held and its bundle is unloaded, so the next Get returns
    /// null.
    /// </summary>
    public static void Add(string name, Sprite sprite)
    {
        cache.Add(name, sprite);
    }

    /// <summary>
    /// Unloads each held sprite's bundle but keeps both name lists.
    /// </summary>
    public static void Clear()
    {
        cache.Clear();
    }
}
