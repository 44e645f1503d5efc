/*
 * Tests asset loading through LuaHelper, using bundle files written into the persistent
 * patches/AssetBundle folder. The AssetBundle stub treats a bundle as present when its file
 * exists. Each test resets the folders, writes the bundles it needs, starts the game with a small
 * main.lua, and then steps frames with Until or Frames so that the asynchronous loads can finish.
 * The tests cover prefab loading, a scene load dropping loads started before it, the app and scene
 * cache lists, and setting an Image's sprite.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class AssetTests
{
    /// <summary>
    /// Files are written in lower case ("hero") while Lua asks for "Hero", so these tests expect
    /// the name lookup to match them. The text "bundle" is arbitrary, since the stub only checks
    /// that the file exists.
    /// </summary>
    static void Bundles(params string[] names)
    {
        foreach (string name in names)
            Write(Persist, "patches/AssetBundle/" + name, "bundle");
    }

    [Fact]
    public void LoadPrefabGivesAnInstanceOnALaterFrameAndAMissingBundleIsLogged()
    {
        Reset();
        Bundles("hero");
        StartGame("function load(name) LuaHelper.LoadPrefab(name, function(go) loaded = go end) end");
        LuaScriptMgr.Instance.CallLuaFunction("load", "Hero");
        // The callback has not run yet when the call returns; it runs only on a later Engine.Step
        // driven by Until.
        Assert.Null(Eval("loaded"));
        Until(() => Eval("loaded") != null);
        GameObject hero = (GameObject)Eval("loaded");
        Assert.Equal("Hero", hero.name);
        // Find returning the same object shows that the instance sits in the scene under the
        // asset's name.
        Assert.Same(hero, GameObject.Find("Hero"));

        Lua("loaded = nil");
        string output = Output(() =>
        {
            LuaScriptMgr.Instance.CallLuaFunction("load", "Ghost");
            // Five frames give the load of a missing bundle time to fail and log while Output is
            // still capturing.
            Frames(5);
        });
        Assert.Contains("Failed to load the bundle of Ghost", output);
        Assert.Null(Eval("loaded"));
    }

    [Fact]
    public void LoadSceneLeavesTheSceneAndDropsLoadsStartedBefore()
    {
        Reset();
        Bundles("hero");
        // OnEvent records which scene is being left. The prefab load starts before LoadScene, so
        // the last assertion can show that it was dropped.
        StartGame(@"
            GameScene = { OnEvent = function(scene, event) left = scene .. ' ' .. event end }
            LuaHelper.LoadPrefab('Hero', function(go) loaded = go end)
            LuaHelper.LoadScene('SceneMain', function() entered = left end)");
        // This is already set when StartGame returns, so leaving SceneLogin happens inside the
        // LoadScene call made from main.lua.
        Assert.Equal("SceneLogin OnLeave", Eval("left"));
        Until(() => Eval("entered") != null);
        Assert.Equal("SceneMain", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Three more frames would let the earlier Hero load finish if it were still pending;
        // loaded staying nil shows it was discarded.
        Frames(3);
        Assert.Null(Eval("loaded"));
    }

    [Fact]
    public void CacheListsDecideWhatStaysHeld()
    {
        Reset();
        Bundles("hero", "tree", "rock");
        StartGame(@"
            LuaHelper.SetAppBundleCache({'Hero'})
            LuaHelper.ResetSceneBundleCache({'Tree'})
            for _, name in ipairs({'Hero', 'Tree', 'Rock'}) do
                LuaHelper.LoadPrefab(name, function(go) count = (count or 0) + 1 end)
            end");
        // Lua numbers come back as double, so the count is compared with 3.0.
        Until(() => Eval("count") is 3.0);
        // Hero is held through the app list and Tree through the scene list. Rock is on neither
        // list, so it appears in neither cache. The bundle cache lists the lower-case file names.
        Assert.Equal("Hero (app)\nTree (scene)", CachedAssetMgr.DetailDebugInfo());
        Assert.Equal("hero\ntree", CachedBundleMgr.DetailDebugInfo());

        // Clearing the scene list drops Tree, and UnloadAsset drops Hero, which leaves both caches
        // empty.
        Lua("LuaHelper.ResetSceneBundleCache({}); LuaHelper.UnloadAsset('Hero')");
        Assert.Equal("", CachedAssetMgr.DetailDebugInfo());
        Assert.Equal("", CachedBundleMgr.DetailDebugInfo());
        Assert.Contains("CachedAssetMgr:", Output(() => Lua("LuaHelper.PrintCache()")));
    }

    [Fact]
    public void SetImageComponentSetsTheSpriteOrAnswersMinusOne()
    {
        Reset();
        Bundles("icon");
        StartGame("function icon(go, name) return LuaHelper.SetImageComponent(go, name) end");
        GameObject go = new GameObject("button");
        Image image = go.AddComponent<Image>();
        // A return of 0 means the load was started; the sprite is set only after later frames.
        Assert.Equal(0.0, LuaScriptMgr.Instance.CallLuaFunction("icon", go, "Icon")[0]);
        Until(() => image.sprite != null);
        Assert.Equal("Icon", image.sprite.name);

        // -1 comes back both for an object without an Image and for an asset whose bundle file
        // does not exist.
        Assert.Equal(-1.0, LuaScriptMgr.Instance.CallLuaFunction("icon", new GameObject("bare"), "Icon")[0]);
        Assert.Equal(-1.0, LuaScriptMgr.Instance.CallLuaFunction("icon", go, "Missing")[0]);
    }
}
