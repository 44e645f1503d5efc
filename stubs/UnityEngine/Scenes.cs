// Stands in for Unity's scene loading and asset bundles (UnityEngine, UnityEngine.SceneManagement).
using System;
using System.IO;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        internal override bool Ready { get { return isDone; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    // A bundle is a file that exists; what it yields is a blank placeholder with the asset's name.
    public class AssetBundle : Object
    {
        bool unloaded;

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundle bundle = File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null;
            return new AssetBundleCreateRequest { isDone = true, assetBundle = bundle };
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            Object asset = null;
            if (!unloaded)
                asset = type == typeof(GameObject) ? new GameObject(name, false) : (Object)Activator.CreateInstance(type, true);
            if (asset != null)
                asset.name = name;
            return new AssetBundleRequest { isDone = true, asset = asset };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);
    }

    // No sound is made: a played clip is logged.
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("PlayOneShot " + clip.name);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // On a later frame: the objects not kept across loads go, then the host's scene is built.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.LoadScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.sceneName };
        }
    }
}
