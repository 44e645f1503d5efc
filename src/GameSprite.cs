using UnityEngine;
using UnityEngine.UI;

public class GameSprite
{
    /// <summary>
    /// Sets the sprite of that name on the object's Image, at once when it is held, else once it is
    /// loaded. 0 when set, -1 when the object, its Image or the sprite's bundle is missing.
    /// </summary>
    public static int SetImageComponent(GameObject go, string imageFileName)
    {
        if (go == null)
            return -1;
        Image image = go.GetComponent<Image>();
        if (image == null)
            return -1;

        Sprite sprite = CachedSpriteMgr.Get(imageFileName);
        if (sprite != null)
        {
            image.sprite = sprite;
            return 0;
        }
        if (CachedBundleMgr.Get(imageFileName) == null && AssetBundleLoader.GetBundlePath(imageFileName) == null)
            return -1;

        AssetBundleLoader.Load(imageFileName, typeof(Sprite), delegate (Object asset)
        {
            CachedSpriteMgr.Add(imageFileName, (Sprite)asset);
            image.sprite = (Sprite)asset;
        });
        return 0;
    }
}
