using UnityEngine;

/// <summary>
/// Runs coroutines for classes that are no MonoBehaviour; its object is kept across scene loads.
/// </summary>
public class AsyncLoader : MonoBehaviour
{
    static AsyncLoader instance = null;

    public static AsyncLoader Instance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("AsyncLoader");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<AsyncLoader>();
        }
        return instance;
    }
}
