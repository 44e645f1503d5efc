using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public delegate void OnAssetLoaded(UnityEngine.Object asset);

/// <summary>
/// Loads assets from the bundles under AssetBundle/ in the patch folder, one bundle an asset,
/// named by the asset's name in lower case.
/// </summary>
public class AssetBundleLoader
{
    static List<string> loading = new List<string>();

    public static string GetBundlePath(string assetName)
    {
        return ResourceMgr.GetFileFullPath("AssetBundle/" + assetName.ToLower());
    }

    public static void LoadAsset(string assetName, OnAssetLoaded cb)
    {
        UnityEngine.Object asset = CachedAssetMgr.Get(assetName);
        if (asset != null)
        {
            cb(asset);
            return;
        }
        Load(assetName, typeof(GameObject), delegate (UnityEngine.Object loaded)
        {
            CachedAssetMgr.Add(assetName, loaded);
            cb(loaded);
        });
    }

    /// <summary>
    /// cb gets the asset on a later frame; a missing bundle or asset is logged and cb is not
    /// called.
    /// </summary>
    public static void Load(string assetName, Type type, OnAssetLoaded cb)
    {
        AsyncLoader.Instance().StartCoroutine(LoadAsync(assetName, type, cb));
    }

    static IEnumerator LoadAsync(string assetName, Type type, OnAssetLoaded cb)
    {
        loading.Add(assetName);
        AssetBundle bundle = CachedBundleMgr.Get(assetName);
        if (bundle == null)
        {
            string path = GetBundlePath(assetName);
            if (path != null)
            {
                AssetBundleCreateRequest bundleRequest = AssetBundle.LoadFromFileAsync(path);
                yield return bundleRequest;
                bundle = bundleRequest.assetBundle;
            }
            if (bundle == null)
            {
                loading.Remove(assetName);
                Debug.LogError("Failed to load the bundle of " + assetName);
                yield break;
            }
            CachedBundleMgr.Add(assetName, bundle);
        }

        AssetBundleRequest request = bundle.LoadAssetAsync(assetName, type);
        yield return request;
        loading.Remove(assetName);
        if (request.asset == null)
        {
            Debug.LogError("Failed to load asset " + assetName);
            yield break;
        }
        cb(request.asset);
    }

    public static string DetailDebugInfo()
    {
        return string.Join("\n", loading);
    }
}
