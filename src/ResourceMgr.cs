/*
 * Finds files in the persistent "patches" folder first and falls back to packaged Resources, and
 * runs Lua chunks from the bytes it finds. Scene loads run as coroutines and bump a shared version
 * counter. Prefab callbacks compare that counter against the value captured at request time and
 * discard results that finish after a scene change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using LuaInterface;
using UnityEngine.SceneManagement;

public class ResourceMgr {

    public static void LoadLuaFile(string filepath){
        byte[] content = GetFileRawData(filepath);
        if(content == null){
            return;
        }
        // The chunk is named by file name only, so the same name in two folders gives the same
        // chunk name.
        string chunkName = Path.GetFileName(filepath);
        LuaScriptMgr.Instance.DoBuffer(content, chunkName);
    }

    public static string GetFileFullPath(string filepath){
        string file = Application.persistentDataPath + "/patches/" + filepath;
        if (File.Exists(file)){
            return file;
        }
        // null means no patched copy exists, which sends GetFileRawData to the packaged asset.
        return null;
    }


    public static byte[] GetFileRawData(string filepath) {
        string file = GetFileFullPath(filepath);
        if(file != null){
            return System.IO.File.ReadAllBytes(file);
        }

        // load from package
        TextAsset asset = UnityEngine.Resources.Load<TextAsset>(filepath);
        if (asset != null){
            byte[] bytes = asset.bytes;
            // The bytes are taken before the TextAsset is unloaded, so the returned array is still
            // valid.
            UnityEngine.Resources.UnloadAsset(asset);
            if(bytes != null){
                return bytes;
            }
        }
        UnityEngine.Debug.LogError("Failed to open " + filepath);
        return null;
    }
    static IEnumerator _LoadSceneAsync(string sceneName, LuaFunction function)
    {
        // Lua is told the current scene is being left before the new one starts loading.
        LuaScriptMgr.Instance.CallLuaFunction("GameScene.OnEvent", SceneManager.GetActiveScene().name, "OnLeave");
        yield return SceneManager.LoadSceneAsync(sceneName);

        // Runs only after the load finishes.
        function.Call();
    }
    // @CHANGED, 改成异步
    public static void LoadScene(string sceneName, LuaFunction function)
    {
        // Bumped before the coroutine starts, so every prefab load requested earlier is discarded
        // when it completes.
        SceneVersion.Update();
        AsyncLoader.Instance().StartCoroutine(_LoadSceneAsync(sceneName, function));
    }

    // @CHANGED, 变成异任务
    public static void LoadPrefab(string assetName, LuaFunction function)
    {
        // Example: a prefab requested at version 3 whose load finishes after LoadScene raised the
        // version to 4 is dropped and never instantiated.
        int preloadSceneVersion = SceneVersion.CurrentVersion();
        OnAssetLoaded cb = delegate (UnityEngine.Object asset) {
            // 检查场景版本号，如果已经切换了，就忽略本次加载
            if (SceneVersion.CurrentVersion() != preloadSceneVersion)
            {
                Debug.Log("Ignore asset " + assetName + " because the scenes has changed");
                return;
            }
            GameObject obj = UnityEngine.Object.Instantiate(asset, Vector3.zero, Quaternion.identity) as GameObject;
            obj.name = assetName;
            function.Call(obj);
        };

        AssetBundleLoader.LoadAsset(assetName, cb);
    }
}

class SceneVersion {
    static int version = 0;
    public static void Update() {
        ++version;
    }
    public static int CurrentVersion() {
        return version;
    }
}
